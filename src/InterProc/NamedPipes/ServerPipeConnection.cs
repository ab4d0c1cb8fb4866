/*
 * Opens the server end of a named pipe: both constructors create it through NativeInterface and
 * keep its handle, name and read limit. Connect, Disconnect and Close each check that the object
 * is not disposed, then pass that handle to the native call.
 */
using System;

namespace TalvoDex.InterProc.NamedPipes
{
    public sealed class ServerPipeConnection : APipeConnection
    {
        /// <summary>
        /// Same as the five-argument form with secure set to true.
        /// </summary>
        public ServerPipeConnection(string name, UInt32 outBuffer, UInt32 inBuffer, int maxReadBytes)
        {
            Name = name;
            Handle = NativeInterface.CreateNamedPipe(name, outBuffer, inBuffer, true);
            this.maxReadBytes = maxReadBytes;
        }

        public ServerPipeConnection(string name, UInt32 outBuffer, UInt32 inBuffer, int maxReadBytes, bool secure)
        {
            Name = name;
            Handle = NativeInterface.CreateNamedPipe(name, outBuffer, inBuffer, secure);
            this.maxReadBytes = maxReadBytes;
        }

        public void Disconnect()
        {
            EnsureNotDisposed();
            NativeInterface.DisconnectNamedPipe(Handle);
        }

        public override void Close()
        {
            EnsureNotDisposed();
            NativeInterface.CloseHandle(Handle);
        }

        public override void Connect()
        {
            EnsureNotDisposed();
            NativeInterface.ConnectNamedPipe(Handle);
        }

    }
}
