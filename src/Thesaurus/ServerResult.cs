/*
 * Lists the outcomes of a server call, keeping connection, server and other failures apart.
 */
namespace TalvoDex.Thesaurus
{
    public enum ServerResult
    {
        Success,
        ConnectFail,
        ServerFail,
        OtherFail,
        None
    }


}
