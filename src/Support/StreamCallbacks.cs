using System;
using System.Collections.Generic;

namespace TalvoDex.Support
{
    sealed partial class StreamCallbacks
    {
        /// <summary>
        /// Holds delegate and struct types used for line-based file reading and writing.
        /// </summary>
        public StreamCallbacks()
        {
        }

        /** <summary>Handles one line read from a file</summary> */
        public delegate void LineHandler(byte[] line);
        /** <summary>Produces the lines to write to a file</summary> */
        public delegate IEnumerable<byte[]> LineProducer();
        /** <summary>Handles one line read from a project file</summary> */
        public delegate void ProjectLineHandler(byte[] line, string project);
        /** <summary>Produces the lines to write to a project file</summary> */
        public delegate IEnumerable<byte[]> ProjectLineProducer(string project);
        /** <summary>Produces words with their counts</summary> */
        public delegate IEnumerable<KeyValuePair<string, int>> WordCountProducer();

        /** <summary>Size and time of a file</summary> */
        public struct FileStamp
        {
            /// <summary>
            /// Size of the file in bytes.
            /// </summary>
            public long Length;
            public DateTime Timestamp;
        }
    }
}
