// Stand-in for a WordPress blog's XML-RPC interface (xmlrpc.php), written for this program from its client
// (src/frmWordpressSubmit.cs, which calls metaWeblog.newPost). It answers XML-RPC POSTs on 127.0.0.1 over
// HTTP (any path), checks the user name and password against users.txt in its data folder, and stores each
// post it accepts as posts/<id>.xml there (title, text, categories, keywords, author, time), also keeping
// it in Posts. A wrong user name or password gets the fault 403; an unknown method the fault -32601.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace BlogServerStandIn
{
    public sealed class BlogServer : StandInServers.HttpStandIn
    {
        private readonly string dataFolder;
        private readonly List<BlogPost> posts = new List<BlogPost>();

        /// <param name="prefix">Where to listen, e.g. http://127.0.0.1:47812/ (must end with /).</param>
        /// <param name="dataFolder">Holds users.txt; the posts go to its posts/ folder.</param>
        public BlogServer(string prefix, string dataFolder) : base(prefix)
        {
            this.dataFolder = dataFolder;
        }

        /// <summary>The posts accepted since the start, oldest first.</summary>
        public IList<BlogPost> Posts
        {
            get
            {
                lock (posts)
                    return posts.ToList();
            }
        }

        protected override void Handle(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 405;
                context.Response.Close();
                return;
            }

            string reply;
            XmlDocument call = new XmlDocument();
            call.XmlResolver = null;
            try
            {
                call.Load(context.Request.InputStream);
                reply = Answer(call);
            }
            catch (XmlException e)
            {
                reply = Fault(-32700, "parse error. not well formed: " + e.Message);
            }
            catch (FormatException e)
            {
                reply = Fault(-32602, "server error. invalid method parameters: " + e.Message);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/xml; charset=UTF-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Answer(XmlDocument call)
        {
            XmlElement root = call.DocumentElement;
            if (root == null || root.Name != "methodCall" || root["methodName"] == null)
                return Fault(-32600, "server error. invalid xml-rpc. not conforming to spec.");

            string method = root["methodName"].InnerText.Trim();
            List<object> parameters = new List<object>();
            XmlElement parameterList = root["params"];
            if (parameterList != null)
                foreach (XmlNode node in parameterList.ChildNodes)
                    if (node is XmlElement && node.Name == "param")
                        parameters.Add(ReadValue(((XmlElement)node)["value"]));

            if (method != "metaWeblog.newPost")
            {
                Log.WriteLine("unknown method " + method);
                return Fault(-32601, "server error. requested method " + method + " does not exist.");
            }
            if (parameters.Count < 4 || !(parameters[3] is Dictionary<string, object>))
                return Fault(-32602, "server error. invalid method parameters");

            string user = Convert.ToString(parameters[1], CultureInfo.InvariantCulture);
            string password = Convert.ToString(parameters[2], CultureInfo.InvariantCulture);
            // Any user listed in users.txt may post here, unlike WordPress, which also checks that
            // the user is allowed to publish or edit posts before accepting one.
            if (!CheckUser(user, password))
            {
                Log.WriteLine("refused a post by '" + user + "': wrong user name or password");
                return Fault(403, "Incorrect username or password.");
            }

            Dictionary<string, object> content = (Dictionary<string, object>)parameters[3];
            BlogPost post = new BlogPost
            {
                Author = user,
                Title = Member(content, "title") as string ?? "",
                Text = Member(content, "description") as string ?? "",
                Categories = ((Member(content, "categories") as object[]) ?? new object[0]).Select(c => Convert.ToString(c, CultureInfo.InvariantCulture)).ToArray(),
                Keywords = (Member(content, "mt_keywords") as string ?? "").Split(',').Select(k => k.Trim()).Where(k => k.Length > 0).ToArray(),
                Published = parameters.Count > 4 && parameters[4] is bool && (bool)parameters[4],
                Time = DateTime.Now
            };

            lock (posts)
            {
                post.Id = NextId().ToString(CultureInfo.InvariantCulture);
                posts.Add(post);
                Store(post);
            }

            Log.WriteLine("post " + post.Id + " by '" + user + "': \"" + post.Title + "\", " + post.Text.Length + " characters, categories ["
                + string.Join(", ", post.Categories) + "], keywords [" + string.Join(", ", post.Keywords) + "]");
            return Response(w => w.WriteElementString("string", post.Id));
        }

        private static object Member(Dictionary<string, object> content, string name)
        {
            object value;
            return content.TryGetValue(name, out value) ? value : null;
        }

        // users.txt: one author a line, "user name<TAB>password"; lines starting with # are notes.
        private bool CheckUser(string user, string password)
        {
            string file = Path.Combine(dataFolder, "users.txt");
            if (!File.Exists(file))
                return false;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                string[] fields = line.Split('\t');
                if (fields.Length == 2 && fields[0] == user && fields[1] == password)
                    return true;
            }
            return false;
        }

        private string PostsFolder
        {
            get { return Path.Combine(dataFolder, "posts"); }
        }

        // Posts stored by earlier runs keep their ids; a new post gets the next number.
        private int NextId()
        {
            return (Directory.Exists(PostsFolder) ? Directory.GetFiles(PostsFolder, "*.xml").Length : 0) + 1;
        }

        private void Store(BlogPost post)
        {
            Directory.CreateDirectory(PostsFolder);
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(PostsFolder, post.Id + ".xml"), settings))
            {
                writer.WriteStartElement("post");
                writer.WriteAttributeString("id", post.Id);
                writer.WriteElementString("author", post.Author);
                writer.WriteElementString("time", post.Time.ToString("s", CultureInfo.InvariantCulture));
                writer.WriteElementString("published", post.Published ? "true" : "false");
                writer.WriteElementString("title", post.Title);
                foreach (string category in post.Categories)
                    writer.WriteElementString("category", category);
                foreach (string keyword in post.Keywords)
                    writer.WriteElementString("keyword", keyword);
                writer.WriteElementString("text", post.Text);
                writer.WriteEndElement();
            }
        }

        private static string Response(Action<XmlWriter> value)
        {
            return Document(w =>
            {
                w.WriteStartElement("methodResponse");
                w.WriteStartElement("params");
                w.WriteStartElement("param");
                w.WriteStartElement("value");
                value(w);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static string Fault(int code, string text)
        {
            return Document(w =>
            {
                w.WriteStartElement("methodResponse");
                w.WriteStartElement("fault");
                w.WriteStartElement("value");
                w.WriteStartElement("struct");
                w.WriteStartElement("member");
                w.WriteElementString("name", "faultCode");
                w.WriteStartElement("value");
                w.WriteElementString("int", code.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteStartElement("member");
                w.WriteElementString("name", "faultString");
                w.WriteStartElement("value");
                w.WriteElementString("string", text);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static string Document(Action<XmlWriter> body)
        {
            MemoryStream memory = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(memory, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                body(writer);
            return Encoding.UTF8.GetString(memory.ToArray());
        }

        // <value> to .NET: string, int, bool, double, DateTime, byte[], object[] (array),
        // Dictionary<string, object> (struct). A value with no type element is a string.
        private static object ReadValue(XmlElement value)
        {
            if (value == null)
                throw new FormatException("a param without a value");
            XmlElement typed = value.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (typed == null)
                return value.InnerText;

            string text = typed.InnerText;
            switch (typed.Name)
            {
                case "string":
                    return text;
                case "i4":
                case "int":
                    return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                case "boolean":
                    return text.Trim() == "1";
                case "double":
                    return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(text.Trim(), new[] { "yyyyMMdd'T'HH':'mm':'ss", "yyyy-MM-dd'T'HH':'mm':'ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                case "base64":
                    return Convert.FromBase64String(text.Trim());
                case "array":
                    XmlElement data = typed["data"];
                    return data == null ? new object[0] : data.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "value").Select(ReadValue).ToArray();
                case "struct":
                    Dictionary<string, object> members = new Dictionary<string, object>();
                    foreach (XmlElement member in typed.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "member" && e["name"] != null))
                        members[member["name"].InnerText] = ReadValue(member["value"]);
                    return members;
                default:
                    throw new FormatException("unknown type " + typed.Name);
            }
        }
    }

    /// <summary>A post the blog accepted.</summary>
    public sealed class BlogPost
    {
        public string Id;
        public string Author;
        public string Title;
        public string Text;
        public string[] Categories;
        public string[] Keywords;
        public bool Published;
        public DateTime Time;
    }
}
