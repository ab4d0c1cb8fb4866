/*
 * Shows the current license state read-only: the constructor copies the user text and each license
 * flag into labels and check boxes, and the shared change handler flips back any box the user
 * toggles. A static isUpdating flag, set while these values are written, keeps the handler from
 * undoing them.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Support;

namespace TalvoDex
{
    public sealed class frmLicenseDetails : Office2007Form
    {
        private System.ComponentModel.IContainer components;
        private LabelX lblTitle;
        private ReflectionImage reflectionImage;
        private CheckBoxX chkEnabled;
        private CheckBoxX chkActivated;
        private CheckBoxX chkLicensed;
        private CheckBoxX chkBlocked;
        private CheckBoxX chkEvaluating;
        private LabelX lblStatusCaption;
        private LabelX lblExpiry;
        private LabelX lblUser;
        private LabelX lblUserCaption;

        /// <summary>
        /// Static, so one flag is shared by every instance of this form.
        /// </summary>
        private static bool isUpdating = true;

        public frmLicenseDetails()
        {
            isUpdating = true;
            InitializeComponent();
            lblUser.Text = SessionDisplayText.Get(SessionManager.GetCurrent());
            chkEnabled.Checked = TalvoDex.Support.LicenseManager.IsEnabled;
            chkActivated.Checked = TalvoDex.Support.LicenseManager.IsActivated;
            // Blocked is ticked only when the license is neither enabled nor activated.
            chkBlocked.Checked = !TalvoDex.Support.LicenseManager.IsEnabled && !TalvoDex.Support.LicenseManager.IsActivated && TalvoDex.Support.LicenseManager.IsBlocked;
            chkLicensed.Checked = TalvoDex.Support.LicenseManager.IsLicensed;
            chkEvaluating.Checked = TalvoDex.Support.LicenseManager.IsEvaluating;
            // The expiry text appears only while evaluating or activated, set between two resource
            // strings; otherwise it is blank.
            if (TalvoDex.Support.LicenseManager.IsEvaluating || TalvoDex.Support.LicenseManager.IsActivated)
            {
                lblExpiry.Text = ResourceStrings.GetLocalizedString(849) + TalvoDex.Support.LicenseManager.ExpiryDisplay + ResourceStrings.GetLocalizedString(892);
            }
            else
            {
                lblExpiry.Text = "";
            }
            isUpdating = false;
        }

        /// <summary>
        /// A click has already changed Checked; setting it back raises the event again, which the
        /// flag makes return at once.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            isUpdating = true;
            ((CheckBoxX)sender).Checked = !((CheckBoxX)sender).Checked;
            isUpdating = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All five check boxes share one CheckedChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLicenseDetails));
            lblTitle = new LabelX();
            reflectionImage = new ReflectionImage();
            chkEnabled = new CheckBoxX();
            chkActivated = new CheckBoxX();
            chkLicensed = new CheckBoxX();
            chkBlocked = new CheckBoxX();
            chkEvaluating = new CheckBoxX();
            lblStatusCaption = new LabelX();
            lblExpiry = new LabelX();
            lblUser = new LabelX();
            lblUserCaption = new LabelX();
            this.SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.BackgroundStyle.Class = "";
            lblTitle.BackgroundStyle.CornerType = eCornerType.Square;
            lblTitle.Font = new Font(ResourceStrings.GetLocalizedString(200), 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTitle.ForeColor = SystemColors.ControlText;
            lblTitle.Location = new Point(144, 12);
            lblTitle.Name = ResourceStrings.GetLocalizedString(213);
            lblTitle.Size = new Size(140, 30);
            lblTitle.TabIndex = 1;
            lblTitle.Text = ResourceStrings.GetLocalizedString(226);

            reflectionImage.BackgroundStyle.Class = "";
            reflectionImage.BackgroundStyle.CornerType = eCornerType.Square;
            reflectionImage.Image = (Image)resources.GetObject(ResourceStrings.GetLocalizedString(257));
            reflectionImage.Location = new Point(9, 12);
            reflectionImage.Name = ResourceStrings.GetLocalizedString(302);
            reflectionImage.Size = new Size(122, 215);
            reflectionImage.TabIndex = 19;

            chkEnabled.BackgroundStyle.Class = "";
            chkEnabled.BackgroundStyle.CornerType = eCornerType.Square;
            chkEnabled.FocusCuesEnabled = false;
            chkEnabled.Location = new Point(148, 105);
            chkEnabled.Name = ResourceStrings.GetLocalizedString(335);
            chkEnabled.Size = new Size(205, 23);
            chkEnabled.Style = eDotNetBarStyle.StyleManagerControlled;
            chkEnabled.TabIndex = 21;
            chkEnabled.Text = ResourceStrings.GetLocalizedString(374);
            chkEnabled.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            chkActivated.BackgroundStyle.Class = "";
            chkActivated.BackgroundStyle.CornerType = eCornerType.Square;
            chkActivated.FocusCuesEnabled = false;
            chkActivated.Location = new Point(148, 124);
            chkActivated.Name = ResourceStrings.GetLocalizedString(417);
            chkActivated.Size = new Size(205, 23);
            chkActivated.Style = eDotNetBarStyle.StyleManagerControlled;
            chkActivated.TabIndex = 22;
            chkActivated.Text = ResourceStrings.GetLocalizedString(454);
            chkActivated.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            chkLicensed.BackgroundStyle.Class = "";
            chkLicensed.BackgroundStyle.CornerType = eCornerType.Square;
            chkLicensed.FocusCuesEnabled = false;
            chkLicensed.Location = new Point(148, 162);
            chkLicensed.Name = ResourceStrings.GetLocalizedString(491);
            chkLicensed.Size = new Size(205, 23);
            chkLicensed.Style = eDotNetBarStyle.StyleManagerControlled;
            chkLicensed.TabIndex = 24;
            chkLicensed.Text = ResourceStrings.GetLocalizedString(522);
            chkLicensed.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            chkBlocked.BackgroundStyle.Class = "";
            chkBlocked.BackgroundStyle.CornerType = eCornerType.Square;
            chkBlocked.FocusCuesEnabled = false;
            chkBlocked.Location = new Point(148, 143);
            chkBlocked.Name = ResourceStrings.GetLocalizedString(553);
            chkBlocked.Size = new Size(205, 23);
            chkBlocked.Style = eDotNetBarStyle.StyleManagerControlled;
            chkBlocked.TabIndex = 23;
            chkBlocked.Text = ResourceStrings.GetLocalizedString(592);
            chkBlocked.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            chkEvaluating.BackgroundStyle.Class = "";
            chkEvaluating.BackgroundStyle.CornerType = eCornerType.Square;
            chkEvaluating.FocusCuesEnabled = false;
            chkEvaluating.Location = new Point(148, 182);
            chkEvaluating.Name = ResourceStrings.GetLocalizedString(617);
            chkEvaluating.Size = new Size(205, 23);
            chkEvaluating.Style = eDotNetBarStyle.StyleManagerControlled;
            chkEvaluating.TabIndex = 25;
            chkEvaluating.Text = ResourceStrings.GetLocalizedString(658);
            chkEvaluating.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            lblStatusCaption.BackgroundStyle.Class = "";
            lblStatusCaption.BackgroundStyle.CornerType = eCornerType.Square;
            lblStatusCaption.ForeColor = SystemColors.ControlText;
            lblStatusCaption.Location = new Point(144, 87);
            lblStatusCaption.Name = ResourceStrings.GetLocalizedString(691);
            lblStatusCaption.Size = new Size(104, 12);
            lblStatusCaption.TabIndex = 31;
            lblStatusCaption.Text = ResourceStrings.GetLocalizedString(706);

            lblExpiry.BackgroundStyle.Class = "";
            lblExpiry.BackgroundStyle.CornerType = eCornerType.Square;
            lblExpiry.ForeColor = SystemColors.ControlText;
            lblExpiry.Location = new Point(167, 204);
            lblExpiry.Name = ResourceStrings.GetLocalizedString(739);
            lblExpiry.Size = new Size(233, 16);
            lblExpiry.TabIndex = 33;
            lblExpiry.Text = ResourceStrings.GetLocalizedString(762);
            lblExpiry.WordWrap = false;

            lblUser.BackgroundStyle.Class = "";
            lblUser.BackgroundStyle.CornerType = eCornerType.Square;
            lblUser.Location = new Point(183, 48);
            lblUser.Name = ResourceStrings.GetLocalizedString(765);
            lblUser.Size = new Size(186, 18);
            lblUser.TabIndex = 35;
            lblUser.Text = ResourceStrings.GetLocalizedString(762);

            lblUserCaption.BackgroundStyle.Class = "";
            lblUserCaption.BackgroundStyle.CornerType = eCornerType.Square;
            lblUserCaption.ForeColor = SystemColors.ControlText;
            lblUserCaption.Location = new Point(144, 48);
            lblUserCaption.Name = ResourceStrings.GetLocalizedString(786);
            lblUserCaption.Size = new Size(74, 18);
            lblUserCaption.TabIndex = 34;
            lblUserCaption.Text = ResourceStrings.GetLocalizedString(801);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(381, 237);
            this.Controls.Add(lblUser);
            this.Controls.Add(lblUserCaption);
            this.Controls.Add(lblExpiry);
            this.Controls.Add(lblStatusCaption);
            this.Controls.Add(chkEvaluating);
            this.Controls.Add(chkLicensed);
            this.Controls.Add(chkBlocked);
            this.Controls.Add(chkActivated);
            this.Controls.Add(chkEnabled);
            this.Controls.Add(reflectionImage);
            this.Controls.Add(lblTitle);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceStrings.GetLocalizedString(814);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceStrings.GetLocalizedString(226);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
