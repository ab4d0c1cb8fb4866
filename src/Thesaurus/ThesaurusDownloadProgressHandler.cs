/*
 * Callback shape for thesaurus download progress, passing ProgressArgs with the sender.
 */
namespace TalvoDex.Thesaurus
{
    public delegate void ThesaurusDownloadProgressHandler(object sender, ProgressArgs e);

}
