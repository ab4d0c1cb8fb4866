// Stand-in for the Copyscape plagiarism-search service that TalvoDex's Miscellaneous/copyscape.cs
// (Copyscape.GetBalance, Copyscape.CheckCopy) calls, written for this program from that client. It answers
// on 127.0.0.1 over HTTP from the data it holds: accounts (user name, API key, credits) in accounts.txt
// and the "web pages" it searches in pages/*.txt. A search really compares the submitted text with every
// page and reports the pages sharing word runs with it and how many of the text's words they cover; each
// search costs one credit.
//
// The request and reply names are the client's hidden strings, which the program's stand-in for
// ResourceStrings turns into their ids; this server uses those same ids. A name that starts with a digit
// cannot be an XML element name, so the reply writes each name through XmlConvert.EncodeName (the id 96396
// becomes _x0039_6396; XmlConvert.DecodeName gives the id back; a valid XML name passes unchanged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace CopyscapeServerStandIn
{
    public sealed class CopyscapeServer : StandInServers.HttpStandIn
    {
        // What the client puts between the address and the first parameter, between two parameters,
        // and between a parameter's name and its value.
        public const string FirstSeparator = "96559";
        public const string PairSeparator = "53027";
        public const string NameValueSeparator = "96562";

        // Parameter names and the two operations.
        public const string UserParameter = "53954";
        public const string KeyParameter = "96308";
        public const string OperationParameter = "53951";
        public const string SearchOptionParameter = "53945";
        public const string BalanceOperation = "96311";
        public const string SearchOperation = "96440";

        // Reply element names.
        public const string ErrorElement = "96385";
        public const string BalanceElement = "96396";
        public const string QueryWordsElement = "96476";
        public const string ResultElement = "96497";
        public const string UrlElement = "96510";
        public const string TitleElement = "96517";
        public const string WordsMatchedElement = "96528";

        // Word runs of this length shared by the text and a page count as copied.
        public const int RunLength = 3;

        private static readonly string[] ParameterNames = { UserParameter, KeyParameter, OperationParameter, SearchOptionParameter };

        private readonly string prefix;
        private readonly string dataFolder;
        private readonly object accountsLock = new object();

        /// <param name="prefix">Where to listen, e.g. http://127.0.0.1:47811/ (must end with /).</param>
        /// <param name="dataFolder">Holds accounts.txt and pages/.</param>
        public CopyscapeServer(string prefix, string dataFolder) : base(prefix)
        {
            this.prefix = prefix;
            this.dataFolder = dataFolder;
        }

        protected override void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.RawUrl);

            // The result URLs point back here, so a page opens in the browser.
            if (request.HttpMethod == "GET" && path.StartsWith("/pages/", StringComparison.Ordinal))
            {
                ServePage(context, path.Substring("/pages/".Length));
                return;
            }

            Dictionary<string, string> parameters = ParseParameters(path);
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                text = reader.ReadToEnd();

            string reply = Answer(parameters, text);
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Reads name=value pairs as the client writes them: FirstSeparator before the first pair,
        /// PairSeparator before the others, NameValueSeparator between name and value. A value runs up
        /// to the next separator that is followed by a known name.
        /// </summary>
        public static Dictionary<string, string> ParseParameters(string path)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string names = string.Join("|", ParameterNames);
            Regex pair = new Regex("(?:" + FirstSeparator + "|" + PairSeparator + ")(" + names + ")" + NameValueSeparator
                + "(.*?)(?=" + PairSeparator + "(?:" + names + ")" + NameValueSeparator + "|$)", RegexOptions.Singleline);
            int start = path.IndexOf(FirstSeparator, StringComparison.Ordinal);
            if (start < 0)
                return parameters;
            foreach (Match match in pair.Matches(path.Substring(start)))
                parameters[match.Groups[1].Value] = match.Groups[2].Value;
            return parameters;
        }

        private string Answer(Dictionary<string, string> parameters, string text)
        {
            string user, key, operation;
            parameters.TryGetValue(UserParameter, out user);
            parameters.TryGetValue(KeyParameter, out key);
            parameters.TryGetValue(OperationParameter, out operation);

            lock (accountsLock)
            {
                List<Account> accounts = ReadAccounts();
                Account account = accounts.FirstOrDefault(a => a.User == user && a.Key == key);
                if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(key) || account == null)
                {
                    Log.WriteLine("refused: user '" + user + "' with a wrong or empty API key");
                    return Reply(w => w.WriteElementString(XmlConvert.EncodeName(ErrorElement), "User name or API key not valid."));
                }

                if (operation == BalanceOperation)
                {
                    Log.WriteLine("balance of '" + user + "': " + account.Credits);
                    return Reply(w => w.WriteElementString(XmlConvert.EncodeName(BalanceElement), account.Credits.ToString(CultureInfo.InvariantCulture)));
                }

                if (operation != SearchOperation)
                {
                    Log.WriteLine("unknown operation '" + operation + "'");
                    return Reply(w => w.WriteElementString(XmlConvert.EncodeName(ErrorElement), "Unknown operation."));
                }

                if (account.Credits <= 0)
                {
                    Log.WriteLine("search by '" + user + "' refused: no credits left");
                    return Reply(w => w.WriteElementString(XmlConvert.EncodeName(ErrorElement), "No credits left on this account."));
                }

                List<string> words = Words(text);
                if (words.Count == 0)
                {
                    Log.WriteLine("search by '" + user + "' refused: no text");
                    return Reply(w => w.WriteElementString(XmlConvert.EncodeName(ErrorElement), "No text to search for."));
                }

                account.Credits--;
                WriteAccounts(accounts);

                List<PageMatch> matches = Search(words);
                Log.WriteLine("search by '" + user + "': " + words.Count + " words, " + matches.Count + " page(s) matching");
                return Reply(w =>
                {
                    w.WriteElementString(XmlConvert.EncodeName(QueryWordsElement), words.Count.ToString(CultureInfo.InvariantCulture));
                    foreach (PageMatch match in matches)
                    {
                        w.WriteStartElement(XmlConvert.EncodeName(ResultElement));
                        w.WriteElementString(XmlConvert.EncodeName(UrlElement), match.Url);
                        w.WriteElementString(XmlConvert.EncodeName(TitleElement), match.Title);
                        w.WriteElementString(XmlConvert.EncodeName(WordsMatchedElement), match.WordsMatched.ToString(CultureInfo.InvariantCulture));
                        w.WriteEndElement();
                    }
                });
            }
        }

        private static string Reply(Action<XmlWriter> body)
        {
            MemoryStream memory = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(memory, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("response");
                body(writer);
                writer.WriteEndElement();
            }
            return Encoding.UTF8.GetString(memory.ToArray());
        }

        /// <summary>The text's words, lower case (runs of letters and digits).</summary>
        public static List<string> Words(string text)
        {
            List<string> words = new List<string>();
            foreach (Match match in Regex.Matches(text ?? "", @"[\p{L}\p{N}]+"))
                words.Add(match.Value.ToLowerInvariant());
            return words;
        }

        /// <summary>
        /// Every page sharing at least one run of RunLength words (or the whole text, if shorter) with
        /// the text; WordsMatched counts the text's words lying in such a run. Most matched first.
        /// </summary>
        public List<PageMatch> Search(List<string> words)
        {
            List<PageMatch> matches = new List<PageMatch>();
            string pagesFolder = Path.Combine(dataFolder, "pages");
            if (!Directory.Exists(pagesFolder))
                return matches;

            int run = Math.Min(RunLength, words.Count);
            foreach (string file in Directory.GetFiles(pagesFolder, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
            {
                string content = File.ReadAllText(file, Encoding.UTF8);
                List<string> pageWords = Words(content);
                HashSet<string> pageRuns = new HashSet<string>();
                for (int i = 0; i + run <= pageWords.Count; i++)
                    pageRuns.Add(string.Join(" ", pageWords.GetRange(i, run)));

                bool[] matched = new bool[words.Count];
                for (int i = 0; i + run <= words.Count; i++)
                {
                    if (pageRuns.Contains(string.Join(" ", words.GetRange(i, run))))
                        for (int j = i; j < i + run; j++)
                            matched[j] = true;
                }

                int count = matched.Count(m => m);
                if (count > 0)
                {
                    string title = content.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? Path.GetFileName(file);
                    matches.Add(new PageMatch(prefix + "pages/" + Uri.EscapeDataString(Path.GetFileName(file)), title, count));
                }
            }
            return matches.OrderByDescending(m => m.WordsMatched).ToList();
        }

        private void ServePage(HttpListenerContext context, string name)
        {
            string file = Path.Combine(dataFolder, "pages", Path.GetFileName(name));
            if (!File.Exists(file))
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // accounts.txt: one account a line, "user name<TAB>API key<TAB>credits"; lines starting with # are notes.
        private List<Account> ReadAccounts()
        {
            List<Account> accounts = new List<Account>();
            string file = Path.Combine(dataFolder, "accounts.txt");
            if (!File.Exists(file))
                return accounts;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                string[] fields = line.Split('\t');
                int credits;
                if (fields.Length == 3 && int.TryParse(fields[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out credits))
                    accounts.Add(new Account { User = fields[0].Trim(), Key = fields[1].Trim(), Credits = credits });
            }
            return accounts;
        }

        private void WriteAccounts(List<Account> accounts)
        {
            string file = Path.Combine(dataFolder, "accounts.txt");
            List<string> lines = File.ReadAllLines(file, Encoding.UTF8).Where(l => l.StartsWith("#", StringComparison.Ordinal)).ToList();
            lines.AddRange(accounts.Select(a => a.User + "\t" + a.Key + "\t" + a.Credits.ToString(CultureInfo.InvariantCulture)));
            File.WriteAllLines(file, lines, new UTF8Encoding(false));
        }

        private sealed class Account
        {
            public string User;
            public string Key;
            public int Credits;
        }
    }

    public sealed class PageMatch
    {
        public PageMatch(string url, string title, int wordsMatched)
        {
            Url = url;
            Title = title;
            WordsMatched = wordsMatched;
        }

        public string Url { get; }
        public string Title { get; }
        public int WordsMatched { get; }
    }
}
