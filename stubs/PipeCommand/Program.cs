// The README's example sender: another program sending one command to the running TalvoDex over the named
// pipe, with the program's own sending side (TalvoDex.InterProc.NamedPipes.ClientPipeConnection, from
// src/TalvoDex.csproj). The pipe is named after the program's assembly title, as PipeListener names it.
//   mono PipeCommand.exe COMMAND [parameter]
// e.g. mono PipeCommand.exe FILELOAD /home/me/article.txt sends "FILELOAD\/home/me/article.txt".
using System;
using System.Reflection;
using TalvoDex.InterProc.NamedPipes;

namespace PipeCommand
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: PipeCommand.exe COMMAND [parameter]   (FILELOAD, FILESAVE, FILECLOSE, SPINGLOBAL, SPINFAV, SPINEXPORT, APPCLOSE)");
                return 2;
            }

            Assembly program = typeof(ClientPipeConnection).Assembly;
            string pipeName = ((AssemblyTitleAttribute)program.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;
            string message = args.Length == 2 ? args[0] + "\\" + args[1] : args[0];

            ClientPipeConnection connection = new ClientPipeConnection(pipeName);
            if (!connection.TryConnect())
            {
                Console.Error.WriteLine("TalvoDex is not running (no pipe named " + pipeName + ").");
                return 1;
            }
            connection.WriteString(message);
            connection.Close();
            Console.WriteLine("sent " + message);
            return 0;
        }
    }
}
