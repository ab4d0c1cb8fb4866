/*
 * Exercises the plagiarism check and blog posting through the main window and their real forms,
 * against local CopyscapeServer and BlogServer instances on free loopback ports. It also sends
 * named-pipe commands to the shared window as another process would. The With helpers set up
 * shared state and always undo it: WithCopyscape points the CopyscapeApiUrl app setting at its
 * server and restores the account options, WithBlogOptions swaps in empty site, category and
 * keyword lists, Licensed keeps a licence on for its body, and WithDocument opens a fresh document
 * and closes it after. Log.MemoryEntries lists newest first, so [0] is the latest entry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BlogServerStandIn;
using CopyscapeServerStandIn;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.InterProc.NamedPipes;
using TalvoDex.Logging;
using TalvoDex.Miscellaneous;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    /// <summary>
    /// The outside services: the plagiarism check (issue 12) and blog posting (issue 13) against their
    /// stand-in servers, started here on free ports, and commands sent by another program over the
    /// named pipe (issue 14), through the main window and the real forms.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Finds private and static members alike by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Page is the server's one page, a title line then a body line. Copied is that body, 15
        /// words, so any text holding it matches the page.
        /// </summary>
        const string Page = "Growing tomatoes\nTomatoes need six hours of full sun and deep watering twice a week in summer.\n";
        const string Copied = "Tomatoes need six hours of full sun and deep watering twice a week in summer.";

        #region Plagiarism check (issue 12)

        // Job: the balance and a check of the current view, with the matches in the report.
        [Fact]
        public void ChecksTheBalanceAndTheDocumentAndReportsTheCopies()
        {
            // The account starts with 3 credits, which the balance check reports.
            WithCopyscape(3, prefix => WithDocument("My own opening words. " + Copied, document =>
                WhileOpen<frmCopyscape>(() => Field<ButtonItem>(TestSupport.Main, "btnCopyscape").PerformClick(), form =>
                {
                    Field<TextBoxX>(form, "txtUserName").Text = "tester";
                    Field<TextBoxX>(form, "txtApiKey").Text = "key-1";
                    Field<RadioButton>(form, "rbCurrentView").Checked = true;
                    Field<ButtonX>(form, "btnCheckAccount").PerformClick();
                    Assert.Equal("3 credits remaining", Field<LabelX>(form, "lblCredits").Text);

                    // The check opens the report, kept in the dialog's reportForm field, which
                    // lists the one matching page with its address and title.
                    Field<ButtonX>(form, "btnCopyscape").PerformClick();
                    frmCopyscapeReport report = Field<frmCopyscapeReport>(form, "reportForm");
                    RichTextBox text = Field<RichTextBox>(report, "rtbReport");
                    Assert.Contains("1 RESULT(S) MATCHING", text.Text);
                    Assert.Contains(prefix + "pages/tomatoes.txt", text.Text);
                    Assert.Contains("Growing tomatoes", text.Text);
                    // No browser here: following the link must not fail.
                    Call(report, "rtbReport_LinkClicked", text, new LinkClickedEventArgs(prefix + "pages/tomatoes.txt"));
                    report.Close();
                    // The dialog stores the key and the submission type in the options;
                    // WithCopyscape puts the old ones back.
                    Assert.Equal("key-1", Options.Instance.Export.CopyscapeAPIKey);
                    Assert.Equal(DocumentSubmissionTypes.CurrentView, Options.Instance.Export.CopyscapeSubmission);
                })));
        }

        [Fact]
        public void AnEmptyKeyGetsTheServicesErrorAnUnreachableServiceTheClientsAndNoAddressFails()
        {
            WithCopyscape(3, prefix =>
            {
                // Opened straight from its constructor, with a seeded Random, rather than from the
                // ribbon.
                WhileOpen<frmCopyscape>(() => { using (Form dialog = new frmCopyscape(TestSupport.Main, new Random(1))) dialog.ShowDialog(); }, form =>
                {
                    Field<TextBoxX>(form, "txtUserName").Text = "tester";
                    Field<TextBoxX>(form, "txtApiKey").Text = "";
                    Field<ButtonX>(form, "btnCheckAccount").PerformClick();
                    // With an empty key, the label shows the text the server sent back, compared
                    // as it stands, and the latest log entry is the account error.
                    Assert.Equal("ggk", Field<LabelX>(form, "lblCredits").Text);
                    Assert.Equal("Unable to check account. User name or API key not valid.", Log.MemoryEntries[0].Message);
                });

                // A freshly freed port has nothing listening, so GetBalance returns -1 and
                // CheckCopy returns null. ErrorDescription holds the client's own code, compared
                // as it stands.
                PointCopyscapeAt("http://127.0.0.1:" + FreePort() + "/api/");
                Assert.Equal(-1, Copyscape.GetBalance("tester", "key-1"));
                Assert.Null(Copyscape.CheckCopy("tester", "key-1", Copied));
                Assert.Equal("96407", Copyscape.ErrorDescription);

                // With no address in the config the client uses its own (hidden) one, not a URL here.
                PointCopyscapeAt(null);
                // GetBalance then throws UriFormatException instead of returning -1.
                Assert.Throws<UriFormatException>(() => Copyscape.GetBalance("tester", "key-1"));
            });
        }

        [Fact]
        public void ACheckGivesEachPageWithTheShareOfTheTextFoundThereAndCostsACredit()
        {
            WithCopyscape(2, prefix =>
            {
                // 20 words, 15 of them from the page, so Match is 15/20 = 0.75, with the page's
                // address and title line.
                List<CopyscapeResult> results = Copyscape.CheckCopy("tester", "key-1", "Five words of my own. " + Copied);
                CopyscapeResult result = Assert.Single(results);
                Assert.Equal(prefix + "pages/tomatoes.txt", result.Url);
                Assert.Equal("Growing tomatoes", result.Title);
                Assert.Equal(15f / 20f, result.Match);

                // No match gives an empty list, not the null of a failed call.
                Assert.Empty(Copyscape.CheckCopy("tester", "key-1", "Nothing here was ever written anywhere else."));
                // Each check costs a credit, so the two checks spend both of the 2 credits.
                Assert.Equal(0, Copyscape.GetBalance("tester", "key-1"));
            });
        }

        #endregion

        #region Blog posting (issue 13)

        // Job: the active project's sites, categories and keywords, kept in the options.
        [Fact]
        public void KeepsTheActiveProjectsBlogSitesCategoriesAndKeywords()
        {
            WithBlogOptions(() =>
            {
                Guid other = Guid.NewGuid();
                // A site of another project: the dialog must neither show it nor drop it on OK.
                Options.Instance.Export.WordpressSites.Add(new WordPressSiteOptions(true, other, "http://other.example/", "o", "p"));

                WhileOpen<frmWordpressSite>(() => Field<ButtonItem>(TestSupport.Main, "btnWordpressSites").PerformClick(), form =>
                {
                    Assert.Equal(0, Rows(form, "grdSites").Count(r => !r.IsNewRow));
                    // Rows are added as a user would fill them (enabled, address, user name,
                    // password); the keyword row is disabled.
                    Field<DataGridViewX>(form, "grdSites").Rows.Add(true, "http://127.0.0.1:1/", "author", "secret");
                    Field<DataGridViewX>(form, "grdCategories").Rows.Add(true, "Gardening");
                    Field<DataGridViewX>(form, "grdKeywords").Rows.Add(false, "tomatoes");
                    Field<ButtonX>(form, "btnOK").PerformClick();
                });

                Guid project = Options.Instance.Project.ActiveProject;
                // On OK, the rows are stored under the active project's Guid, with only one site
                // for it.
                WordPressSiteOptions site = Options.Instance.Export.WordpressSites.Single(s => s.ProjectGuid == project);
                Assert.Equal(new object[] { true, "http://127.0.0.1:1/", "author", "secret" }, new object[] { site.Enable, site.Url, site.Username, site.Password });
                Assert.Contains(Options.Instance.Export.WordpressSites, s => s.ProjectGuid == other);
                Assert.Equal("Gardening", Options.Instance.Export.WordpressCategories.Single(c => c.ProjectGuid == project && c.Enable).Value);
                Assert.Equal("tomatoes", Options.Instance.Export.WordpressKeywords.Single(k => k.ProjectGuid == project && !k.Enable).Value);

                // A dialog opened afresh reads the stored site back into its grid.
                WhileOpen<frmWordpressSite>(() => { using (Form dialog = new frmWordpressSite()) dialog.ShowDialog(); }, form =>
                    Assert.Equal("http://127.0.0.1:1/", Assert.Single(Rows(form, "grdSites"), r => !r.IsNewRow).Cells[1].Value));
            });
        }

        // Job: the active document posted to an enabled site with its categories and keywords.
        [Fact]
        public void PostsTheActiveDocumentWithItsCategoriesAndKeywords()
        {
            WithBlog((server, url) => WithDocument("My notes on " + Copied, document =>
            {
                // Site adds an enabled site for this project, the categories Gardening (on) and
                // Cooking (off), and the keywords tomatoes and summer plus one of another project.
                Site(url, "secret");
                WhileOpen<frmWordpressSubmit>(() => Field<ButtonItem>(TestSupport.Main, "btnWordpressPost").PerformClick(), form =>
                {
                    Field<TextBox>(form, "txtTitle").Text = "Tomato notes";
                    Field<ButtonX>(form, "btnSubmit").PerformClick();
                    // The server numbers posts from 1, and the result line names the site and that
                    // number.
                    Assert.Equal("Posted to " + url + " as post 1.", Field<TextBox>(form, "txtResult").Text);
                });

                BlogPost post = Assert.Single(server.Posts);
                Assert.Equal("Tomato notes", post.Title);
                Assert.Equal("My notes on " + Copied, post.Text);
                // Only the active project's enabled categories are sent; the keywords keep the
                // order they were added in and leave out elsewhere.
                Assert.Equal(new[] { "Gardening" }, post.Categories);
                Assert.Equal(new[] { "tomatoes", "summer" }, post.Keywords);
                Assert.Equal("Posted to " + url + " as post 1.", Log.MemoryEntries[0].Message);
            }));
        }

        [Fact]
        public void OffersOnlyTheProjectsEnabledSitesSendsASpinAndShowsTheServersRefusal()
        {
            WithBlog((server, url) => WithDocument("A {big|large} tomato.", document =>
            {
                // The site's password is wrong, so the first submit is refused.
                Site(url, "wrong");
                // A disabled site of this project and an enabled site of another project; neither
                // may appear in cboSite.
                Options.Instance.Export.WordpressSites.Add(new WordPressSiteOptions(false, Options.Instance.Project.ActiveProject, "http://disabled.example/", "a", "b"));
                Options.Instance.Export.WordpressSites.Add(new WordPressSiteOptions(true, Guid.NewGuid(), "http://other.example/", "a", "b"));
                WhileOpen<frmWordpressSubmit>(() => { using (Form dialog = new frmWordpressSubmit(TestSupport.Main)) dialog.ShowDialog(); }, form =>
                {
                    Assert.Equal(new object[] { url }, Field<ComboBox>(form, "cboSite").Items.Cast<object>().ToArray());
                    Field<ButtonX>(form, "btnSubmit").PerformClick();
                    Assert.Equal("The site refused the post: Incorrect username or password.", Field<TextBox>(form, "txtResult").Text);
                    // The refusal is logged as an error and is the latest entry.
                    Assert.Equal(LogMessageTypes.Error, Log.MemoryEntries[0].Type);

                    // Entry 0 is the site that Site added, the lists having started empty. With
                    // the right password and a random spin, the second submit goes through.
                    Options.Instance.Export.WordpressSites[0].Password = "secret";
                    Field<RadioButton>(form, "rbRandomSpin").Checked = true;
                    Field<ButtonX>(form, "btnSubmit").PerformClick();
                });

                // Only the second submit was posted, with one of the two choices in {big|large}
                // filled in.
                Assert.Contains(Assert.Single(server.Posts).Text, new[] { "A big tomato.", "A large tomato." });
            }));
        }

        #endregion

        #region Commands over the named pipe (issue 14)

        // Job: the listener runs with the window; Close (called when the window closes) ends it.
        [Fact]
        public void TheListenerRunsWithTheWindowAndStopsOnClose()
        {
            frmMain main = TestSupport.Main;
            // The listener and its thread are private fields of the window and of the listener.
            PipeListener listener = Field<PipeListener>(main, "PipeListener");
            Thread thread = Field<Thread>(listener, "_cListenThread");
            Assert.True(thread.IsAlive);
            try
            {
                listener.Close();
                Assert.False(thread.IsAlive);
                // After Close, the thread has ended and no client can connect to the pipe.
                Assert.False(new ClientPipeConnection(PipeListener.PipeName).TryConnect());
            }
            finally
            {
                // A listener again, as the window's constructor starts it.
                PipeListener again = new PipeListener(main, 512, 512, 512, false);
                foreach (string command in new[] { "FILELOAD", "FILESAVE", "FILECLOSE", "SPINGLOBAL", "SPINFAV", "SPINEXPORT", "APPCLOSE" })
                    again.RegisterCommand(command);
                // The private HandlePipeCommand is bound as the CommandReceived handler, and the
                // new listener replaces the closed one, so later tests can Send again.
                again.CommandReceived += (PipeListener.ListenerEventHandler)Delegate.CreateDelegate(typeof(PipeListener.ListenerEventHandler), main, "HandlePipeCommand");
                typeof(frmMain).GetField("PipeListener", Any).SetValue(main, again);
            }
        }

        // Job: a file loaded, saved and closed by commands from another program.
        [Fact]
        public void CommandsFromAnotherProgramLoadSaveAndCloseAFile()
        {
            // A file in the config folder, to be loaded, saved and closed over the pipe.
            string file = Path.Combine(TestSupport.ConfigFolder, "pipe-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "An article sent over the pipe.");
            Licensed(() =>
            {
                // A backslash separates the command from its argument, here the file's full path.
                Send("FILELOAD\\" + file);
                frmDocument document = null;
                // Commands are handled on their own time, so WaitFor polls; the lambda keeps the
                // document once it appears.
                Assert.True(WaitFor(() => (document = TestSupport.Main.MdiChildren.OfType<frmDocument>().FirstOrDefault(d => d.FileName == file)) != null));
                try
                {
                    Assert.Equal("An article sent over the pipe.", document.SpinEditor.Text);
                    document.SpinEditor.Text = "Edited text.";
                    Send("FILESAVE");
                    Assert.True(WaitFor(() => File.ReadAllText(file).Trim() == "Edited text."));
                    // Marked unchanged so that FILECLOSE meets no unsaved changes.
                    document.UpdateDocumentChanged(false);
                    Send("FILECLOSE");
                    Assert.True(WaitFor(() => document.IsDisposed));
                }
                finally
                {
                    if (!document.IsDisposed)
                        CloseUnsaved(document);
                }
            });
        }

        [Fact]
        public void FileSaveWithANameRenamesTheDocumentAndMarksItChanged()
        {
            string file = Path.Combine(TestSupport.ConfigFolder, "renamed-" + Guid.NewGuid().ToString("N") + ".txt");
            WithDocument("Some text.", document =>
            {
                document.UpdateDocumentChanged(false);
                // FILESAVE with a name gives the document that name and marks it changed, but
                // writes no file.
                Send("FILESAVE\\" + file);
                Assert.True(WaitFor(() => document.FileName == file));
                Assert.True(document.DocumentChanged);
                Assert.False(File.Exists(file));
            });
        }

        [Fact]
        public void TheSpinCommandsRunTheWindowsSpins()
        {
            WithDocument("A {big|large} tomato.", document =>
            {
                List<string> ran = new List<string>();
                Command favourites = Field<Command>(TestSupport.Main, "cmdSpinFavorites"), best = Field<Command>(TestSupport.Main, "cmdSpinBest");
                // Handlers on the two commands' Executed events record the order in which the
                // window ran them.
                EventHandler onFavourites = (s, e) => ran.Add("favourites"), onBest = (s, e) => ran.Add("best");
                bool warnings = Options.Instance.Miscellaneous.ShowWarnings;
                favourites.Executed += onFavourites;
                best.Executed += onBest;
                // Warnings are off so no warning dialog waits for an answer while the spins run.
                Options.Instance.Miscellaneous.ShowWarnings = false;
                try
                {
                    Send("SPINFAV");
                    Send("SPINEXPORT");
                    Assert.True(WaitFor(() => ran.Count == 2));
                    // SPINFAV runs cmdSpinFavorites and SPINEXPORT runs cmdSpinBest, in the order
                    // sent.
                    Assert.Equal(new[] { "favourites", "best" }, ran);

                    document.UpdateDocumentChanged(false);
                    Send("SPINGLOBAL");
                    // SPINGLOBAL leaves the document marked changed once it has run.
                    Assert.True(WaitFor(() => document.DocumentChanged));
                }
                finally
                {
                    favourites.Executed -= onFavourites;
                    best.Executed -= onBest;
                    Options.Instance.Miscellaneous.ShowWarnings = warnings;
                }
            });
        }

        // APPCLOSE closes the window; the one shared window of the test run is kept open by cancelling.
        [Fact]
        public void AppCloseClosesTheWindow()
        {
            frmMain main = TestSupport.Main;
            // IsLoaded is kept and written back, since the close attempt may change it.
            object loaded = Field<object>(main, "IsLoaded");
            bool closing = false;
            // Cancelling the close keeps the shared window open for the rest of the run, and
            // closing records that the close was reached.
            FormClosingEventHandler keepOpen = (s, e) => { closing = true; e.Cancel = true; };
            main.FormClosing += keepOpen;
            try
            {
                Send("APPCLOSE");
                Assert.True(WaitFor(() => closing));
                Assert.True(main.Visible);
            }
            finally
            {
                main.FormClosing -= keepOpen;
                typeof(frmMain).GetField("IsLoaded", Any).SetValue(main, loaded);
            }
        }

        [Fact]
        public void WithoutALicenceOrAFileNameFileLoadOpensNothing()
        {
            string file = Path.Combine(TestSupport.ConfigFolder, "unlicensed-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Text.");
            // Counts the log entries for FILELOAD received; each message sent below adds one.
            Func<int> received = () => Log.MemoryEntries.Count(e => e.Message == "Pipe command received: FILELOAD");
            int before = TestSupport.Main.MdiChildren.Length, count = received();
            // Without a licence, FILELOAD is logged yet opens nothing.
            Send("FILELOAD\\" + file);
            Assert.True(WaitFor(() => received() == count + 1));
            Licensed(() =>
            {
                Send("FILELOAD");
                // FILELOAD with no name and FILELOADX with one are both logged as FILELOAD, so the
                // count rises to count + 3; still no document opens.
                Send("FILELOADX\\" + file);
                Assert.True(WaitFor(() => received() == count + 3));
            });
            Assert.Equal(before, TestSupport.Main.MdiChildren.Length);
        }

        #endregion

        #region helpers

        /// <summary>Sends one message as another program does, with the program's ClientPipeConnection.</summary>
        private static void Send(string message)
        {
            // Main is read only for its side effect, before the pipe opens.
            TestSupport.Main.ToString();
            ClientPipeConnection pipe = new ClientPipeConnection(PipeListener.PipeName);
            // Each message uses its own connection, which is opened, written once and closed.
            Assert.True(pipe.TryConnect());
            pipe.WriteString(message);
            pipe.Close();
        }

        /// <summary>
        /// Runs body with the plagiarism stand-in on a free port (account tester / key-1 with the given
        /// credits, one page) and the program's config pointing at it; the account options are put back after.
        /// </summary>
        private static void WithCopyscape(int credits, Action<string> body)
        {
            string data = Path.Combine(Path.GetTempPath(), "tdx-copyscape-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(data, "pages"));
            // accounts.txt holds the user, key and credits, tab separated, and pages holds the one
            // page.
            File.WriteAllText(Path.Combine(data, "accounts.txt"), "tester\tkey-1\t" + credits + "\n");
            File.WriteAllText(Path.Combine(data, "pages", "tomatoes.txt"), Page);
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            // The configured address is kept so it can be put back after the body.
            string address = ConfigurationManager.AppSettings["CopyscapeApiUrl"];
            ExportOptions export = Options.Instance.Export;
            string user = export.CopyscapeUser, key = export.CopyscapeAPIKey;
            DocumentSubmissionTypes submission = export.CopyscapeSubmission;
            using (CopyscapeServer server = new CopyscapeServer(prefix, data))
            {
                server.Start();
                // The client is pointed at the api path under the server's prefix.
                PointCopyscapeAt(prefix + "api/");
                try
                {
                    body(prefix);
                }
                finally
                {
                    // Put back even when body fails, along with the user, key and submission type
                    // read before.
                    PointCopyscapeAt(address);
                    export.CopyscapeUser = user;
                    export.CopyscapeAPIKey = key;
                    export.CopyscapeSubmission = submission;
                }
            }
        }

        /// <summary>
        /// Sets (or, with null, removes) the program's config value CopyscapeApiUrl, as editing the
        /// config file does. Mono builds ConfigurationManager.AppSettings afresh from its loaded
        /// configuration on each read, so the value is set there.
        /// </summary>
        private static void PointCopyscapeAt(string address)
        {
            // Reaches the configuration that ConfigurationManager loaded, through its private
            // configSystem field, and edits its app settings in place.
            object system = typeof(ConfigurationManager).GetField("configSystem", Any).GetValue(null);
            KeyValueConfigurationCollection settings = ((Configuration)system.GetType().GetProperty("Configuration", Any).GetValue(system)).AppSettings.Settings;
            settings.Remove("CopyscapeApiUrl");
            if (address != null)
                settings.Add("CopyscapeApiUrl", address);
            // The assertion confirms that a fresh read of AppSettings sees the new value, or no
            // value after a removal.
            Assert.Equal(address, ConfigurationManager.AppSettings["CopyscapeApiUrl"]);
        }

        /// <summary>Runs body with the blog stand-in on a free port (author / secret); the site Url is its address.</summary>
        private static void WithBlog(Action<BlogServer, string> body)
        {
            string data = Path.Combine(Path.GetTempPath(), "tdx-blog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // users.txt holds the one account, author and secret, tab separated.
            File.WriteAllText(Path.Combine(data, "users.txt"), "author\tsecret\n");
            string url = "http://127.0.0.1:" + FreePort() + "/";
            using (BlogServer server = new BlogServer(url, data))
            {
                server.Start();
                // The options are emptied only for the body, while the server is running.
                WithBlogOptions(() => body(server, url));
            }
        }

        /// <summary>The active project's site, an enabled category and keywords (one of another project).</summary>
        private static void Site(string url, string password)
        {
            Guid project = Options.Instance.Project.ActiveProject;
            Options.Instance.Export.WordpressSites.Add(new WordPressSiteOptions(true, project, url, "author", password));
            Options.Instance.Export.WordpressCategories.Add(new WordpressDataOptions(true, project, "Gardening"));
            Options.Instance.Export.WordpressCategories.Add(new WordpressDataOptions(false, project, "Cooking"));
            Options.Instance.Export.WordpressKeywords.Add(new WordpressDataOptions(true, project, "tomatoes"));
            Options.Instance.Export.WordpressKeywords.Add(new WordpressDataOptions(true, project, "summer"));
            // The keyword of another project must never be posted.
            Options.Instance.Export.WordpressKeywords.Add(new WordpressDataOptions(true, Guid.NewGuid(), "elsewhere"));
        }

        /// <summary>Runs body with empty blog lists in the options and puts the user's lists back after.</summary>
        private static void WithBlogOptions(Action body)
        {
            ExportOptions export = Options.Instance.Export;
            WordPressSiteList sites = export.WordpressSites;
            List<WordpressDataOptions> categories = export.WordpressCategories, keywords = export.WordpressKeywords;
            // Fresh lists replace the user's lists, whose objects are kept to be put back in
            // finally.
            export.WordpressSites = new WordPressSiteList();
            export.WordpressCategories = new List<WordpressDataOptions>();
            export.WordpressKeywords = new List<WordpressDataOptions>();
            try
            {
                body();
            }
            finally
            {
                export.WordpressSites = sites;
                export.WordpressCategories = categories;
                export.WordpressKeywords = keywords;
            }
        }

        private static IEnumerable<DataGridViewRow> Rows(Form form, string grid)
        {
            // The grid's rows include its new-row placeholder, so callers filter on IsNewRow.
            return Field<DataGridViewX>(form, grid).Rows.Cast<DataGridViewRow>();
        }

        /// <summary>Runs body over a new document (from the ribbon's New command) with a licence in force.</summary>
        private static void WithDocument(string text, Action<frmDocument> body)
        {
            Licensed(() =>
            {
                frmDocument document = null;
                try
                {
                    Field<Command>(TestSupport.Main, "cmdNewDocument").Execute();
                    // Pump lets the window process the new document form before it is read as the
                    // active child, and again after the text is set.
                    TestSupport.Pump();
                    document = (frmDocument)TestSupport.Main.ActiveMdiChild;
                    document.SpinEditor.Text = text;
                    TestSupport.Pump();
                    body(document);
                }
                finally
                {
                    // The document is closed unsaved unless the body has closed it already.
                    if (document != null && !document.IsDisposed)
                        CloseUnsaved(document);
                }
            });
        }

        /// <summary>
        /// Runs body with a licence in force.
        /// </summary>
        private static void Licensed(Action body)
        {
            TestSupport.Main.ToString();
            // The licence is turned off again in finally, even when body fails.
            TestSupport.License(true);
            try
            {
                body();
            }
            finally
            {
                TestSupport.License(false);
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port; the listener is stopped at once
            // so a server can take the port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks the field up on the owner's runtime type; an unknown name makes GetValue throw
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        private static object Call(object owner, string method, params object[] args)
        {
            // Finds the method by name alone and invokes it on owner with args, so the arguments
            // must fit its parameters.
            return owner.GetType().GetMethod(method, Any).Invoke(owner, args);
        }

        #endregion
    }
}
