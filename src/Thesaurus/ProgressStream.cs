using System;
using System.IO;

namespace TalvoDex.Thesaurus
{
    /// <summary>
    /// Read-only wrapper that counts bytes passing through, for progress reporting; seeking and
    /// length are unsupported.
    /// </summary>
    public sealed class ProgressStream : Stream
    {
        private Stream _cStream;
        private long _lBytes;

        public ProgressStream(Stream s)
        {
            _cStream = s;
        }

        /// <summary>
        /// Running total of bytes returned by Read; can be reset by assigning.
        /// </summary>
        public long BytesRead
        {
            get { return _lBytes; }
            set { _lBytes = value; }
        }

        /** <summary>Whether the underlying stream can be read from</summary> */
        public override bool CanRead
        {
            get { return _cStream.CanRead; }
        }
        /** <summary>Stream cannot be seeked through</summary> */
        public override bool CanSeek
        {
            get { return false; }
        }
        /** <summary>Stream cannot be written to</summary> */
        public override bool CanWrite
        {
            get { return false; }
        }
        /** <summary>Flushes the stream of its buffer, if any</summary> */
        public override void Flush()
        {
            _cStream.Flush();
        }
        /** <summary>Length of the stream</summary> */
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }
        /** <summary>Get or Set the position in the stream</summary> */
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        /** <summary>Read from the stream</summary> */
        public override int Read(byte[] buffer, int offset, int count)
        {
            int readBytes = _cStream.Read(buffer, offset, count);
            // Adds the actual count returned, which may be less than requested; a return of 0 at
            // end of stream leaves the total unchanged.
            BytesRead = BytesRead + readBytes;
            return readBytes;
        }
        /** <summary>Seek in the stream</summary> */
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }
        /** <summary>Set the length of the stream</summary> */
        public override void SetLength(long value) 
        {
            throw new NotSupportedException();
        }
        /** <summary>Write to the stream</summary> */
        public override void Write(byte[] buffer, int offset, int count) 
        {
            throw new NotSupportedException();
        }
    }
}
