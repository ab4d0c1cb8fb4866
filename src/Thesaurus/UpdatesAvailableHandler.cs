/*
 * Callback shape for notices that updates are available, passing UpdateArgs with the sender.
 */
namespace TalvoDex.Thesaurus
{
    public delegate void UpdatesAvailableHandler(object sender, UpdateArgs e);
}
