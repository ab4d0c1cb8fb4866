using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Support;

namespace TalvoDex
{
    /// <summary>
    /// The notice frmMain shows, without waiting, when the authentication of a subscription has
    /// run out: the licence's expiry text and a Close button. The main window owns it, so it stays
    /// above the main window and closes with it.
    /// </summary>
    public sealed class frmLicenseSubscription : Office2007Form
    {
        private Label lblExpiry;
        private Button btnClose;

        public frmLicenseSubscription(frmMain caller)
        {
            InitializeComponent();
            Owner = caller;
            lblExpiry.Text = LicenseManager.ExpiryDisplay;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            lblExpiry = new Label();
            btnClose = new Button();
            SuspendLayout();

            lblExpiry.Location = new Point(12, 12);
            lblExpiry.Name = "lblExpiry";
            lblExpiry.Size = new Size(276, 48);
            lblExpiry.TabIndex = 0;

            btnClose.Location = new Point(213, 68);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 1;
            btnClose.Text = "Close";
            btnClose.Click += new EventHandler(btnClose_Click);

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 103);
            Controls.Add(lblExpiry);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "frmLicenseSubscription";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ResumeLayout(false);
        }
    }
}
