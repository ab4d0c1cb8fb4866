/*
 * Event data carrying a NewVersionInfo in a public, writable field that the constructor assigns.
 */
namespace TalvoDex.Thesaurus
{
    using System;

    public sealed class NewVersionArgs : EventArgs
    {
        public NewVersionInfo Info;

        public NewVersionArgs(NewVersionInfo info)
        {
            this.Info = info;
        }
    }
}
