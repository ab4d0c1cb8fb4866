// What the stand-in servers BlogServer and CopyscapeServer share (each project compiles this file): an
// HttpListener on a prefix, served on a background thread. Each request goes to the server's Handle; an
// error there is logged and answered with 500.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace StandInServers
{
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        /// <param name="prefix">Where to listen, e.g. http://127.0.0.1:47811/ (must end with /).</param>
        protected HttpStandIn(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        /// <summary>Each line is written here (the console when run as a program).</summary>
        public TextWriter Log { get; set; } = TextWriter.Null;

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        protected abstract void Handle(HttpListenerContext context);

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Log.WriteLine("error: " + e.Message);
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
