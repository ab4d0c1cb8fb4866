/*
 * Callback shape for completed thesaurus downloads, passing UpdateArgs with the sender.
 */
namespace TalvoDex.Thesaurus
{
    public delegate void DownloadCompleteEventHandler(object sender, UpdateArgs e);

}
