/*
 * Callback shape for failed thesaurus downloads, also passing UpdateArgs with the sender.
 */
namespace TalvoDex.Thesaurus
{
    public delegate void DownloadFailedEventHandler(object sender, UpdateArgs e);
}
