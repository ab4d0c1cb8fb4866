// Stand-in for a WordPress blog's XML-RPC interface (see BlogServer.cs): starts it as a console program.
//   mono BlogServer.exe [prefix] [data folder]
// prefix defaults to http://127.0.0.1:47812/, the data folder to "data" beside the program. A site whose
// Url is http://127.0.0.1:47812/ posts to http://127.0.0.1:47812/xmlrpc.php, which this answers.
using System;
using System.IO;

namespace BlogServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:47812/";
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

            using (BlogServer server = new BlogServer(prefix, data) { Log = Console.Out })
            {
                server.Start();
                Console.WriteLine("Blog stand-in listening on " + prefix + " with data in " + data + " (Ctrl+C stops it)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
