/*
 * Holds key data, a set flag and a count, all left at their defaults by the constructor.
 */
namespace TalvoDex.Support
{
    internal sealed class SessionInfo
    {
        private KeyData keyData;
        private bool isSet;
        private int count;
        public SessionInfo()
        {
        }
    }
}
