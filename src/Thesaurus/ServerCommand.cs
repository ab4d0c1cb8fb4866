/*
 * Lists the word-level actions that can be sent to the server.
 */
namespace TalvoDex.Thesaurus
{
    public enum ServerCommand
    {
        AddWord,
        HateWord,
        UnHateWord,
        FavWord,
        UnFavWord,
        UseWord,
        NonWord
    }

}
