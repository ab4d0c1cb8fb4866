/*
 * Event data holding an integer completion percentage, which the constructor stores without any
 * range check.
 */
namespace TalvoDex.Thesaurus
{
    using System;

    public sealed class ProgressArgs : EventArgs
    {
        public int PercentComplete;

        public ProgressArgs(int percentcomplete)
        {
            this.PercentComplete = percentcomplete;
        }
    }
}
