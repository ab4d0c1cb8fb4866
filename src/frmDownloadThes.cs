/*
 * Shows progress for a thesaurus download that SCThesaurus runs. The constructor hooks the form to
 * three static SCThesaurus events and starts a timer. The handlers then update the bar, the labels
 * and the button as events arrive, and FormClosing removes the same handlers.
 */
#nullable disable

using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using TalvoDex.Thesaurus;

namespace TalvoDex
{
    public sealed class frmDownloadThes : DevComponents.DotNetBar.Office2007Form
    {
        #region Constructors

        public frmDownloadThes()
        {
            InitializeComponent();
            // The events are static, so these subscriptions outlive the form unless
            // frmDownloadThes_FormClosing removes them.
            SCThesaurus.PercentProgress += new ThesaurusDownloadProgressHandler(this.Thesaurus_DownloadProgress);
            SCThesaurus.DownloadComplete += new DownloadCompleteEventHandler(this.Thesaurus_DownloadComplete);
            SCThesaurus.DownloadFailed += new DownloadFailedEventHandler(this.Thesaurus_DownloadFailed);

            if (!InternetTest.IsConnected()) {this.messageLabel.Text = "No internet connection available.";}

            // The stopwatch is static, so opening another form restarts the one timer that the
            // remaining-time estimate reads.
            stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
        }

        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new(typeof(frmDownloadThes));
            this.titleLabel = new DevComponents.DotNetBar.LabelX();
            this.imgLibre = new DevComponents.DotNetBar.Controls.ReflectionImage();
            this.descriptionLabel = new DevComponents.DotNetBar.LabelX();
            this.progressLabel = new DevComponents.DotNetBar.LabelX();
            this.detailsLabel = new DevComponents.DotNetBar.LabelX();
            this.downloadProgressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.messageLabel = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // titleLabel
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackgroundStyle.Class = "";
            this.titleLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.titleLabel.Font = new System.Drawing.Font("Calibri", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.titleLabel.Location = new System.Drawing.Point(144, 12);
            this.titleLabel.Name = "labelX1";
            this.titleLabel.Size = new System.Drawing.Size(272, 30);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "Thesaurus Downloader";
            // imgLibre
            this.imgLibre.BackgroundStyle.Class = "";
            this.imgLibre.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.imgLibre.Image = (System.Drawing.Image)resources.GetObject("imgLibre.Image");
            this.imgLibre.Location = new System.Drawing.Point(9, 12);
            this.imgLibre.Name = "imgLibre";
            this.imgLibre.Size = new System.Drawing.Size(122, 223);
            this.imgLibre.TabIndex = 19;
            // descriptionLabel
            this.descriptionLabel.BackgroundStyle.Class = "";
            this.descriptionLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.descriptionLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.descriptionLabel.Location = new System.Drawing.Point(144, 48);
            this.descriptionLabel.Name = "labelX2";
            this.descriptionLabel.Size = new System.Drawing.Size(285, 52);
            this.descriptionLabel.TabIndex = 29;
            this.descriptionLabel.Text = "The thesaurus will provide all the synonyms for a particular word.\r\n\r\nWhen your " +
    "internet connection is slow this can take a long time to download.";
            this.descriptionLabel.WordWrap = true;
            // progressLabel
            this.progressLabel.BackgroundStyle.Class = "";
            this.progressLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.progressLabel.Location = new System.Drawing.Point(242, 133);
            this.progressLabel.Name = "lblLibreStats";
            this.progressLabel.Size = new System.Drawing.Size(186, 20);
            this.progressLabel.TabIndex = 32;
            // detailsLabel
            this.detailsLabel.BackgroundStyle.Class = "";
            this.detailsLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.detailsLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.detailsLabel.Location = new System.Drawing.Point(146, 133);
            this.detailsLabel.Name = "lblStatus";
            this.detailsLabel.Size = new System.Drawing.Size(90, 20);
            this.detailsLabel.TabIndex = 31;
            this.detailsLabel.Text = "Status";
            // downloadProgressBar
            this.downloadProgressBar.Location = new System.Drawing.Point(146, 106);
            this.downloadProgressBar.Name = "progress";
            this.downloadProgressBar.Size = new System.Drawing.Size(282, 24);
            this.downloadProgressBar.TabIndex = 30;
            // btnCancel
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(354, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = eDotNetBarStyle.Office2010;
            this.btnCancel.TabIndex = 33;
            this.btnCancel.Text = "Cancel";
            // messageLabel
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.BackgroundStyle.Class = "";
            this.messageLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.messageLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.messageLabel.Location = new System.Drawing.Point(146, 159);
            this.messageLabel.Name = "labelX6";
            this.messageLabel.PaddingRight = 2;
            this.messageLabel.Size = new System.Drawing.Size(282, 47);
            this.messageLabel.TabIndex = 34;
            this.messageLabel.TextAlignment = System.Drawing.StringAlignment.Far;
            this.messageLabel.WordWrap = true;
            // frmDownloadThes
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 247);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.detailsLabel);
            this.Controls.Add(this.downloadProgressBar);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.imgLibre);
            this.Controls.Add(this.titleLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDownloadThes";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Thesaurus Downloader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDownloadThes_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Variables

        private System.ComponentModel.IContainer components;
        private LabelX titleLabel;
        private DevComponents.DotNetBar.Controls.ReflectionImage imgLibre;
        private LabelX descriptionLabel;
        internal LabelX progressLabel;
        internal LabelX detailsLabel;
        internal ProgressBar downloadProgressBar;
        private ButtonX btnCancel;
        private LabelX messageLabel;
        private static System.Diagnostics.Stopwatch stopwatch;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #endregion

        #region Event handlers

        private void Thesaurus_DownloadFailed(object sender, UpdateArgs e)
        {
            this.messageLabel.Text = "The download failed.";
        }

        private void Thesaurus_DownloadComplete(object sender, UpdateArgs e)
        {
            this.progressLabel.Text = "";
            this.detailsLabel.Text = "Download complete";
            this.btnCancel.Text = "Close";
            this.messageLabel.Text = "The thesaurus has been installed.";
        }

        private void Thesaurus_DownloadProgress(object sender, ProgressArgs e)
        {
            // The bar's default range is 0 to 100 and Value throws outside its range, so larger
            // reports are dropped.
            if (e.PercentComplete > 100) {return;}

            this.downloadProgressBar.Value = e.PercentComplete;
            this.progressLabel.Text = e.PercentComplete.ToString() + "% downloaded";

            // Below 5% no estimate is shown, which also keeps 0 out of the division below.
            if (e.PercentComplete < 5) {return;}

            // Elapsed time per percent times the percent remaining: 30000 ms at 25% gives 30000 /
            // 25 = 1200, times 75 = 90000, divided by 1000 = 90 seconds.
            long secondsLeft = stopwatch.ElapsedMilliseconds / e.PercentComplete * (100 - e.PercentComplete) / 1000L;

            // Anything over two minutes is shown in whole minutes, rounded down, so 150 seconds
            // reads "about 2 minutes left".
            if (secondsLeft > 120)
            {
                this.progressLabel.Text = this.progressLabel.Text + ", about " + (secondsLeft / 60L).ToString() + " minutes left";
            }
            else
            {
                this.progressLabel.Text = this.progressLabel.Text + ", about " + secondsLeft.ToString() + " seconds left";
            }
        }

        private void frmDownloadThes_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removing a new delegate works because delegates to the same method on the same
            // instance compare equal.
            SCThesaurus.DownloadComplete -= new DownloadCompleteEventHandler(this.Thesaurus_DownloadComplete);
            SCThesaurus.DownloadFailed -= new DownloadFailedEventHandler(this.Thesaurus_DownloadFailed);
            SCThesaurus.PercentProgress -= new ThesaurusDownloadProgressHandler(this.Thesaurus_DownloadProgress);
        }

        #endregion
    }
}
