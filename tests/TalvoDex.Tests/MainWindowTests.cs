/*
 * Drives the one shared main window, TestSupport.Main, mostly through reflection. Field reads
 * private fields by name and Call runs private frmMain methods. Pick, Raise and Click reach
 * DotNetBar handlers that have no public trigger. The window and Options.Instance are shared, so
 * each test puts back in a finally block what it altered: the licence, options, tint, selected
 * tab, recent list and update buttons. The settings round trip instead runs the program in
 * separate mono processes, each with its own home and pipe folders, and closes them over the named
 * pipe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.Editors;
using TalvoDex.InterProc.NamedPipes;
using TalvoDex.Logging;
using TalvoDex.Thesaurus;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Instance and static, public and non-public together, so one lookup finds private fields,
        /// static fields and protected methods such as OnClick.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        // Job 1: the splash has closed, and the main window shows its ribbon tabs with their bars, the
        // docked panels and the built-in projects.
        [Fact]
        public void StartsWithItsRibbonPanelsAndTheBuiltInProjects()
        {
            frmMain main = TestSupport.Main;
            Assert.True(main.Visible);
            // The static splash field is read with a null owner, and null there is taken as the
            // splash having closed.
            Assert.Null(typeof(SplashScreen).GetField("splash", Any).GetValue(null));

            RibbonControl ribbon = Field<RibbonControl>("RibbonControl");
            // Only visible tabs count, in the ribbon's own order.
            List<RibbonTabItem> tabs = ribbon.Items.OfType<RibbonTabItem>().Where(t => t.Visible).ToList();
            Assert.Equal(new[] { "Home", "View", "Tools", "Options" }, tabs.Select(t => t.Text));
            Assert.All(tabs, t => Assert.NotEmpty(t.Panel.Controls.OfType<RibbonBar>()));
            Assert.True(Field<Bar>("barSpinPanels").Visible);
            Assert.Same(Field<Control>("panelLog"), Field<DockContainerItem>("dockLog").Control);

            // The project names come from the options the window loaded at start; the two expected
            // names are taken from Hidden and compared as they are.
            IEnumerable<string> projects = Options.Instance.Project.Projects.Select(p => p.Name);
            Assert.Contains(Hidden(1263), projects);
            Assert.Contains(Hidden(1274), projects);
        }

        // Job 2: closing stores the options, the QAT and bar layouts, the style and the window, and the
        // next start puts them back (they are read into the window and stored again from it at its close).
        [Fact]
        public void ClosingStoresTheOptionsAndLayoutsAndTheNextStartPutsThemBack()
        {
            // Fresh folders per test: home receives the settings file, and pipes receives the pipe
            // the program listens on.
            string home = NewFolder(), pipes = NewFolder();
            // StartAndClose points the program's HOME and XDG_CONFIG_HOME at home, so this is
            // where the settings are written.
            string file = Path.Combine(home, "TalvoDex") + Hidden(52825);
            StartAndClose(home, pipes);
            string saved = File.ReadAllText(file);
            Assert.Contains("<QATLayout>qat:ButtonItem01,ButtonItem48,ButtonItem02,ButtonItem15</QATLayout>", saved);

            // Each Replace moves one stored value off its default. ButtonItem02 leaves the QAT,
            // Bar04's middle figure becomes 1, the tint is switched on with a colour, and the
            // style, width and AutoLearn change. The second run can only write these back if it
            // read them in.
            saved = saved.Replace("ButtonItem02,", "").Replace("Bar04=1,0,0", "Bar04=1,1,0").Replace("<HasTint>false", "<HasTint>true")
                .Replace("<ColorTint>0<", "<ColorTint>-65536<").Replace("<Style>Office2010Blue", "<Style>Office2010Black")
                .Replace("<Width>950<", "<Width>900<").Replace("<AutoLearn>false", "<AutoLearn>true");
            // Any stored X and Y, negative ones included, become 60 and 40, a position the window
            // is expected to restore.
            saved = Regex.Replace(Regex.Replace(saved, "<X>-?[0-9]+<", "<X>60<"), "<Y>-?[0-9]+<", "<Y>40<");
            File.WriteAllText(file, saved);
            // The file is rewritten at this close, so finding each value below shows it went into
            // the window and back out; ButtonItem02 stays out of the QAT.
            StartAndClose(home, pipes);
            string again = File.ReadAllText(file);
            foreach (string value in new[] { "<QATLayout>qat:ButtonItem01,ButtonItem48,ButtonItem15<", "Bar04=1,1,0", "<HasTint>true<",
                "<ColorTint>-65536<", "<Style>Office2010Black<", "<Width>900<", "<X>60<", "<Y>40<", "<AutoLearn>true<" })
                Assert.Contains(value, again);

            // A position on no connected screen is not restored: the window keeps its own placement.
            File.WriteAllText(file, again.Replace("<X>60<", "<X>5000<").Replace("<Y>40<", "<Y>4000<"));
            StartAndClose(home, pipes);
            Assert.DoesNotContain("<X>5000<", File.ReadAllText(file));
        }

        // Job 3: the ribbon's toggles, colours, editor font, minimum quality and workspace reset change
        // their settings and what the settings govern (the open document's font, the quality in use).
        [Fact]
        public void RibbonOptionsChangeTheirSettingsAndTheOpenDocument()
        {
            frmMain main = TestSupport.Main;
            // A licence is in force so New opens a document; it is turned off again in finally.
            TestSupport.License(true);
            frmDocument document = null;
            try
            {
                Field<ButtonItem>("btnMenuNew").PerformClick();
                document = (frmDocument)main.ActiveMdiChild;

                ButtonItem autoLearn = Field<ButtonItem>("btnAutoLearn");
                // Each toggle is checked against the value read just before, so the test holds
                // whatever state earlier tests left.
                bool learn = Options.Instance.Miscellaneous.AutoLearn;
                autoLearn.PerformClick();
                Assert.Equal(!learn, Options.Instance.Miscellaneous.AutoLearn);
                bool spell = Options.Instance.Miscellaneous.AutoSpell;
                Field<ButtonItem>("btnAutoSpelling").PerformClick();
                Assert.Equal(!spell, Options.Instance.Miscellaneous.AutoSpell);

                // Pick goes through the picker's private Pick, as a palette click does, and the
                // option follows.
                Pick(Field<ColorPickerDropDown>("colorNormalText"), Color.Purple);
                Assert.Equal(Color.Purple, Options.Instance.Colors.NormalText);

                ComboBoxItem size = Field<ComboBoxItem>("cboEditorFontSize");
                // The item is found by its text. The option's font and the open document's editor
                // font both take size 18.
                size.SelectedItem = size.Items.Cast<ComboItem>().First(i => i.Text == "18");
                Assert.Equal(18f, Options.Instance.Fonts.EditorFont.Size);
                Assert.Equal(18f, document.SpinEditor.Font.Size);

                ComboBoxItem quality = Field<ComboBoxItem>("cboMinSpinQuality");
                // The last item is chosen. Its text names a QualityRating member; the option keeps
                // that member's int, while SCThesaurus holds the enum itself.
                quality.SelectedIndex = quality.Items.Count - 1;
                QualityRating rating = (QualityRating)Enum.Parse(typeof(QualityRating), quality.SelectedItem.Text);
                Assert.Equal((int)rating, Options.Instance.Miscellaneous.MinSpinQuality);
                Assert.Equal(rating, SCThesaurus.CurrentQuality);

                // With warnings off, the reset runs at once with no frmWarning to answer; the
                // reset itself turns ShowWarnings back on, as the last assertion shows.
                Options.Instance.Miscellaneous.ShowWarnings = false;
                Field<ButtonItem>("btnResetWorkspace").PerformClick();
                // After the reset, AutoLearn is back to the value read before the toggle, and the
                // button's check mark agrees. The size combo and the document font match the
                // option's font size again.
                Assert.Equal(learn, Options.Instance.Miscellaneous.AutoLearn);
                Assert.Equal(learn, autoLearn.Checked);
                Assert.NotEqual(Color.Purple, Options.Instance.Colors.NormalText);
                Assert.Equal(Options.Instance.Fonts.EditorFont.Size.ToString(), size.SelectedItem.Text);
                Assert.Equal(Options.Instance.Fonts.EditorFont.Size, document.SpinEditor.Font.Size);
                Assert.True(Options.Instance.Miscellaneous.ShowWarnings);
            }
            finally
            {
                // The test document is closed without saving before the licence is taken away.
                CloseUnsaved(document);
                TestSupport.License(false);
            }
        }

        // The theme tint follows the palette while it is open, and stays only when a colour is picked.
        [Fact]
        public void TintPreviewStaysOnlyWhenAColourIsPicked()
        {
            ColorPickerDropDown tint = Field<ColorPickerDropDown>("colorTint");
            // The View tab is selected while the tint picker is used, and Home is selected again
            // in finally.
            Field<RibbonTabItem>("RibbonTabView").Select();
            try
            {
                tint.Expanded = true;
                // Raise invokes the ColorPreview handlers directly, as hovering a palette colour
                // would, and the tint follows at once.
                Raise(tint, "ColorPreview", new ColorPreviewEventArgs(Color.Red));
                Assert.Equal(Color.Red, StyleManager.ColorTint);
                // Closing the palette with no pick drops the preview and leaves an empty tint.
                tint.Expanded = false;
                Assert.True(StyleManager.ColorTint.IsEmpty);

                tint.Expanded = true;
                Raise(tint, "ColorPreview", new ColorPreviewEventArgs(Color.Green));
                Pick(tint, Color.Green);
                tint.Expanded = false;
                Assert.Equal(Color.Green, StyleManager.ColorTint);
            }
            finally
            {
                // The tint is a static StyleManager setting, so it is emptied for the tests that
                // follow.
                StyleManager.ColorTint = Color.Empty;
                Field<RibbonTabItem>("RibbonTabHome").Select();
            }
        }

        // Job 4: entries show in the log panel's grid as the type toggles allow, Clear empties it, and
        // entries of a named log go to its file under the app data folder.
        [Fact]
        public void LogEntriesShowByTypeAndGoToTheirLogFile()
        {
            frmMain main = TestSupport.Main;
            DataGridView grid = Field<DataGridView>("gridLog");
            ButtonX warnings = Field<ButtonX>("btnLogWarnings");
            Click(Field<ButtonX>("btnClearLog"));
            // This overload names a log, MainWindowTests, so the entry also goes to that log's
            // file, which is checked at the end.
            main.AddLogEntry("MainWindowTests", LogMessageTypes.Error, "disk full");
            main.AddLogEntry(LogMessageTypes.Warning, "slow");
            main.AddLogEntry(LogMessageTypes.Information, "started");
            // Newest first: the entries were added as Error, Warning, Information and are shown as
            // started, slow, disk full. Messages reads the message column, index 3.
            Assert.Equal(new[] { "started", "slow", "disk full" }, Messages(grid));

            // One click hides warnings; the second click in finally shows them again, so later
            // tests see every type.
            Click(warnings);
            try
            {
                Assert.Equal(new[] { "started", "disk full" }, Messages(grid));
            }
            finally
            {
                Click(warnings);
            }
            Click(Field<ButtonX>("btnClearLog"));
            // Clear empties both the grid and Log.MemoryEntries, but the named log file keeps its
            // entry.
            Assert.Empty(Messages(grid));
            Assert.Empty(Log.MemoryEntries);
            Assert.Contains("disk full", File.ReadAllText(Path.Combine(TestSupport.ConfigFolder, "TalvoDex", "logs", "MainWindowTests.xml")));
        }

        // Job 5: the help menu opens About, registration and the licence details; a web link with no
        // browser to open it changes nothing.
        [Fact]
        public void HelpMenuOpensAboutRegistrationAndLicenceDetails()
        {
            frmMain main = TestSupport.Main;
            Field<ButtonItem>("btnHelp").PerformClick();
            // Support opens a web link; with no browser available, the window stays as it was.
            Field<ButtonItem>("btnSupport").PerformClick();
            Assert.True(main.Visible);
            // Texts gathers the About form's text with that of every nested control, so the
            // version may sit in any label.
            WhileOpen<frmAbout>(() => Field<ButtonItem>("btnAbout").PerformClick(), about => Assert.Contains(frmMain.Version.ToString(), Texts(about)));
            WhileOpen<frmRegistration>(() => Field<ButtonItem>("btnRegister").PerformClick(), registration => { });
            // Once the registration form has closed, the window's RegistrationForm field is null
            // again.
            Assert.Null(Field<frmRegistration>("RegistrationForm"));
            WhileOpen<frmLicenseDetails>(() => Field<ButtonItem>("btnLicenseDetails").PerformClick(), details => { });
        }

        // Job 6: only OK on the warning lets the workspace reset (read as DialogResult) and the recent
        // documents list be cleared (read as Result) go ahead.
        [Fact]
        public void OnlyOkOnTheWarningLetsTheResetsGoAhead()
        {
            // Warnings are on, so both commands must ask through frmWarning. AutoLearn on and one
            // recent entry give each reset something to undo.
            Options.Instance.Miscellaneous.ShowWarnings = true;
            Options.Instance.Miscellaneous.AutoLearn = true;
            Call("UpdateRecentDocument", "notes.txt", "/tmp/notes.txt", true);

            WhileOpen<frmWarning>(() => Field<ButtonItem>("btnResetWorkspace").PerformClick(), warning => Button(warning, DialogResult.Cancel).PerformClick());
            WhileOpen<frmWarning>(() => Field<ButtonItem>("btnMenuClearRecentDocuments").PerformClick(), warning => Button(warning, DialogResult.Cancel).PerformClick());
            Assert.True(Options.Instance.Miscellaneous.AutoLearn);
            Assert.Equal("notes.txt", Options.Instance.Miscellaneous.FileList[0].Name);

            // A hidden bar shows the reset's effect: after OK, the reset makes it visible again.
            Field<Bar>("barLogPanels").Visible = false;
            WhileOpen<frmWarning>(() => Field<ButtonItem>("btnResetWorkspace").PerformClick(), warning => Button(warning, DialogResult.OK).PerformClick());
            WhileOpen<frmWarning>(() => Field<ButtonItem>("btnMenuClearRecentDocuments").PerformClick(), warning => Button(warning, DialogResult.OK).PerformClick());
            Assert.True(Field<Bar>("barLogPanels").Visible);
            Assert.False(Options.Instance.Miscellaneous.AutoLearn);
            Assert.Empty(Options.Instance.Miscellaneous.FileList);
            Assert.False(Field<ButtonItem>("btnRecentDocument1").Enabled);
        }

        // The recent documents: one entry per name whatever its case, the latest first, in the menu's
        // slots; the empty slots are disabled.
        [Fact]
        public void RecentDocumentsKeepOneEntryPerNameLatestFirst()
        {
            // The user's list is kept aside and restored in finally; the test starts from an empty
            // one.
            List<NamedTextPair> before = Options.Instance.Miscellaneous.FileList;
            Options.Instance.Miscellaneous.FileList = new List<NamedTextPair>();
            try
            {
                Call("UpdateRecentDocument", "a.txt", "/one/a.txt", true);
                Call("UpdateRecentDocument", "b.txt", "/one/b.txt", true);
                // A.TXT matches a.txt whatever the case, so it replaces that entry and goes first:
                // /two/A.TXT, then /one/b.txt.
                Call("UpdateRecentDocument", "A.TXT", "/two/A.TXT", true);
                Assert.Equal(new[] { "/two/A.TXT", "/one/b.txt" }, Options.Instance.Miscellaneous.FileList.Select(e => e.Text));
                // Slot 1 carries the full path as its CommandParameter, and slot 2's text ends
                // with the name. Slot 3 has no entry, so it is disabled.
                Assert.Equal("/two/A.TXT", Field<ButtonItem>("btnRecentDocument1").CommandParameter);
                Assert.EndsWith("b.txt", Field<ButtonItem>("btnRecentDocument2").Text);
                Assert.False(Field<ButtonItem>("btnRecentDocument3").Enabled);

                // With false, the entry named a.txt is removed (the stored A.TXT included),
                // leaving b.txt; the path can be null.
                Call("UpdateRecentDocument", "a.txt", null, false);
                Assert.Equal(new[] { "b.txt" }, Options.Instance.Miscellaneous.FileList.Select(e => e.Name));
            }
            finally
            {
                Options.Instance.Miscellaneous.FileList = before;
                Call("RebuildRecentDocumentItems");
            }
        }

        // The ribbon's project shows the project chosen in the project dialogs, with no document open.
        [Fact]
        public void ProjectChosenInTheDialogShowsOnTheRibbon()
        {
            TestSupport.License(true);
            Guid before = Options.Instance.Project.ActiveProject;
            try
            {
                // Any project other than the active one; the two built-in projects make sure there
                // is one.
                ProjectDataOptions other = Options.Instance.Project.Projects.First(p => p.ProjectGuid != before);
                WhileOpen<frmProjectSelect>(() => Field<ButtonItem>("btnSelectProject").PerformClick(), select =>
                {
                    // The dialog's combo holds project names, so the choice is made by name and
                    // confirmed with OK.
                    Field<ComboBox>(select, "cbProject").SelectedItem = other.Name;
                    Field<Button>(select, "btnOK").PerformClick();
                });
                Assert.Equal(other.ProjectGuid, Options.Instance.Project.ActiveProject);
                Assert.EndsWith(": " + other.Name, Field<LabelItem>("lblStatusProject").Text);
            }
            finally
            {
                Options.Instance.Project.ActiveProject = before;
                // The active project is put back, and the ribbon and status are refreshed from it.
                TestSupport.Main.UpdateProjectAndQualityRating();
                TestSupport.License(false);
            }
        }

        // Commands the pipe runs from code reach handlers that read their source's parameter: with no
        // document open they do nothing, and each command is logged.
        [Fact]
        public void PipeCommandsRunTheirCommandsWithNoDocument()
        {
            Click(Field<ButtonX>("btnClearLog"));
            // The command strings are read from AppConstants' static fields, not written out here.
            string[] commands = { Constant("SpinFavCommand"), Constant("SpinExportCommand") };
            foreach (string command in commands)
                Call("HandlePipeCommand", null, new PipeListener.ListenerEventArgs(command, null));
            // The log lists newest first, so the commands appear reversed; each message ends with
            // its command.
            Assert.Equal(new[] { commands[1], commands[0] }, Log.MemoryEntries.Select(e => e.Message.Split(' ').Last()));
            Click(Field<ButtonX>("btnClearLog"));
        }

        // A failed thesaurus download shows its notice and enables the update buttons to try again.
        [Fact]
        public void FailedDownloadShowsItsNoticeAndEnablesTheUpdateButtons()
        {
            ButtonItem[] buttons = { Field<ButtonItem>("btnGetUpdates"), Field<ButtonItem>("btnUpdates") };
            // The buttons' states are kept so finally can restore them, whatever the failure set.
            bool[] enabled = buttons.Select(b => b.Enabled).ToArray();
            try
            {
                // A ConnectFail response marks the download failed, which shows frmUpdatesFailed
                // and enables both buttons.
                SCThesaurus.MarkDownloadFailed(new ServerResponse(ServerResult.ConnectFail, null));
                Assert.Contains(Application.OpenForms.OfType<frmUpdatesFailed>(), f => f.Visible);
                Assert.All(buttons, b => Assert.True(b.Enabled));
            }
            finally
            {
                // ToList copies the open notices first, since closing a form changes
                // Application.OpenForms.
                foreach (Form notice in Application.OpenForms.OfType<frmUpdatesFailed>().ToList())
                    notice.Close();
                for (int i = 0; i < buttons.Length; i++)
                    buttons[i].Enabled = enabled[i];
            }
        }

        private static T Field<T>(string name)
        {
            return Field<T>(TestSupport.Main, name);
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks the field up on the owner's runtime type. An unknown name makes GetValue throw
            // NullReferenceException, and a wrong T throws InvalidCastException.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        private static object Call(string name, params object[] args)
        {
            // Finds the method by name alone, so the arguments must match its parameters in number
            // and type; an overloaded name throws AmbiguousMatchException.
            return typeof(frmMain).GetMethod(name, Any).Invoke(TestSupport.Main, args);
        }

        /// <summary>A pick in the colour picker's palette.</summary>
        private static void Pick(ColorPickerDropDown picker, Color color)
        {
            typeof(ColorPickerDropDown).GetMethod("Pick", Any).Invoke(picker, new object[] { color });
        }

        private static void Raise(object source, string name, EventArgs args)
        {
            // The event's delegate field has the event's name. DynamicInvoke calls every handler
            // with source as sender and fails when no handler is attached.
            Delegate handlers = (Delegate)source.GetType().GetField(name, Any).GetValue(source);
            handlers.DynamicInvoke(source, args);
        }

        private static string Constant(string name)
        {
            // AppConstants lives in the program's assembly, and its static field is read with a
            // null owner.
            return (string)typeof(frmMain).Assembly.GetType("TalvoDex.Support.AppConstants").GetField(name, Any).GetValue(null);
        }

        private static Button Button(Form form, DialogResult result)
        {
            return form.Controls.OfType<Button>().First(b => b.DialogResult == result);
        }

        /// <summary>A click on a panel button, shown or not.</summary>
        private static void Click(ButtonX button)
        {
            // OnClick is protected; calling it with empty arguments raises Click for the button's
            // handlers.
            typeof(ButtonX).GetMethod("OnClick", Any).Invoke(button, new object[] { EventArgs.Empty });
        }

        private static string Texts(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(Texts));
        }

        private static string[] Messages(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[3].Value).ToArray();
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "talvodex-main-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts the program in a process of its own (settings in home, its pipe in pipes), waits for its
        /// pipe, and closes it with the pipe's exit command, as another program would.
        /// </summary>
        private static void StartAndClose(string home, string pipes)
        {
            // The program's own copy (CodeBase), beside the assemblies it needs, not a shadow copy.
            string program = new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath;
            // Runs the assembly under mono, with its path quoted against spaces. Both streams are
            // redirected so their output can go into a failure message.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            // HOME and XDG_CONFIG_HOME send the settings into home; TMPDIR sends the program's
            // temp files, its pipe among them, into pipes.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            start.EnvironmentVariables["TMPDIR"] = pipes;
            string title = typeof(frmMain).Assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            StringBuilder output = new StringBuilder();
            using (Process running = Process.Start(start))
            {
                running.OutputDataReceived += (s, e) => output.AppendLine(e.Data);
                running.ErrorDataReceived += (s, e) => output.AppendLine(e.Data);
                running.BeginOutputReadLine();
                running.BeginErrorReadLine();
                try
                {
                    ClientPipeConnection pipe = new ClientPipeConnection(Path.Combine(pipes, "CoreFxPipe_" + title));
                    Stopwatch waited = Stopwatch.StartNew();
                    // Polls until the pipe accepts a connection. It fails after 60 seconds, or if
                    // the program has exited, with the program's output in the message.
                    while (!pipe.TryConnect())
                        Assert.True(waited.Elapsed.TotalSeconds < 60 && !running.HasExited, "the program's pipe did not open: " + output);
                    // The window is shown and laid out before it is closed, as a user would find it.
                    System.Threading.Thread.Sleep(2000);
                    pipe.WriteString(Constant("AppCloseCommand"));
                    pipe.Close();
                    Assert.True(running.WaitForExit(30000), "the program did not close");
                    // The call with no timeout also waits for the redirected streams to end, so
                    // output holds everything before the exit code is checked.
                    running.WaitForExit();
                    Assert.True(running.ExitCode == 0, "the program ended with " + running.ExitCode + ": " + output);
                }
                finally
                {
                    // A program still running after a failed assertion is killed, so no process
                    // outlives the test.
                    if (!running.HasExited)
                        running.Kill();
                }
            }
        }
    }
}
