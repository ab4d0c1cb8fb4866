/*
 * Callback shape for new-version notices, passing NewVersionArgs along with the sender.
 */
namespace TalvoDex.Thesaurus
{
    public delegate void NewVersionAvailableEventHandler(object sender, NewVersionArgs e);
}
