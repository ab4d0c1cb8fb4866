/*
 * Shows the licence expiry text from LicenseManager in a fixed dialog whose only button closes it
 * with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Support;

namespace TalvoDex
{
    /// <summary>
    /// Shown by frmMain when the licence has failed or run out: the licence's expiry text and an
    /// OK button that closes the dialog.
    /// </summary>
    public sealed class frmLicenseExpired : Office2007Form
    {
        private Label lblExpiry;
        private Button btnOK;

        public frmLicenseExpired()
        {
            InitializeComponent();
            // The label is set once here, so it keeps the text read when the dialog was built.
            lblExpiry.Text = LicenseManager.ExpiryDisplay;
        }

        private void InitializeComponent()
        {
            lblExpiry = new Label();
            btnOK = new Button();
            SuspendLayout();

            lblExpiry.Location = new Point(12, 12);
            lblExpiry.Name = "lblExpiry";
            lblExpiry.Size = new Size(296, 48);
            lblExpiry.TabIndex = 0;

            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(233, 68);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";

            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(320, 103);
            Controls.Add(lblExpiry);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmLicenseExpired";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
