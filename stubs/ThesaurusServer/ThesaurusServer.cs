// Stand-in for the TalvoDex thesaurus update server, written for this program from its client
// (src/Thesaurus/SCUpdater.cs and the framing and encryption of src/Support/StreamCallbacks.cs).
// It listens on 127.0.0.1 and serves, from the files of its data folder:
//   GET  UpdateHandler.ashx?Command=Check         number of synonyms in the pending update
//   GET  UpdateHandler.ashx?Command=CheckVersion  "0" (no new version), or "2|version|url|required"
//                                                 from version.txt ("version|url|required")
//   GET  UpdateHandler.ashx?Command=Get           "<address of the pending update>|<time>"
//   GET  UpdateHandler.ashx?Command=GetFull       "<address of the full thesaurus>|<time>"
//   POST UpdateHandler.ashx?Command=Validate      the client got the file at the posted address; the
//                                                 pending update is then moved to delivered/
//   POST UpdateHandler.ashx?Command=Add           the user's choices (ServerInfo XML), kept in uploads/
//   GET/HEAD files/updates.xml                    the pending update (updates.xml, ServerUpdate XML)
//   GET/HEAD files/thesaurus.db                   the full thesaurus, built from thesaurus.txt
// The replies to the UpdateHandler GETs are Base64 of the DES-encrypted UTF-8 text, and the full
// thesaurus is a DES-encrypted file of length-prefixed lines, with the key and IV the program uses
// (SCThesaurus.GetCryptKeyAndIV). Times are "yyyy-MM-dd HH:mm:ss", UTC.
//
// thesaurus.txt: one word a line, "word,syn1,syn2,...", each synonym optionally "syn:rating" with the
// stored rating 1..16 (quality = rating * 16; default 4, Good). Every synonym is marked self-owned.
//
// Usage: mono ThesaurusServer.exe [--port 8723] [--data <folder>]   (data default: ./ThesaurusServerData)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ThesaurusServerStandIn
{
    public static class ThesaurusServer
    {
        private const string Key = "tdxthes1";
        private const string IV = "tdxsyniv";
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private static string dataFolder;
        private static string baseUrl;

        public static int Main(string[] args)
        {
            int port = 8723;
            dataFolder = Path.Combine(Environment.CurrentDirectory, "ThesaurusServerData");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = Int32.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--data")
                    dataFolder = Path.GetFullPath(args[i + 1]);
            }
            Directory.CreateDirectory(dataFolder);
            baseUrl = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Console.WriteLine("Thesaurus server stand-in on " + baseUrl + ", data in " + dataFolder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                    try
                    {
                        Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes("ERROR"));
                    }
                    catch
                    {
                    }
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimStart('/');
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);

            if (path.Equals("UpdateHandler.ashx", StringComparison.OrdinalIgnoreCase))
            {
                string command = request.QueryString["Command"];
                string body = null;
                if (request.HasEntityBody)
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                switch (command)
                {
                    case "Check":
                        ReplyEncrypted(context, CountPendingSynonyms().ToString(CultureInfo.InvariantCulture));
                        return;
                    case "CheckVersion":
                        string version = Path.Combine(dataFolder, "version.txt");
                        ReplyEncrypted(context, File.Exists(version) ? "2|" + File.ReadAllText(version).Trim() : "0");
                        return;
                    case "Get":
                        ReplyEncrypted(context, baseUrl + "files/updates.xml|" + FileTime(Path.Combine(dataFolder, "updates.xml")));
                        return;
                    case "GetFull":
                        ReplyEncrypted(context, baseUrl + "files/thesaurus.db|" + FileTime(Path.Combine(dataFolder, "thesaurus.txt")));
                        return;
                    case "Validate":
                        Validate(body);
                        Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes("OK"));
                        return;
                    case "Add":
                        bool stored = StoreUpload(body);
                        Reply(context, stored ? 200 : 400, "text/plain", Encoding.UTF8.GetBytes(stored ? "OK" : "ERROR"));
                        return;
                }
            }
            else if (path.Equals("files/updates.xml", StringComparison.OrdinalIgnoreCase))
            {
                string file = Path.Combine(dataFolder, "updates.xml");
                if (File.Exists(file))
                {
                    ReplyFile(context, File.ReadAllBytes(file), "text/xml", File.GetLastWriteTimeUtc(file));
                    return;
                }
            }
            else if (path.Equals("files/thesaurus.db", StringComparison.OrdinalIgnoreCase))
            {
                string file = Path.Combine(dataFolder, "thesaurus.txt");
                if (File.Exists(file))
                {
                    ReplyFile(context, BuildThesaurus(file), "application/octet-stream", File.GetLastWriteTimeUtc(file));
                    return;
                }
            }
            Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        private static string FileTime(string file)
        {
            DateTime time = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.UtcNow;
            return time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        private static int CountPendingSynonyms()
        {
            string file = Path.Combine(dataFolder, "updates.xml");
            if (!File.Exists(file))
                return 0;
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return document.SelectNodes("/ServerUpdate/Command/synonym").Count;
        }

        /// <summary>
        /// The client confirms the file it fetched; a delivered update is no longer pending.
        /// </summary>
        private static void Validate(string url)
        {
            string file = Path.Combine(dataFolder, "updates.xml");
            if (url == null || !url.Trim().Equals(baseUrl + "files/updates.xml", StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
                return;
            string delivered = Path.Combine(dataFolder, "delivered");
            Directory.CreateDirectory(delivered);
            File.Move(file, Path.Combine(delivered, "updates-" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture) + ".xml"));
        }

        /// <summary>
        /// Keeps the user's choices (ServerInfo XML) in uploads/; false when the body is not that XML.
        /// </summary>
        private static bool StoreUpload(string body)
        {
            if (String.IsNullOrEmpty(body))
                return false;
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(body);
            }
            catch (XmlException)
            {
                return false;
            }
            if (document.DocumentElement == null || document.DocumentElement.Name != "ServerInfo")
                return false;
            string uploads = Path.Combine(dataFolder, "uploads");
            Directory.CreateDirectory(uploads);
            document.Save(Path.Combine(uploads, "upload-" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture) + ".xml"));
            return true;
        }

        private static DESCryptoServiceProvider CreateProvider()
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(Key);
            provider.IV = Encoding.ASCII.GetBytes(IV);
            return provider;
        }

        private static void ReplyEncrypted(HttpListenerContext context, string text)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (DESCryptoServiceProvider provider = CreateProvider())
            using (ICryptoTransform encryptor = provider.CreateEncryptor())
            {
                string reply = Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes(reply));
            }
        }

        private static void ReplyFile(HttpListenerContext context, byte[] data, string contentType, DateTime modified)
        {
            context.Response.Headers[HttpResponseHeader.LastModified] = modified.ToString("R", CultureInfo.InvariantCulture);
            Reply(context, 200, contentType, data);
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] data)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            if (context.Request.HttpMethod != "HEAD")
                response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// The full thesaurus in the program's format: per word one line of
        /// [word length][word, UTF-16][synonym count, 2 bytes] then per synonym
        /// [length][synonym, UTF-16][rating][owner flag]; each line a record of a 4-byte big-endian
        /// length and the line, the whole DES encrypted.
        /// </summary>
        private static byte[] BuildThesaurus(string file)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (DESCryptoServiceProvider provider = CreateProvider())
                using (CryptoStream crypto = new CryptoStream(memory, provider.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    foreach (string text in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] fields = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length < 2)
                            continue;
                        byte[] line = ThesaurusLine(fields);
                        crypto.WriteByte((byte)(line.Length >> 24));
                        crypto.WriteByte((byte)(line.Length >> 16));
                        crypto.WriteByte((byte)(line.Length >> 8));
                        crypto.WriteByte((byte)line.Length);
                        crypto.Write(line, 0, line.Length);
                    }
                }
                return memory.ToArray();
            }
        }

        private static byte[] ThesaurusLine(string[] fields)
        {
            List<byte> line = new List<byte>();
            string word = fields[0].Trim();
            line.Add((byte)word.Length);
            line.AddRange(Encoding.Unicode.GetBytes(word));
            int count = fields.Length - 1;
            line.Add((byte)(count >> 8));
            line.Add((byte)count);
            for (int i = 1; i < fields.Length; i++)
            {
                string synonym = fields[i].Trim();
                byte rating = 4;
                int colon = synonym.LastIndexOf(':');
                if (colon > 0)
                {
                    rating = Byte.Parse(synonym.Substring(colon + 1), CultureInfo.InvariantCulture);
                    synonym = synonym.Substring(0, colon);
                }
                line.Add((byte)synonym.Length);
                line.AddRange(Encoding.Unicode.GetBytes(synonym));
                line.Add(rating);
                line.Add(1);
            }
            return line.ToArray();
        }
    }
}
