using System;
using System.Collections.Generic;
using System.Threading;
using TalvoDex.InterProc.InterProcessComm;
using TalvoDex.InterProc.NamedPipes;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using TalvoDex.Support;

namespace TalvoDex
{
    /** <summary>
     *  Provides a framework for reading commands from Talvodex
     * </summary>
     */
    public sealed class PipeListener
    {
        /** <summary>Defines that signature required of a method to handle "CommandReceived" events</summary> */
        public delegate void ListenerEventHandler(Object sender, ListenerEventArgs e);
        /** <summary>Raised when a command is received from Talvodex</summary> */
        public event ListenerEventHandler CommandReceived;

        /** <summary>Name of the pipe created for communications</summary> */
        public static string PipeName {
            // The pipe name is the entry assembly's title, so client and server agree only when
            // run from the same executable; throws if no AssemblyTitleAttribute is present.
            get { return ((AssemblyTitleAttribute)ExecutableLocator.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title; }
            // The setter ignores its value; the name cannot be changed.
            set { }
        }

        /** <summary>Special command to go a close down this process</summary> */
        private const string _kSpecialTerminateCommand = "<!@TerminateListen@!>";

        /** <summary>Holds the list of commands that the listener will respond to</summary> */
        private List<string> _cRegisteredCommands;

        /** <summary>The form that called the method/creating the listener</summary> */
        private Form _cCaller;
        /** <summary>The listener the creates the pipe</summary> */
        private ServerPipeConnection _cMyListener;
        /** <summary>Thread that the listener is operating from</summary> */
        private Thread _cListenThread;

        /** <summary>
         *  Creates a formatted pipe to listen for commands
         * </summary>
         * 
         * <param name="caller">Form calling the listener</param>
         * <param name="outBuffer">number of bytes to allocate for the outbound buffer</param>
         * <param name="inBuffer">number of bytes to allocate for the inbound buffer</param>
         * <param name="maxReadBytes">max size of a message to accept</param>
         * <param name="secure">whether to encrypt the communications stream or not</param>
         */
        public PipeListener(Form caller, uint outBuffer, uint inBuffer, int maxReadBytes, bool secure)
        {
            //set known variables
            _cCaller = caller;
            _cRegisteredCommands = new List<string>();
            // The pipe is created before the thread starts, so Listen never sees a null listener
            // on its first pass.
            _cMyListener = new ServerPipeConnection(PipeListener.PipeName, outBuffer, inBuffer, maxReadBytes, secure);
            //create the reading thread
            _cListenThread = new Thread(Listen);
            // A background thread does not keep the process alive if Close is never called.
            _cListenThread.IsBackground = true;

            //start the thread
            _cListenThread.Start();
        }

        /** <summary>Registers a new command for the listener to look for</summary> */
        public void RegisterCommand(string command)
        {
            // Commands are matched by prefix in registration order, so a command that is a prefix
            // of another fires for both. The listen thread walks the list under the same lock.
            lock (_cRegisteredCommands)
                _cRegisteredCommands.Add(command);
        }

        /** <summary>Closes already created listener</summary> */
        public void Close()
        {
            //tell the listener to stop
            IInterProcessConnection cConn = new ClientPipeConnection(PipeListener.PipeName, ResourceStrings.GetLocalizedString(53523));
            // Connecting as a client unblocks WaitForConnection in Listen, which otherwise would
            // wait forever.
            cConn.Connect();
            // Listen stops only on an exact match of this string.
            cConn.WriteString(_kSpecialTerminateCommand);
            //close the pipes
            cConn.Close();

            // Busy-waits on the calling thread until Listen has disposed the pipe; calling this
            // from the GUI thread blocks it while pending BeginInvoke calls wait.
            while (_cListenThread.IsAlive)
                { }
        }


        /** <summary>
         *  Private method to pass a command to the main GUI
         * </summary>
         * 
         * <param name="command">Command to issue</param>
         * <param name="parameter">Any parameters for the command</param>
         */
        private delegate void CommandInvoker(string command, string parameter);
        /// <summary>
        /// Re-enters itself on the form's thread through BeginInvoke, so handlers always run on the
        /// GUI thread and the pipe thread never waits for them.
        /// </summary>
        private void InvokeGUIThread(string command, string parameter)
        {
            //if an invoke is required, post the call to the GUI thread
            if (_cCaller.InvokeRequired)
                _cCaller.BeginInvoke(new CommandInvoker(this.InvokeGUIThread), new object[] { command, parameter });
            else
            {
                //if there is actually something to respond to
                if (CommandReceived != null)
                    CommandReceived(this, (new PipeListener.ListenerEventArgs(command, parameter)));
            }
        }

        /** <summary>
         *  Thread body to be run while the listener is active
         * </summary>
         */
        private void Listen()
        {
            // Only the terminate command ends the loop; the pipe is closed after it.
            bool continueListening = true;
            while (continueListening)
            {
                // Short pause between connections so a tight loop does not spin when reads return
                // at once.
                Thread.Sleep(100);
                if (_cMyListener != null)
                {
                    //grab a complete message
                    _cMyListener.Connect();
                    //read the pipe
                    string sData = _cMyListener.ReadString();

                    //weed out empty messages
                    if (!string.IsNullOrEmpty(sData) && sData.Length > 2)
                    {
                        //weed out terminating request
                        if (sData == _kSpecialTerminateCommand)
                            continueListening = false;
                        else
                        {
                            //iterate through all registered commands
                            lock (_cRegisteredCommands)
                            foreach (string cCommand in _cRegisteredCommands)
                            {
                                // Every registered command that is a prefix of the message is
                                // raised, not just the first.
                                if (sData.StartsWith(cCommand))
                                {
                                    // Stays null when nothing follows the command or the next
                                    // character is not a backslash.
                                    string cParam = null;

                                    //a "\" directly after the command separates it from its parameter
                                    if (sData.Length > cCommand.Length + 1)
                                        if (sData[cCommand.Length] == '\\')
                                            cParam = sData.Substring(cCommand.Length + 1);
                                    // Raised even when the command is followed by other text, e.g.
                                    // "FILELOADX" matches "FILELOAD" with a null parameter.
                                    InvokeGUIThread(cCommand, cParam);
                                }
                            }
                        }
                    }
                    //close the connection
                    _cMyListener.Disconnect();
                }
            }

            //cleanup
            _cMyListener.Close();
            _cMyListener.Dispose();
        }

        /** <summary>
         *  Information structure to pass data with an event
         * </summary>
         */
        public sealed class ListenerEventArgs : EventArgs
        {
            /// <summary>
            /// Command is the registered prefix that matched, not the full message.
            /// </summary>
            public string Command;
            /// <summary>
            /// Text after the backslash separator, or null.
            /// </summary>
            public string Parameter;

            public ListenerEventArgs(string command, string parameter)
            {
                Command = command;
                Parameter = parameter;
            }
        }
    }
}
