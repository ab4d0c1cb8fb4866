/*
 * Shows a message with a download button and a close button. The public constructor supplies the
 * update text. The protected one lets a subclass pass its own message and button caption. Setting
 * NotifyOnly hides the download button. Pressing that button calls SCThesaurus.GetUpdates and then
 * closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// Notice that thesaurus updates are available (frmMain.OnUpdateCheckFinished). It offers to
    /// download them, unless it only notifies (NotifyOnly). frmUpdatesFailed is the same notice with
    /// another message.
    /// </summary>
    public class frmUpdatesAvailable : Office2007Form
    {
        private IContainer components;
        private LabelX lblMessage;
        private ButtonX btnDownload;
        private ButtonX btnClose;

        private frmMain _caller;
        private bool _notifyOnly;

        public frmUpdatesAvailable(frmMain caller) : this(caller, "Thesaurus updates are available.", "Download")
        {
        }

        protected frmUpdatesAvailable(frmMain caller, string message, string download)
        {
            InitializeComponent();
            _caller = caller;
            lblMessage.Text = message;
            btnDownload.Text = download;
            // Name follows the runtime type, so a subclass instance is named after the subclass
            // rather than this class.
            Name = GetType().Name;
        }

        /// <summary>
        /// True when the notice only tells of the updates and offers no download.
        /// </summary>
        public bool NotifyOnly
        {
            get { return _notifyOnly; }
            set
            {
                _notifyOnly = value;
                btnDownload.Visible = !value;
            }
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
            lblMessage = new LabelX();
            btnDownload = new ButtonX();
            btnClose = new ButtonX();
            SuspendLayout();
            lblMessage.Location = new Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(256, 36);
            lblMessage.WordWrap = true;
            btnDownload.Location = new Point(112, 56);
            btnDownload.Name = "btnDownload";
            btnDownload.Size = new Size(75, 23);
            btnDownload.Click += btnDownload_Click;
            btnClose.Location = new Point(193, 56);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Text = "Close";
            btnClose.Click += btnClose_Click;
            ClientSize = new Size(280, 91);
            Controls.Add(lblMessage);
            Controls.Add(btnDownload);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Thesaurus Updates";
            ResumeLayout(false);
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            // Close runs only after GetUpdates returns, so the notice stays open while the request
            // is made.
            SCThesaurus.GetUpdates();
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
