using System.IO;

namespace TalvoDex.Support
{
    internal sealed partial class StreamHelper
    {
        /// <summary>Reads the whole stream; a missing resource stream gives null.</summary>
        public static byte[] ReadAll(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
