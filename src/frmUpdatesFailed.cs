using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// Notice that a thesaurus update failed (frmMain.OnUpdateFailed), with the choice to try the
    /// download again.
    /// </summary>
    public sealed class frmUpdatesFailed : Office2007Form
    {
        private IContainer components;
        private LabelX lblMessage;
        private ButtonX btnRetry;
        private ButtonX btnClose;

        private frmMain _caller;

        public frmUpdatesFailed(frmMain caller)
        {
            InitializeComponent();
            _caller = caller;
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
            btnRetry = new ButtonX();
            btnClose = new ButtonX();
            SuspendLayout();
            lblMessage.Location = new Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(256, 36);
            lblMessage.Text = "The thesaurus update failed.";
            lblMessage.WordWrap = true;
            btnRetry.Location = new Point(112, 56);
            btnRetry.Name = "btnRetry";
            btnRetry.Size = new Size(75, 23);
            btnRetry.Text = "Retry";
            btnRetry.Click += btnRetry_Click;
            btnClose.Location = new Point(193, 56);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Text = "Close";
            btnClose.Click += btnClose_Click;
            ClientSize = new Size(280, 91);
            Controls.Add(lblMessage);
            Controls.Add(btnRetry);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "frmUpdatesFailed";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Thesaurus Updates";
            ResumeLayout(false);
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            SCThesaurus.GetUpdates();
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
