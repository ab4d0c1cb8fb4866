/*
 * Shows a new-version notice built from a version string, a download address and a required flag,
 * and stays on top of other windows. The link opens the address with Process.Start. Ignore records
 * the version in Options.Instance.Miscellaneous.IgnoreVersion and closes. Close just closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// Notice that a new version of the program is available (SCThesaurus.NewVersionAvailableEvent,
    /// shown by frmMain.ShowNewVersion): the version, the address to get it from, and a choice to
    /// ignore the version, which frmMain reads from Options.Miscellaneous.IgnoreVersion. A required
    /// version cannot be ignored.
    /// </summary>
    public sealed class frmVersionAvailable : Office2007Form
    {
        private IContainer components;
        private LabelX lblVersion;
        private LinkLabel lnkDownload;
        private ButtonX btnIgnore;
        private ButtonX btnClose;

        private readonly string _version;
        private readonly string _url;

        public frmVersionAvailable(string version, string url, bool required)
        {
            InitializeComponent();
            _version = version;
            _url = url;
            // The required flag picks the wording and also disables Ignore, so this form can never
            // write a required version to IgnoreVersion.
            lblVersion.Text = (required ? "A required update is available: version " : "A new version is available: version ") + version;
            lnkDownload.Text = url;
            btnIgnore.Enabled = !required;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblVersion = new LabelX();
            lnkDownload = new LinkLabel();
            btnIgnore = new ButtonX();
            btnClose = new ButtonX();
            SuspendLayout();
            lblVersion.Location = new Point(12, 12);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(296, 36);
            lblVersion.WordWrap = true;
            lnkDownload.Location = new Point(12, 52);
            lnkDownload.Name = "lnkDownload";
            lnkDownload.Size = new Size(296, 18);
            lnkDownload.LinkClicked += lnkDownload_LinkClicked;
            btnIgnore.Location = new Point(100, 80);
            btnIgnore.Name = "btnIgnore";
            btnIgnore.Size = new Size(127, 23);
            btnIgnore.Text = "Ignore this version";
            btnIgnore.Click += btnIgnore_Click;
            btnClose.Location = new Point(233, 80);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Text = "Close";
            btnClose.Click += btnClose_Click;
            ClientSize = new Size(320, 115);
            Controls.Add(lblVersion);
            Controls.Add(lnkDownload);
            Controls.Add(btnIgnore);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "frmVersionAvailable";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "New Version";
            TopMost = true;
            ResumeLayout(false);
        }

        private void lnkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any exception from starting the address is caught and dropped, so a failed
                // launch leaves the notice open with no message.
                Process.Start(_url);
            }
            catch
            {
            }
        }

        private void btnIgnore_Click(object sender, EventArgs e)
        {
            // Stores the exact string passed to the constructor, replacing any version ignored
            // earlier.
            Options.Instance.Miscellaneous.IgnoreVersion = _version;
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
