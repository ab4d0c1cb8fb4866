using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Logging;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    /// <summary>
    /// The licence (issue 11): the check at start and on the updater's timer, the registration wizard and
    /// the licence details from the Help menu, and the licence events reaching the main window. The licence
    /// server's stand-in refuses every key, so a licence in force comes only from TestSupport.License.
    /// </summary>
    public class LicenseTests
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        internal static readonly Type Manager = typeof(frmMain).Assembly.GetType("TalvoDex.Support.LicenseManager");

        internal static T Get<T>(object owner, string name) { return (T)owner.GetType().GetField(name, Any).GetValue(owner); }
        internal static T Main<T>(string name) { return Get<T>(TestSupport.Main, name); }
        internal static bool State(string property) { return (bool)Manager.GetProperty(property, Any).GetValue(null, null); }
        /// <summary>Whether the message was logged since the log held mark entries (the newest come first).</summary>
        static bool Logged(int mark, string message) { return Log.MemoryEntries.Take(Log.MemoryEntries.Count - mark).Any(entry => entry.Message == message); }

        /// <summary>Puts a licence with these terms in the licence manager, as the server would have granted it.</summary>
        static void Hold(string terms)
        {
            object licence = Activator.CreateInstance(typeof(frmMain).Assembly.GetType("TalvoDex.ExpiringLicense"), Any, null, new object[] { terms }, null);
            Manager.GetField("license", Any).SetValue(null, licence);
        }

        internal static WizardPage Page(Wizard wizard) { return wizard.WizardPages.FirstOrDefault(page => page.Visible); }
        internal static Button WizardButton(Wizard wizard, string text) { return wizard.Controls.OfType<Button>().First(button => button.Text == text); }
        internal static void Press(Wizard wizard, string text) { WizardButton(wizard, text).PerformClick(); TestSupport.Pump(); }

        [Fact]
        public void StartsUnlicensedChecksOnTheUpdatersTimerAndNagsWithoutALicence()
        {
            frmMain main = TestSupport.Main;
            // The updater's first tick, 10 seconds after start, runs Initialize and Verify. The tests hold
            // the timer of the shared window (TestSupport): a new updater starts it again, as at the start.
            if (!(bool)Manager.GetField("isReady", Any).GetValue(null))
            {
                typeof(TalvoDex.Thesaurus.SCThesaurus).GetField("updater", Any).SetValue(null, null);
                TalvoDex.Thesaurus.SCThesaurus.Initialise(main);
            }
            WaitFor(() => (bool)Manager.GetField("isReady", Any).GetValue(null));
            Assert.True((bool)Manager.GetField("isReady", Any).GetValue(null));
            Assert.True(State("IsEnabled"));
            Assert.False(State("IsBlocked"));
            Assert.False(State("IsLicensed"));
            int documents = main.MdiChildren.Length;
            Main<ButtonItem>("btnMenuNew").PerformClick();
            TestSupport.Pump();
            Assert.Equal(documents, main.MdiChildren.Length);

            // A minute of use has passed (the trial timer has run out): the status bar shows the nag
            // while no licence is in force, and hides it under one.
            FieldInfo paused = typeof(frmMain).GetField("IsPaused", Any);
            paused.SetValue(main, true);
            LabelItem nag = Main<LabelItem>("lblStatusTrial");
            try
            {
                main.UpdateStatusBar(1, 1, 0, 0, 0, -1f);
                Assert.True(nag.Visible);
                TestSupport.License(true);
                try
                {
                    main.UpdateStatusBar(1, 1, 0, 0, 0, -1f);
                    Assert.False(nag.Visible);
                }
                finally { TestSupport.License(false); }
            }
            finally
            {
                paused.SetValue(main, false);
                main.UpdateStatusBar(1, 1, 0, 0, 0, -1f);
            }
        }

        [Fact]
        public void RegistersFromTheHelpMenuLandsOnTheKeyErrorPageAndCancelQuits()
        {
            frmMain main = TestSupport.Main;
            bool exitAsked = false;
            int mark = Log.MemoryEntries.Count;
            // Cancel ends the whole program: the main window closes once the wizard is gone, and refuses
            // here, so the test run goes on.
            FormClosingEventHandler keepOpen = (sender, e) => { exitAsked = !Application.OpenForms.OfType<frmRegistration>().Any(f => f.Visible); e.Cancel = true; };
            object loaded = typeof(frmMain).GetField("IsLoaded", Any).GetValue(main);
            CloseDocuments();
            main.FormClosing += keepOpen;
            try
            {
                WhileOpen<frmRegistration>(() => Main<ButtonItem>("btnRegister").PerformClick(), form =>
                {
                    Wizard wizard = Get<Wizard>(form, "wzradFetchLicense");
                    Assert.False(WizardButton(wizard, "Next >").Enabled);
                    Get<CheckBoxX>(form, "cbxAcceptTerms").Checked = true;
                    Press(wizard, "Next >");
                    Assert.Same(Get<WizardPage>(form, "wzradFetchLicense_Details"), Page(wizard));

                    Get<TextBoxX>(form, "tbxProductKey").Text = "ABCD-1234";
                    Get<TextBoxX>(form, "tbxEmailAddress").Text = Hidden(80328);
                    Get<TextBoxX>(form, "tbxConfirmEmailAddress").Text = Hidden(80328);
                    Assert.False(WizardButton(wizard, "Next >").Enabled);
                    // Only text matching the hidden patterns (here their ids) passes the validators.
                    Get<TextBoxX>(form, "tbxProductKey").Text = Hidden(79968);
                    Assert.True(WizardButton(wizard, "Next >").Enabled);

                    Press(wizard, "Next >");
                    WizardPage keyError = Get<WizardPage>(form, "wzradFetchLicense_ProductKeyError");
                    WaitFor(() => Page(wizard) == keyError);
                    Assert.Same(keyError, Page(wizard));
                    Assert.False(State("IsLicensed"));

                    Press(wizard, "Cancel");
                    Assert.True(Logged(mark, "Registration abandoned without completion."));
                });
                Assert.True(exitAsked);
            }
            finally
            {
                main.FormClosing -= keepOpen;
                typeof(frmMain).GetField("IsLoaded", Any).SetValue(main, loaded);
            }
            Assert.False(main.IsDisposed);
        }

        [Fact]
        public void ShowsTheLicenceDetailsFromTheHelpMenu()
        {
            frmLicenseDetails shown = null;
            WhileOpen<frmLicenseDetails>(() => Main<ButtonItem>("btnLicenseDetails").PerformClick(), form =>
            {
                shown = form;
                Assert.True(Get<CheckBoxX>(form, "chkEnabled").Checked);
                Assert.False(Get<CheckBoxX>(form, "chkLicensed").Checked);
                Assert.False(Get<CheckBoxX>(form, "chkBlocked").Checked);
                Assert.False(Get<CheckBoxX>(form, "chkEvaluating").Checked);
                Assert.Equal("", Get<LabelX>(form, "lblUser").Text);
                // No licence is loaded, so IsActivated reports true and the expiry text (now) shows.
                Assert.True(Get<CheckBoxX>(form, "chkActivated").Checked);
                Assert.StartsWith(Hidden(849), Get<LabelX>(form, "lblExpiry").Text);
                // The boxes are read-only: a click is turned back.
                Get<CheckBoxX>(form, "chkLicensed").Checked = true;
                Assert.False(Get<CheckBoxX>(form, "chkLicensed").Checked);
            });
            Assert.True(shown.IsDisposed);
        }

        [Fact]
        public void LicenceEventsShowTheirFormsStripTheDocumentCommandsAndLog()
        {
            frmMain main = TestSupport.Main;
            frmDocument document = null;
            int mark = Log.MemoryEntries.Count;
            TestSupport.License(true);
            try
            {
                Main<ButtonItem>("btnMenuNew").PerformClick();
                TestSupport.Pump();
                document = (frmDocument)main.ActiveMdiChild;
                Assert.NotNull(Main<ButtonItem>("btnCut").Command);

                // The licence fails: LicenseFailed.
                WhileOpen<frmLicenseExpired>(() => { Manager.GetField("license", Any).SetValue(null, null); State("IsEnabled"); }, form => { });
                Assert.Null(Main<ButtonItem>("btnCut").Command);
                Assert.True(Logged(mark, Hidden(53743)));

                // An evaluation licence runs out: EvaluationExpired.
                TestSupport.License(true);
                Hold("0|1|0|1|2000-01-01");
                WhileOpen<frmLicenseExpired>(() => State("IsEnabled"), form => { });
                Assert.True(Logged(mark, Hidden(53780)));

                // A subscription runs out: AuthenticationExpired shows the notice without waiting.
                TestSupport.License(true);
                Hold("1|1|1|0|2000-01-01");
                Assert.True(State("IsEnabled"));
                TestSupport.Pump();
                frmLicenseSubscription notice = Application.OpenForms.OfType<frmLicenseSubscription>().Single();
                Assert.Same(main, notice.Owner);
                notice.Close();
                Assert.True(Logged(mark, Hidden(53811)));
            }
            finally
            {
                TestSupport.License(false);
                CloseUnsaved(document);
            }
        }
    }
}
