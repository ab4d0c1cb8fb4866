using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvoDex.Tests
{
    /// <summary>
    /// What the tests share: a settings folder of their own, the one main window of the test run, and
    /// the licensed state, which only a test sets.
    /// </summary>
    internal static class TestSupport
    {
        private static frmMain main;

        static TestSupport()
        {
            string home = Path.Combine(Path.GetTempPath(), "talvodex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public static string ConfigFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
        }

        /// <summary>The main window, built and shown once, as Program.Main does; work started in a test reports back on its thread, as under Application.Run, not on xunit's.</summary>
        public static frmMain Main
        {
            get
            {
                if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                if (main == null)
                {
                    main = new frmMain();
                    main.Show();
                    Application.DoEvents();
                    UpdatesAtStart = new[] { "btnGetUpdates", "btnUpdates" }.All(name => ((DevComponents.DotNetBar.BaseItem)typeof(frmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main)).Enabled);
                    // The updater's timer (first tick 10 s after the start) checks the licence and asks the
                    // server in the middle of other tests: it is held; the test of that tick starts a new one.
                    object updater = typeof(TalvoDex.Thesaurus.SCThesaurus).GetField("updater", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    ((System.Threading.Timer)updater.GetType().GetField("_updateTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(updater)).Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                }
                return main;
            }
        }

        /// <summary>Whether the update commands could be clicked once the main window had started, for a
        /// new user: with the default options and no main thesaurus.</summary>
        public static bool UpdatesAtStart { get; private set; }

        /// <summary>Lets the window's queued work run.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>Closes the document unsaved (no document: nothing) and lets the window settle.</summary>
        public static void CloseUnsaved(frmDocument document)
        {
            if (document == null)
                return;
            document.UpdateDocumentChanged(false);
            document.Close();
            Pump();
        }

        /// <summary>Closes every document unsaved, so none is left from before.</summary>
        public static void CloseDocuments()
        {
            foreach (frmDocument document in Main.MdiChildren.OfType<frmDocument>())
                CloseUnsaved(document);
        }

        /// <summary>A hidden string as the program's stand-in for ResourceStrings gives it.</summary>
        public static string Hidden(int id)
        {
            Type strings = typeof(frmMain).Assembly.GetType("TalvoDex.Support.ResourceStrings");
            return (string)strings.GetMethod("GetLocalizedString", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(int) }, null).Invoke(null, new object[] { id });
        }

        /// <summary>Lets the window's work run until the condition holds, 20 seconds at most; whether it holds.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Runs open, which may show a TForm as a dialog, acts on the form once it shows, and closes it if still open.</summary>
        public static void WhileOpen<TForm>(Action open, Action<TForm> act, bool mustOpen = true) where TForm : Form
        {
            Exception error = null;
            bool seen = false;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form == null || seen)
                    return;
                seen = true;
                timer.Stop();
                try { act(form); }
                catch (Exception ex) { error = ex; }
                if (!form.IsDisposed && form.Visible)
                    form.Close();
            };
            timer.Start();
            try { open(); Pump(); }
            finally { timer.Stop(); timer.Dispose(); }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            Assert.True(seen || !mustOpen, typeof(TForm).Name + " did not open");
        }

        /// <summary>Puts a valid licence in force, or takes it away, by setting the licence manager's fields, as only a test may.</summary>
        public static void License(bool licensed)
        {
            Type manager = typeof(frmMain).Assembly.GetType("TalvoDex.Support.LicenseManager");
            Type expiring = typeof(frmMain).Assembly.GetType("TalvoDex.ExpiringLicense");
            object licence = licensed ? Activator.CreateInstance(expiring, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "1|1|0|0|2999-01-01" }, null) : null;
            manager.GetField("license", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, licence);
            manager.GetField("lastCheck", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, DateTime.MinValue);
            // The state is switched without passing through a licence that ends, so no licence event
            // (and its dialog) follows.
            manager.GetField("isEnabled", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, !licensed);
            manager.GetMethod("CheckLicense", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(null, null);
        }
    }
}
