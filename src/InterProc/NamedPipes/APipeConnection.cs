/*
 * Gives two processes on one machine a string channel over named pipes. The framework pipe streams
 * live in NativeInterface's locked table, and connections hold only the handle that Register
 * returned. The server creates its pipe and waits on it through NativeInterface, and the client
 * connects through NativeMethods. ReadString and WriteString look the stream up on every call and
 * frame each string as a four-byte length followed by UTF-8 bytes. Once CloseHandle has removed a
 * handle, using it throws IOException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using TalvoDex.InterProc.InterProcessComm;

namespace TalvoDex.InterProc.InterProcessComm
{
    /// <summary>
    /// One end of a connection between two processes that carries whole strings.
    /// </summary>
    public interface IInterProcessConnection
    {
        void Connect();
        void Close();
        string ReadString();
        void WriteString(string text);
    }
}

namespace TalvoDex.InterProc.NamedPipes
{
    /// <summary>
    /// The common part of both pipe ends: the pipe's name, its handle, and strings sent as a
    /// four-byte length followed by that many UTF-8 bytes.
    /// </summary>
    public abstract class APipeConnection : IInterProcessConnection
    {
        public string Name;
        /// <summary>
        /// This is a key into the NativeInterface table, not an operating-system handle.
        /// IntPtr.Zero never names a pipe, because Register hands out numbers starting at 1.
        /// </summary>
        public IntPtr Handle;
        /// <summary>
        /// Upper limit on a message's length prefix in ReadString. A larger or negative length
        /// throws before any body buffer is allocated.
        /// </summary>
        protected int maxReadBytes;
        private bool disposed;

        public abstract void Connect();

        public abstract void Close();

        public string ReadString()
        {
            EnsureNotDisposed();
            Stream pipe = NativeInterface.GetStream(Handle);
            // A null header means the other end closed before a full prefix arrived. The caller
            // gets null, not an exception.
            byte[] header = NativeInterface.ReadBytes(pipe, 4);
            if (header == null)
                return null;
            // BitConverter uses the machine's byte order, and WriteString writes the prefix the
            // same way, so both ends agree.
            int length = BitConverter.ToInt32(header, 0);
            if (length < 0 || length > maxReadBytes)
                throw new IOException("The message is larger than the pipe accepts.");
            byte[] data = NativeInterface.ReadBytes(pipe, length);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        public void WriteString(string text)
        {
            EnsureNotDisposed();
            Stream pipe = NativeInterface.GetStream(Handle);
            // The prefix counts UTF-8 bytes, not characters: "héllo" is five characters but six
            // bytes, so the prefix holds 6.
            byte[] data = Encoding.UTF8.GetBytes(text);
            pipe.Write(BitConverter.GetBytes(data.Length), 0, 4);
            pipe.Write(data, 0, data.Length);
            pipe.Flush();
        }

        public void EnsureNotDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    /// <summary>
    /// The pipe calls behind the handles: the framework's pipe streams, kept in a table under the
    /// handle each was given.
    /// </summary>
    internal static class NativeInterface
    {
        private static readonly Dictionary<IntPtr, PipeStream> pipes = new Dictionary<IntPtr, PipeStream>();
        private static int lastHandle;

        internal static IntPtr Register(PipeStream pipe)
        {
            lock (pipes)
            {
                // Handles go 1, 2, 3 in order of registration, and a handle is never reused after
                // CloseHandle.
                IntPtr handle = new IntPtr(++lastHandle);
                pipes[handle] = pipe;
                return handle;
            }
        }

        internal static Stream GetStream(IntPtr handle)
        {
            lock (pipes)
            {
                PipeStream pipe;
                if (!pipes.TryGetValue(handle, out pipe))
                    throw new IOException("The pipe is not open.");
                return pipe;
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops until count bytes are in. A
        /// Read of 0 means the other end closed, and the partial buffer is dropped in favour of
        /// null. A count of 0 returns an empty array.
        /// </summary>
        internal static byte[] ReadBytes(Stream pipe, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = pipe.Read(buffer, done, count - done);
                if (read == 0)
                    return null;
                done += read;
            }
            return buffer;
        }

        public static IntPtr CreateNamedPipe(string name, uint outBuffer, uint inBuffer, bool secure)
        {
            // With one allowed instance, a second server for the same name fails while this one is
            // open.
            return Register(new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.None, (int)inBuffer, (int)outBuffer));
        }

        public static void ConnectNamedPipe(IntPtr handle)
        {
            ((NamedPipeServerStream)GetStream(handle)).WaitForConnection();
        }

        public static void DisconnectNamedPipe(IntPtr handle)
        {
            NamedPipeServerStream pipe = (NamedPipeServerStream)GetStream(handle);
            if (pipe.IsConnected)
                pipe.Disconnect();
        }

        public static void CloseHandle(IntPtr handle)
        {
            PipeStream pipe;
            // The entry is removed under the lock and the stream is disposed after the lock is
            // released. An unknown or already closed handle just returns, so closing twice does
            // nothing.
            lock (pipes)
            {
                if (!pipes.TryGetValue(handle, out pipe))
                    return;
                pipes.Remove(handle);
            }
            pipe.Dispose();
        }
    }

    /// <summary>
    /// The client's side of the pipe calls. The pipes reach this machine only, so the server name
    /// is not used.
    /// </summary>
    internal static class NativeMethods
    {
        public static IntPtr ConnectToNamedPipe(string name, string server)
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut);
            pipe.Connect();
            return NativeInterface.Register(pipe);
        }

        public static bool TryCreateFileConnection(string name, string server, out IntPtr handle)
        {
            try
            {
                NamedPipeClientStream pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut);
                // Waits at most 1000 ms. A timeout or any other exception gives false, with handle
                // set to IntPtr.Zero.
                pipe.Connect(1000);
                handle = NativeInterface.Register(pipe);
                return true;
            }
            catch (Exception)
            {
                handle = IntPtr.Zero;
                return false;
            }
        }

        public static void CloseConnection(IntPtr handle)
        {
            NativeInterface.CloseHandle(handle);
        }
    }
}
