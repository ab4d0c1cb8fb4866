/*
 * Event data carrying a ServerResponse in a public field that the constructor assigns as given,
 * null included.
 */
namespace TalvoDex.Thesaurus
{
    using System;

    public sealed class UpdateArgs : EventArgs
    {
        public ServerResponse Response;

        public UpdateArgs(ServerResponse response)
        {
            this.Response = response;
        }
    }
}
