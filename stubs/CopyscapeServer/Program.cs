// Stand-in for the Copyscape plagiarism-search service (see CopyscapeServer.cs): starts it as a console program.
//   mono CopyscapeServer.exe [prefix] [data folder]
// prefix defaults to http://127.0.0.1:47811/, the data folder to "data" beside the program.
using System;
using System.IO;

namespace CopyscapeServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:47811/";
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

            using (CopyscapeServer server = new CopyscapeServer(prefix, data) { Log = Console.Out })
            {
                server.Start();
                Console.WriteLine("Copyscape stand-in listening on " + prefix + " with data in " + data + " (Ctrl+C stops it)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
