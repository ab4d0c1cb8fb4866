/*
 * Exercises the thesaurus from end to end. It covers lookups ranked by quality rating, per-project
 * user synonyms that survive a restart, server updates and full downloads, uploads and version
 * notices, text-file import, the document synonym check, the synonym manager, behaviour without a
 * licence, hated entries and recovery of the user's file. Each test runs its body through
 * Licensed, which grants a licence and a product key, then deletes every thesaurus file and
 * initialises again, so the next test starts from nothing. MainThesaurus writes a known main
 * thesaurus, and Restart and Start reload in the program's start order: Initialise, then the
 * licence check. Server runs an in-process HTTP server once and points the updater's private URL
 * at it by reflection, and Licensed puts the configured URL back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Thesaurus;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    /// <summary>
    /// The thesaurus (issue 7): lookups, the user's synonyms, updates from the stand-in server, import,
    /// synonym check and synonym manager, through SCThesaurus and the program's forms.
    /// </summary>
    public class ThesaurusTests
    {
        /// <summary>
        /// Matches members of every visibility, instance or static, so reflection can reach the
        /// private controls of forms and the private fields and methods of the updater.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// The encryption pair for thesaurus files: index 0 is passed as the key and index 1 as the
        /// IV, to SCThes, StoreThes and SaveFile alike. It is read from SCThesaurus on every use.
        /// </summary>
        static string[] Keys { get { return SCThesaurus.GetCryptKeyAndIV(); } }

        // Job 1
        [Fact]
        public void LooksUpSynonymsOfTheUserAndTheMainThesaurusByQualityAndProject()
        {
            Licensed(() =>
            {
                // Three main entries for "big" with falling ratings. At the minimum quality of
                // Good, "great" (Average) is filtered out until the quality is lowered.
                MainThesaurus("big", "large", QualityRating.Better, "big", "huge", QualityRating.Good, "big", "great", QualityRating.Average);
                SetQuality(QualityRating.Good);
                Assert.True(SCThesaurus.AddLocalSynonym("big", "hefty"));
                Assert.True(SCThesaurus.HasSynonym("hefty"));

                // The user's synonyms come first, then the "—" separator, then main entries in
                // rating order. The casing follows the queried word, so "Big" gives "Hefty",
                // "Large", "Huge".
                Assert.Equal(new[] { "Hefty", "—", "Large", "Huge" }, SCThesaurus.GetSynonyms("Big"));
                // Passing true leaves out the separator, and an all-caps word gives all-caps
                // synonyms.
                Assert.Equal(new[] { "HEFTY", "LARGE", "HUGE" }, SCThesaurus.GetSynonyms("BIG", true));
                // In an unknown project the user's "hefty" is absent, so only the main thesaurus
                // answers and no separator is added.
                Assert.Equal(new[] { "large", "huge" }, SCThesaurus.GetSynonyms("big", Guid.NewGuid().ToString()));
                Assert.Equal(QualityRating.Better, SCThesaurus.GetSingleSynonymDetails("big", "large"));
                Assert.True(SCThesaurus.HasSynonym("big"));
                // Lowering the minimum to Average lets the Average-rated "great" into the list.
                SetQuality(QualityRating.Average);
                Assert.Contains("great", SCThesaurus.GetSynonyms("big"));

                // A synonym of the all-projects entry, in a project that has other words and in one without any
                string project = SCThesaurus.CurrentProject, other = Guid.NewGuid().ToString();
                // A synonym stored under the all-projects GUID is visible from every project,
                // including one that has no words of its own.
                Assert.True(SCThesaurus.AddLocalSynonym("bold", "brave", LocalThes.GetAllProjectGuidAsString()));
                Assert.Equal(QualityRating.Local, SCThesaurus.GetSingleSynonymDetails("bold", "brave"));
                Assert.Equal(QualityRating.Local, SCThesaurus.GetSingleSynonymDetails("bold", "brave", other));
                // The result is captured and the project switched back before asserting, so a
                // failing assertion cannot leave the thesaurus on the other project.
                SCThesaurus.ChangeProject(other);
                bool shown = SCThesaurus.HasSynonym("bold");
                SCThesaurus.ChangeProject(project);
                Assert.True(shown);
            });
        }

        // Job 2
        [Fact]
        public void KeepsTheUsersSynonymsPerProjectAcrossARestart()
        {
            Licensed(() =>
            {
                MainThesaurus();
                // The active project is kept as a string so it can be queried by name after the
                // restart.
                string project = Options.Instance.Project.ActiveProject.ToString();
                SCThesaurus.AddLocalSynonym("quick", "speedy");
                SCThesaurus.AddLocalSynonym("quick", "hasty");
                SCThesaurus.AddLocalSynonym("quick", "rapid");
                // MarkFav adds "nimble" and "fleet" as favourites without an earlier
                // AddLocalSynonym. Rating "fleet" up puts it first in the list checked after the
                // restart.
                SCThesaurus.MarkFav("quick", "nimble");
                SCThesaurus.MarkFav("quick", "fleet");
                SCThesaurus.RateUp("quick", "fleet");
                // A hated synonym stays stored, with Hated and Local together, but it is left out
                // of GetSynonyms. A removed one is gone entirely.
                Assert.True(SCThesaurus.MarkHated("quick", "hasty"));
                Assert.True(SCThesaurus.RemoveLocalSynonym("quick", "rapid"));

                // Restart closes and reloads from disk, so the assertions below see only what was
                // saved.
                Restart();

                Assert.Equal(new[] { "fleet", "nimble", "speedy" }, SCThesaurus.GetSynonyms("quick", project, true));
                Assert.Equal(QualityRating.Hated | QualityRating.Local, SCThesaurus.GetSingleSynonymDetails("quick", "hasty"));
                // A project with no entries gives null, not an empty list.
                Assert.Null(SCThesaurus.GetSynonyms("quick", Guid.NewGuid().ToString()));
                string renamed = Guid.NewGuid().ToString();
                // Renaming moves all three remaining synonyms to the new project name.
                Assert.True(SCThesaurus.RenameProject(project, renamed));
                Assert.Equal(3, SCThesaurus.GetSynonyms("quick", renamed, true).Count);
                // The false argument clears the hated mark, which leaves the plain Local rating.
                Assert.True(SCThesaurus.MarkHated("quick", "hasty", renamed, false));
                Assert.Equal(QualityRating.Local, SCThesaurus.GetSingleSynonymDetails("quick", "hasty", renamed));
                SCThesaurus.DeleteProject(renamed);
                Assert.DoesNotContain(renamed, SCThesaurus.Projects);
            });
        }

        // Job 3: the check, the notice, and the incremental download from the main window's update
        // command, applied by the main window.
        [Fact]
        public void ChecksDownloadsAndAppliesTheServersUpdates()
        {
            Licensed(() =>
            {
                MainThesaurus("big", "large", QualityRating.Better);
                // Weighting 4 adds "enormous", and weighting 0 takes "large" down to None, as the
                // assertions after the restart show.
                File.WriteAllText(Path.Combine(Server(), "updates.xml"),
                    "<ServerUpdate><Command word=\"big\"><synonym syn=\"enormous\" weighting=\"4\"/><synonym syn=\"large\" weighting=\"0\"/></Command></ServerUpdate>");
                // Automatic updates are turned off for this check, so the download starts only
                // from the btnUpdates click. The option is restored in the finally block.
                bool autoUpdates = Options.Instance.Miscellaneous.AutoUpdates;
                Options.Instance.Miscellaneous.AutoUpdates = false;
                UpdateArgs done = null;
                // The handler keeps the event's UpdateArgs, and a non-null value marks the end of
                // the download.
                DownloadCompleteEventHandler onDone = (s, e) => done = e;
                SCThesaurus.DownloadComplete += onDone;
                try
                {
                    // CheckUpdates reports that the check started, and its answer arrives later.
                    // The wait accepts only a visible notice that is not the failure notice, which
                    // is a kind of frmUpdatesAvailable.
                    Assert.True(SCThesaurus.CheckUpdates());
                    Assert.True(WaitFor(() => Application.OpenForms.OfType<frmUpdatesAvailable>().Any(f => f.Visible && !(f is frmUpdatesFailed))));
                    Assert.True(Field<ButtonItem>(TestSupport.Main, "btnUpdates").Enabled);

                    Field<ButtonItem>(TestSupport.Main, "btnUpdates").PerformClick();
                    Assert.True(WaitFor(() => done != null));
                }
                finally
                {
                    // The handler, the option and the notices are reset even if an assertion
                    // failed, and CloseNotices turns the update buttons back on.
                    SCThesaurus.DownloadComplete -= onDone;
                    Options.Instance.Miscellaneous.AutoUpdates = autoUpdates;
                    CloseNotices();
                }
                // The update file has left the server folder once the download is done.
                Assert.False(File.Exists(Path.Combine(Server(), "updates.xml")));
                // Reloading from disk shows the update was saved and not only applied in memory.
                Restart();
                Assert.Equal(QualityRating.Better, SCThesaurus.GetSingleSynonymDetails("big", "enormous"));
                Assert.Equal(QualityRating.None, SCThesaurus.GetSingleSynonymDetails("big", "large"));
            });
        }

        // Job 3: the full download with its progress window, from the main window's update command.
        [Fact]
        public void DownloadsTheFullThesaurusWithProgress()
        {
            Licensed(() =>
            {
                // Deleting the main thesaurus and reloading gives the state of a new user, who has
                // no main thesaurus.
                File.Delete(SCThesaurus.ThesaurusPath);
                Restart();
                // The full thesaurus as text: one word per line with its synonyms. The ":8"
                // weighting on "quick" is expected to read as Better.
                File.WriteAllText(Path.Combine(Server(), "thesaurus.txt"), "fast,quick:8,rapid\nbig,large\n");
                string shown = null;
                int progress = -1;
                // A new user, with the default options and no main thesaurus, can click Get Updates.
                Assert.True(TestSupport.UpdatesAtStart && Options.Instance.Miscellaneous.AutoUpdates);
                // WhileOpen runs the command, then the callback with the open download form. The
                // callback waits until Cancel turns into Close and reads the label and progress
                // bar before the form closes.
                WhileOpen<frmDownloadThes>(() => Field<Command>(TestSupport.Main, "appCommandApplyUpdates").Execute(), form =>
                {
                    WaitFor(() => Field<Control>(form, "btnCancel").Text == "Close");
                    shown = Field<Control>(form, "detailsLabel").Text;
                    progress = Field<ProgressBar>(form, "downloadProgressBar").Value;
                });
                Assert.Equal("Download complete", shown);
                Assert.Equal(100, progress);
                Assert.Equal(QualityRating.Better, SCThesaurus.GetSingleSynonymDetails("fast", "quick"));
                // A restart shows the downloaded thesaurus was stored on disk.
                Restart();
                Assert.Equal(QualityRating.Better, SCThesaurus.GetSingleSynonymDetails("fast", "quick"));
            });
        }

        // Job 3: the upload of the user's choices, and the new-version notice of the update check.
        [Fact]
        public void UploadsTheUsersChoicesAndShowsANewVersion()
        {
            Licensed(() =>
            {
                MainThesaurus();
                string uploads = Path.Combine(Server(), "uploads");
                SCThesaurus.MarkFav("calm", "serene");
                // RateUp with a list raises each synonym in turn. The upload reports "soft" with
                // uses="3".
                SCThesaurus.RateUp("gentle", new List<string> { "mild", "soft" });
                // The sync writes the user's choices as files into the server's uploads folder,
                // and each file is searched for the expected text.
                SCThesaurus.SyncLocalToServer();
                Assert.Contains(Directory.GetFiles(uploads), f => File.ReadAllText(f).Contains("serene"));
                Assert.Contains(Directory.GetFiles(uploads), f => File.ReadAllText(f).Contains("word=\"gentle\" synonym=\"soft\" uses=\"3\""));
            });
            // A version file with fields split by "|". It is written after the licensed body, so
            // the version check runs with the licence state already restored.
            File.WriteAllText(Path.Combine(Server(), "version.txt"), "9.9.9.9|http://127.0.0.1/get|false");
            try
            {
                // An empty IgnoreVersion means no version is suppressed, so the first check must
                // show the notice.
                Options.Instance.Miscellaneous.IgnoreVersion = "";
                CheckVersion();
                // Single fails if no notice is open or more than one is.
                frmVersionAvailable notice = Application.OpenForms.OfType<frmVersionAvailable>().Single();
                Assert.EndsWith("9.9.9.9", Field<Control>(notice, "lblVersion").Text);
                Field<Button>(notice, "btnIgnore").PerformClick();
                CheckVersion();
                Assert.Empty(Application.OpenForms.OfType<frmVersionAvailable>());
            }
            finally
            {
                // The version file, the ignored version and any notice left open are cleared so
                // later tests see no new version.
                File.Delete(Path.Combine(Server(), "version.txt"));
                Options.Instance.Miscellaneous.IgnoreVersion = "";
                foreach (Form form in Application.OpenForms.OfType<frmVersionAvailable>().ToList())
                    form.Close();
            }
        }

        // Job 4, opened from the synonym manager
        [Fact]
        public void ImportsSynonymsFromATextFileInItsFourModes()
        {
            Licensed(() =>
            {
                MainThesaurus();
                string file = Path.Combine(TestSupport.ConfigFolder, "synonyms.txt");
                // Only the "bright" line gives synonyms: the blank line and the one-word "badline"
                // add nothing.
                File.WriteAllText(file, "bright,vivid,lively\n\nbadline\n");
                // The project's keywords are saved, because the overwrite mode changes them; they
                // are restored in the finally block.
                ProjectDataOptions project = Options.Instance.Project.GetProjectData(Options.Instance.Project.ActiveProject);
                string keywords = project.Keywords;
                try
                {
                    // Skip-if-exists on a thesaurus with no user synonyms adds both.
                    Import(file, "rdo_skipifexists");
                    Assert.Equal(new[] { "vivid", "lively" }, SCThesaurus.GetSynonyms("bright", true));
                    SCThesaurus.MarkFav("bright", "vivid");
                    // Replace rewrites the entry, so the favourite mark on "vivid" falls back to
                    // plain Local.
                    Import(file, "rdo_replacevalues");
                    Assert.Equal(QualityRating.Local, SCThesaurus.GetSingleSynonymDetails("bright", "vivid"));
                    SCThesaurus.MarkFav("bright", "vivid");
                    SCThesaurus.MarkFav("bright", "lively");
                    File.WriteAllText(file, "bright,lively\n");
                    // Combine keeps "vivid", which the file no longer lists, and adds the file's
                    // "lively" to it.
                    Import(file, "rdo_combinevalues");
                    Assert.Equal(new[] { "lively", "vivid" }, SCThesaurus.GetSynonyms("bright", true));
                    // The overwrite-setting mode also puts the imported word into the project's
                    // keywords.
                    Import(file, "rdo_overwritesetting");
                    Assert.Contains("lively", project.Keywords.Split(','));
                }
                finally
                {
                    project.Keywords = keywords;
                }
            });
        }

        // Job 5
        [Fact]
        public void ChecksTheSynonymsOfADocument()
        {
            Licensed(() =>
            {
                MainThesaurus("dog", "hound", QualityRating.Good);
                // The minimum is set to All so the Good-rated "hound" is offered.
                SetQuality(QualityRating.All);
                frmMain main = TestSupport.Main;
                Field<ButtonItem>(main, "btnMenuNew").PerformClick();
                // Pump lets the new MDI child be created before ActiveMdiChild is read.
                TestSupport.Pump();
                frmDocument doc = (frmDocument)main.ActiveMdiChild;
                try
                {
                    // "dog" appears at offsets 4 and 17, where the check stops.
                    doc.SpinEditor.Text = "The dog ran to a dog and a cat.";
                    List<string> seen = new List<string>();
                    WhileOpen<frmSynCheck>(() => doc.docCommandSynonyms.Execute(), form =>
                    {
                        ListBox list = Field<ListBox>(form, "list_synonyms");
                        // Each click selects "hound" when it is listed, presses the button, then
                        // records the caret offset and the listed items as "offset:items".
                        Action<string> click = button =>
                        {
                            if (list.Items.Contains("hound"))
                                list.SetSelected(list.Items.IndexOf("hound"), true);
                            Field<Button>(form, button).PerformClick();
                            seen.Add(doc.SpinEditor.SelectionStart + ":" + string.Join(",", list.Items.Cast<object>()));
                        };
                        // The first record is the state as the form opens, on the first "dog".
                        seen.Add(doc.SpinEditor.SelectionStart + ":" + string.Join(",", list.Items.Cast<object>()));
                        // Ignore skips the first "dog" and moves to the second at offset 17, where
                        // Replace then puts in "hound".
                        click("btn_ignore");
                        click("btn_Replace");
                        Assert.Equal("The dog ran to a hound and a cat.", doc.SpinEditor.Text.TrimEnd());
                        // Undo inside the check restores the replaced word.
                        click("btn_Undo");
                        Assert.Equal("The dog ran to a dog and a cat.", doc.SpinEditor.Text.TrimEnd());
                        // Add wraps the word in spin syntax, as the StartsWith assertion below
                        // shows.
                        click("btn_add");
                    });
                    // Only the first four records are compared.
                    Assert.Equal(new[] { "4:hound", "17:hound", "22:70049", "4:hound" }, seen.Take(4));
                    Assert.StartsWith("The {dog|hound} ran", doc.SpinEditor.Text);
                    // The editor's own Undo takes back the spin syntax that Add wrote.
                    doc.SpinEditor.Undo();
                    Assert.Equal("The dog ran to a dog and a cat.", doc.SpinEditor.Text.TrimEnd());
                }
                finally
                {
                    // The document is closed without saving, whatever the outcome.
                    CloseUnsaved(doc);
                }
            });
        }

        // Job 6
        [Fact]
        public void ManagesTheUsersSynonyms()
        {
            Licensed(() =>
            {
                MainThesaurus();
                List<string> rows = null, again = null;
                WhileOpen<frmSynManage>(() => Field<ButtonItem>(TestSupport.Main, "btnSynonymManager").PerformClick(), form =>
                {
                    ListView list = Field<ListView>(form, "lvSynonyms");
                    // The selection is cleared first so the button acts on one row only: the one
                    // whose word and synonym, joined by ">", match.
                    Action<string, string> click = (row, button) =>
                    {
                        list.SelectedItems.Clear();
                        list.Items.Cast<ListViewItem>().First(i => i.Text + ">" + i.SubItems[1].Text == row).Selected = true;
                        Field<Button>(form, button).PerformClick();
                    };
                    foreach (string synonym in new[] { "tranquil", "serene", "still" })
                    {
                        Field<TextBox>(form, "tbWord").Text = "calm";
                        Field<TextBox>(form, "tbSynonym").Text = synonym;
                        Field<Button>(form, "btnAdd").PerformClick();
                    }
                    click("calm>tranquil", "btnFavourite");
                    click("calm>serene", "btnHate");
                    click("calm>still", "btnRemove");
                    // Column 1 holds the synonym and column 3 the ratings as text. "still" was
                    // removed, so two rows remain.
                    rows = list.Items.Cast<ListViewItem>().Where(i => i.Text == "calm").Select(i => i.SubItems[1].Text + ":" + i.SubItems[3].Text).ToList();
                    // Pressing Favourite and Hate again takes the marks off, leaving both rows
                    // plain Local.
                    click("calm>tranquil", "btnFavourite");
                    click("calm>serene", "btnHate");
                    again = list.Items.Cast<ListViewItem>().Where(i => i.Text == "calm").Select(i => i.SubItems[1].Text + ":" + i.SubItems[3].Text).ToList();
                });
                Assert.Equal(new[] { "tranquil:Local, Favorite", "serene:Hated, Local" }, rows);
                Assert.Equal(new[] { "tranquil:Local", "serene:Local" }, again);
            });
        }

        [Fact]
        public void WithoutALicenceThereAreNoSynonymsAndNoUpdates()
        {
            // Reading Main creates the main window. No licence is granted, so every call below
            // must give null or false.
            TestSupport.Main.ToString();
            Assert.Null(SCThesaurus.GetSynonyms("big"));
            Assert.False(SCThesaurus.AddLocalSynonym("big", "hefty"));
            Assert.False(SCThesaurus.CheckUpdates());
            Assert.False(SCThesaurus.GetUpdates());
            Assert.False(SCThesaurus.GetFullThesaurus());
        }

        [Fact]
        public void AHatedSynonymHidesTheMainThesaurussOne()
        {
            Licensed(() =>
            {
                MainThesaurus("big", "large", QualityRating.Better, "big", "huge", QualityRating.Good, "fast", "quick", QualityRating.Good);
                SetQuality(QualityRating.All);
                // Hating "large" leaves only "huge". Hating that too leaves nothing: GetSynonyms
                // gives null and HasSynonym is false.
                SCThesaurus.MarkHated("big", "large");
                Assert.Equal(new[] { "huge" }, SCThesaurus.GetSynonyms("big", true));
                SCThesaurus.MarkHated("big", "huge");
                Assert.Null(SCThesaurus.GetSynonyms("big"));
                Assert.False(SCThesaurus.HasSynonym("big"));

                // Hated after a local synonym in the all-projects entry, and that one hated in the project
                string all = LocalThes.GetAllProjectGuidAsString();
                // "speedy" is added and "quick" hated in the all-projects entry, then "speedy" is
                // hated in the current project.
                SCThesaurus.AddLocalSynonym("fast", "speedy", all);
                SCThesaurus.MarkHated("fast", "quick", all);
                SCThesaurus.MarkHated("fast", "speedy");
                // Changing to the current project reloads its view of the synonyms, which must
                // hide both "fast" synonyms.
                SCThesaurus.ChangeProject(SCThesaurus.CurrentProject);
                Assert.Null(SCThesaurus.GetSynonyms("fast"));
                Assert.False(SCThesaurus.HasSynonym("fast"));
            });
        }

        [Fact]
        public void TheUsersFileNeedsTheUsersKeyAndFallsBackOnItsCopy()
        {
            Licensed(() =>
            {
                MainThesaurus();
                SCThesaurus.AddLocalSynonym("warm", "balmy");
                Restart();
                // Closing first keeps the close from writing over the damaged contents.
                SCThesaurus.Close();
                File.WriteAllText(SCThesaurus.LocalThesaurusPath, "damaged");
                Start();
                // The damaged user file is read from its copy, so "balmy" survives.
                Assert.Equal(new[] { "balmy" }, SCThesaurus.GetSynonyms("warm", true));

                // Unreadable with no copy yet: the file is kept
                SCThesaurus.Close();
                File.WriteAllText(SCThesaurus.LocalThesaurusPath, "damaged");
                // Deleting the path with the suffix removes the copy, so there is nothing to fall
                // back on.
                File.Delete(SCThesaurus.LocalThesaurusPath + "96299");
                Start();
                // The unreadable file is kept as it was and is not replaced with an empty one.
                Assert.Equal("damaged", File.ReadAllText(SCThesaurus.LocalThesaurusPath));

                // A main thesaurus in the older single-byte form (length, word, 2-byte count, then per synonym
                // length, text, rating, owner flag); the rating 0 of the removed "wee" lets its line read in the
                // two-byte form too. Read, it is stored again in the two-byte form.
                Func<IEnumerable<byte[]>> lines = () => new[] { "\u0006little\0\u0003\u0003wee\0\u0001\u0005small\u0004\u0001\u0004tiny\u0004\u0001",
                    "\u0003big\0\u0001\u0005large\u0004\u0001" }.Select(text => System.Text.Encoding.ASCII.GetBytes(text));
                string old = Path.Combine(TestSupport.ConfigFolder, "single-byte");
                // StreamCallbacks is not public, so SaveFile is found by name. A LineProducer
                // delegate is built from the lambda's target and method to supply the encoded
                // lines.
                Type callbacks = typeof(SCThes).Assembly.GetType("TalvoDex.Support.StreamCallbacks");
                Type producer = callbacks.GetNestedType("LineProducer", Any);
                callbacks.GetMethod("SaveFile", new[] { typeof(string), typeof(string), typeof(string), producer })
                    .Invoke(null, new object[] { old, Keys[0], Keys[1], Delegate.CreateDelegate(producer, lines.Target, lines.Method) });
                // Both loads count 4 synonyms. The first load stores the file again in the
                // two-byte form, and the second reads that form.
                Assert.Equal(4, new SCThes(old, Keys[0], Keys[1]).NumSyns);
                Assert.Equal(4, new SCThes(old, Keys[0], Keys[1]).NumSyns);
                File.Delete(old);

                string key = UserInfo.Instance.LicenseKey;
                // With the product key cleared, closing writes no user file: the file deleted just
                // before stays absent. The key is restored first.
                UserInfo.Instance.LicenseKey = null;
                File.Delete(SCThesaurus.LocalThesaurusPath);
                SCThesaurus.Close();
                UserInfo.Instance.LicenseKey = key;
                Assert.False(File.Exists(SCThesaurus.LocalThesaurusPath));
            });
        }

        [Fact]
        public void AFailedDownloadIsNoticedAndCanBeTriedAgain()
        {
            Licensed(() =>
            {
                MainThesaurus("big", "large", QualityRating.Better);
                string updates = Path.Combine(Server(), "updates.xml");
                // With no update file on the server, the download fails and the failure notice
                // opens.
                File.Delete(updates);
                UpdateArgs done = null;
                DownloadCompleteEventHandler onDone = (s, e) => done = e;
                SCThesaurus.DownloadComplete += onDone;
                try
                {
                    Assert.True(SCThesaurus.GetUpdates());
                    Assert.True(WaitFor(() => Application.OpenForms.OfType<frmUpdatesFailed>().Any(f => f.Visible)));
                    File.WriteAllText(updates, "<ServerUpdate><Command word=\"big\"><synonym syn=\"vast\" weighting=\"2\"/></Command></ServerUpdate>");
                    // Retry downloads again once the file exists. The weighting 2 of "vast" then
                    // reads as Average.
                    Application.OpenForms.OfType<frmUpdatesFailed>().First().Controls.OfType<Button>().First(button => button.Text == "Retry").PerformClick();
                    Assert.True(WaitFor(() => done != null));
                }
                finally
                {
                    SCThesaurus.DownloadComplete -= onDone;
                    CloseNotices();
                }
                Assert.Equal(QualityRating.Average, SCThesaurus.GetSingleSynonymDetails("big", "vast"));
            });
        }

        #region helpers

        /// <summary>
        /// Runs body with a licence in force and the product key a registration leaves in the user
        /// file (LicenseManager.FetchLicense); the user's thesaurus file is keyed by it.
        /// </summary>
        private static void Licensed(Action body)
        {
            // Reading Main creates the main window before any setting is saved or changed.
            TestSupport.Main.ToString();
            string key = UserInfo.Instance.LicenseKey;
            int quality = Options.Instance.Miscellaneous.MinSpinQuality;
            TestSupport.License(true);
            // A product key is set only when none exists, and the one found is always put back.
            if (String.IsNullOrEmpty(key))
                UserInfo.Instance.LicenseKey = "TDX-TEST-0000-0001";
            try
            {
                body();
            }
            finally
            {
                UserInfo.Instance.LicenseKey = key;
                // Cleanup runs even when the body fails, so no licence, file or loaded thesaurus
                // carries over to another test.
                TestSupport.License(false);
                // The thesaurus is left as a new settings folder has it: no files, nothing loaded.
                SCThesaurus.Close();
                string folder = Path.GetDirectoryName(SCThesaurus.ThesaurusPath);
                // File.Delete does nothing for a missing file, so the list may name files this
                // test never wrote.
                foreach (string file in new[] { SCThesaurus.ThesaurusPath, SCThesaurus.LocalThesaurusPath, SCThesaurus.LocalThesaurusPath + "96299",
                    SCUpdater.UpdateFile, Path.Combine(folder, "updateData.xml"), Path.Combine(folder, "user.xml") })
                    File.Delete(file);
                // Initialising with no files left loads the empty state of a new settings folder.
                SCThesaurus.Initialise(TestSupport.Main);
                SetQuality((QualityRating)quality);
                // The URL is restored only after Server has recorded it. Server applies its own
                // URL again each time it is called.
                if (configuredUrl != null)
                    Updater().GetType().GetField("_serviceURL", Any).SetValue(Updater(), configuredUrl);
            }
        }

        /// <summary>
        /// Writes the main thesaurus (word, synonym, rating triples), clears the user's synonyms and
        /// starts the thesaurus again, as the program does at start.
        /// </summary>
        private static void MainThesaurus(params object[] entries)
        {
            // Loading from a path with no file gives an empty thesaurus to fill.
            SCThes thesaurus = new SCThes(Path.Combine(TestSupport.ConfigFolder, "missing"), Keys[0], Keys[1]);
            // Entries are read as triples, and an incomplete triple at the end is ignored, so no
            // arguments means an empty main thesaurus.
            for (int i = 0; i + 2 < entries.Length; i += 3)
                thesaurus.UpdateWeighting((string)entries[i], (string)entries[i + 1], (QualityRating)entries[i + 2]);
            thesaurus.StoreThes(SCThesaurus.ThesaurusPath, Keys[0], Keys[1]);
            SCThesaurus.Close();
            // The user file and its copy are deleted so the test begins with no user synonyms.
            File.Delete(SCThesaurus.LocalThesaurusPath);
            File.Delete(SCThesaurus.LocalThesaurusPath + "96299");
            Start();
        }

        /// <summary>The thesaurus closed and loaded again.</summary>
        private static void Restart()
        {
            SCThesaurus.Close();
            Start();
        }

        /// <summary>The thesaurus loaded as at the program's start: frmMain's constructor, then the licence check.</summary>
        private static void Start()
        {
            SCThesaurus.Initialise(TestSupport.Main);
            TestSupport.License(true);
            // Pump processes pending window messages so any work queued at start is done before
            // the test goes on.
            TestSupport.Pump();
        }

        private static void SetQuality(QualityRating quality)
        {
            Options.Instance.Miscellaneous.MinSpinQuality = (int)quality;
            // The main window re-reads the project and minimum rating, which lookups then filter
            // by.
            TestSupport.Main.UpdateProjectAndQualityRating();
        }

        /// <summary>
        /// Opens the import from the synonym manager, picks the mode and imports the file, as the
        /// import button does with the file chosen in its open-file dialog.
        /// </summary>
        private static void Import(string file, string mode)
        {
            WhileOpen<frmSynManage>(() => Field<ButtonItem>(TestSupport.Main, "btnSynonymManager").PerformClick(), manager =>
                WhileOpen<frmSynImport>(() => Field<Button>(manager, "btnImport").PerformClick(), form =>
                {
                    Field<RadioButton>(form, mode).Checked = true;
                    // The form's private Import is called directly with the path, where the button
                    // would first ask for it in an open-file dialog. The inner WhileOpen closes
                    // before the outer, so the import form shuts before the manager.
                    form.GetType().GetMethod("Import", Any).Invoke(form, new object[] { file });
                }));
        }

        /// <summary>
        /// The server's data folder. It is set once per process, and its being non-null means the
        /// server is running.
        /// </summary>
        private static string serverData;
        private static int serverPort;
        /// <summary>
        /// The updater's URL as configured, kept so Licensed can put it back.
        /// </summary>
        private static object configuredUrl;

        /// <summary>
        /// The stand-in server, started once in this process on a free port; the updater (whose
        /// config names port 8723) is pointed at it. Returns its data folder.
        /// </summary>
        private static string Server()
        {
            if (serverData == null)
            {
                serverData = Path.Combine(Path.GetTempPath(), "tdx-thesaurus-server-" + Guid.NewGuid().ToString("N"));
                // Port 0 lets the system choose a free loopback port, and the probe is stopped so
                // the server can bind that port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                serverPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // A background thread does not keep the test process alive once the tests end.
                Thread thread = new Thread(() => ThesaurusServerStandIn.ThesaurusServer.Main(new[] { "--port", serverPort.ToString(), "--data", serverData }));
                thread.IsBackground = true;
                thread.Start();
                // The wait ends once the server has made its data folder, and a short pause
                // follows before the first request.
                WaitFor(() => Directory.Exists(serverData));
                Thread.Sleep(300);
                // The configured URL is read only on the first call, before anything replaces it.
                configuredUrl = Updater().GetType().GetField("_serviceURL", Any).GetValue(Updater());
            }
            // The URL is set on every call, because Licensed puts the configured one back after
            // each test.
            Updater().GetType().GetField("_serviceURL", Any).SetValue(Updater(), "http://127.0.0.1:" + serverPort + "/");
            return serverData;
        }

        /// <summary>The new-version part of the updater's first timed check.</summary>
        private static void CheckVersion()
        {
            // The private GetNewVersionInfo runs on the test thread, and Pump then lets any notice
            // it opens appear.
            Updater().GetType().GetMethod("GetNewVersionInfo", Any).Invoke(Updater(), null);
            TestSupport.Pump();
        }

        private static SCUpdater Updater()
        {
            // The updater is held in a static private field of SCThesaurus.
            return (SCUpdater)typeof(SCThesaurus).GetField("updater", Any).GetValue(null);
        }

        /// <summary>The update notices closed and the update commands on, as the main window starts;
        /// a main thesaurus, once loaded, turns them off.</summary>
        private static void CloseNotices()
        {
            // The notices are copied into a list first, because closing a form changes OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f is frmUpdatesAvailable || f is frmUpdatesFailed).ToList())
                form.Close();
            Field<ButtonItem>(TestSupport.Main, "btnGetUpdates").Enabled = true;
            Field<ButtonItem>(TestSupport.Main, "btnUpdates").Enabled = true;
        }

        private static T Field<T>(object owner, string name)
        {
            // An unknown name makes GetField return null, which fails on GetValue. A field of
            // another type fails the cast.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        #endregion
    }
}
