using TalvoDex.InterProc.NamedPipes;
using TalvoDex.InterProc;
using TalvoDex;

namespace TalvoDex.InterProc.NamedPipes
{
    /// <summary>
    /// Represents the client side of a Named Pipe connection.
    /// </summary>
    public sealed class ClientPipeConnection : APipeConnection
    {
        /// <summary>
        /// The name of the Named Pipe connection host process.
        /// </summary>
        string server = ".";

        ///<summary>
        /// Instantiates a new ClientPipeConnection of specified name and default send and receive timeout.
        ///</summary>
        ///<param name="name">The name of the pipe.</param>
        public ClientPipeConnection(string name)
        {
            this.Name = name;
            // "." names the local computer in Windows pipe paths, matching the field's initial
            // value.
            this.server = ".";
            this.maxReadBytes = int.MaxValue;
        }

        ///<summary>
        /// Instantiates a new ClientPipeConnection of specified name and default send and receive timeout, and to the given server.
        ///</summary>
        ///<param name="name">The name of the pipe.</param>
        ///<param name="server">The name of the server hosting the pipe.</param>
        public ClientPipeConnection(string name, string server)
        {
            this.Name = name;
            this.server = server;
            // Both constructors set the same read cap, so they differ only in which server is
            // named.
            this.maxReadBytes = int.MaxValue;
        }

        /// <summary>
        /// Establishes the connection using the instance's current parameters.
        /// </summary>
        public override void Connect()
        {
            // The disposal check runs before any native call in every connection method here.
            EnsureNotDisposed();
            this.Handle = NativeMethods.ConnectToNamedPipe(this.Name, this.server);
        }

        #region TryConnect Overloads

        /// <summary>
        /// Attempts to establish connection using the instance's current parameters without throwing any Exceptions.
        /// </summary>
        public bool TryConnect()
        {
            EnsureNotDisposed();
            // Handle is passed as an out argument, so it must stay a field; C# does not allow a
            // property there.
            return NativeMethods.TryCreateFileConnection(this.Name, this.server, out this.Handle);
        }

        #endregion
        /// <summary>
        /// Closes/exits connection to the server.
        /// </summary>
        public override void Close()
        {
            EnsureNotDisposed();
            NativeMethods.CloseConnection(this.Handle);
        }
    }
}
