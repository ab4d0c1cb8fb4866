/*
 * A borderless splash form with a status label whose public methods re-post themselves to the
 * form's thread with BeginInvoke when called from another. ShowSplashScreen runs the form's own
 * message loop, and the form refuses to close unless CloseSplashScreen has set closeRequested
 * first; a mouse click also goes through CloseSplashScreen.
 */
using System.Drawing;
using System.Windows.Forms;
using TalvoDex.Support;

namespace TalvoDex
{
    public sealed class frmSplash : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblStatus;
        private bool closeRequested;

        public frmSplash()
        {
            InitializeComponent();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplash));
            lblStatus = new Label();
            this.SuspendLayout();
            lblStatus.Anchor = AnchorStyles.None;
            lblStatus.ForeColor = Color.White;
            lblStatus.BorderStyle = BorderStyle.FixedSingle;
            lblStatus.Font = new Font(ResourceStrings.GetLocalizedString(1), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStatus.Location = new Point(7, 239);
            lblStatus.Name = ResourceStrings.GetLocalizedString(42);
            lblStatus.Size = new Size(213, 20);
            lblStatus.TabIndex = 0;
            lblStatus.Text = ResourceStrings.GetLocalizedString(65);
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ForeColor = Color.Magenta;
            this.BackgroundImage = (Image)resources.GetObject(ResourceStrings.GetLocalizedString(118));
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(225, 260);
            this.Controls.Add(lblStatus);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = ResourceStrings.GetLocalizedString(161);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResourceStrings.GetLocalizedString(180);
            this.TransparencyKey = Color.Magenta;
            this.MouseDown += new MouseEventHandler(HandleMouse);
            this.FormClosing += new FormClosingEventHandler(frmSplash_FormClosing);
            this.ResumeLayout(false);
        }

        public void ShowSplashScreen()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidCallback(ShowSplashScreen));
                return;
            }
            this.Show();
            // Blocks this thread in the form's message loop until it closes.
            Application.Run(this);
        }

        public void CloseSplashScreen()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidCallback(CloseSplashScreen));
                return;
            }
            // Must be set before Close, or the FormClosing handler cancels the close.
            closeRequested = true;
            this.Close();
        }

        public void UpdateStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StatusTextCallback(UpdateStatusText), new object[] { text });
                return;
            }
            lblStatus.Text = text;
        }

        private void frmSplash_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!closeRequested)
            {
                // Cancels every close that did not come through CloseSplashScreen.
                e.Cancel = true;
            }
        }

        private void HandleMouse(object sender, MouseEventArgs e)
        {
            this.CloseSplashScreen();
        }

        /// <summary>
        /// Used to post the parameterless calls back through BeginInvoke.
        /// </summary>
        private delegate void VoidCallback();

        private delegate void StatusTextCallback(string Text);
    }
}
