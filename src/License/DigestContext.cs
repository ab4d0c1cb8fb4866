namespace TalvoDex.Support
{
    internal sealed partial class DigestContext
    {
        /// <summary>
        /// Starts a new digest: the four chaining words take the MD5 initial values (RFC 1321) and
        /// every count and buffer position goes back to zero.
        /// </summary>
        internal void Reset()
        {
            stateA = 0x67452301;
            stateB = unchecked((int)0xefcdab89);
            stateC = unchecked((int)0x98badcfe);
            stateD = 0x10325476;
            byteCount = 0L;
            bufferIndex = 0;
            wordIndex = 0;
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = 0;
            }
        }
    }
}
