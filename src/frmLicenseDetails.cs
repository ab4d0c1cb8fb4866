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
        /// The field is static, so all instances share it. It starts true so that CheckedChanged
        /// events raised while building the form are ignored.
        /// </summary>
        private static bool isUpdating = true;

        public frmLicenseDetails()
        {
            isUpdating = true;
            InitializeComponent();
            NameSetter.SetWindowText(lblUser, SessionDisplayText.Get(SessionManager.GetCurrent()));
            CheckBoxSetter.SetChecked(chkEnabled, TalvoDex.Support.LicenseManager.IsEnabled);
            CheckBoxSetter.SetChecked(chkActivated, TalvoDex.Support.LicenseManager.IsActivated);
            // Blocked shows as checked only when the license is neither enabled nor activated.
            CheckBoxSetter.SetChecked(chkBlocked, !TalvoDex.Support.LicenseManager.IsEnabled && !TalvoDex.Support.LicenseManager.IsActivated && TalvoDex.Support.LicenseManager.IsBlocked);
            CheckBoxSetter.SetChecked(chkLicensed, TalvoDex.Support.LicenseManager.IsLicensed);
            CheckBoxSetter.SetChecked(chkEvaluating, TalvoDex.Support.LicenseManager.IsEvaluating);
            // The expiry text appears only while evaluating or activated. Otherwise the label is
            // cleared.
            if (TalvoDex.Support.LicenseManager.IsEvaluating || TalvoDex.Support.LicenseManager.IsActivated)
            {
                NameSetter.SetWindowText(lblExpiry, StringJoiner.Join(ResourceStrings.GetLocalizedString(849), TalvoDex.Support.LicenseManager.ExpiryDisplay, ResourceStrings.GetLocalizedString(892)));
            }
            else
            {
                NameSetter.SetWindowText(lblExpiry, "");
            }
            // This must be cleared after the boxes are set, or later user clicks would not be
            // reverted.
            isUpdating = false;
        }

        /// <summary>
        /// Every user toggle is flipped straight back, so the checkboxes act as read-only. The flag
        /// stops the revert from re-entering this handler.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            isUpdating = true;
            CheckBoxSetter.SetChecked((CheckBoxX)sender, !CheckedReader2.IsChecked((CheckBoxX)sender));
            isUpdating = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                ComponentCleanup.Dispose(components);
            }
            BaseFormDisposer.Dispose(this, disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = ResourceFactory.Create(TypeHandleProvider.GetTypeFromHandle(typeof(frmLicenseDetails).TypeHandle));
            lblTitle = LabelXFactory.Create();
            reflectionImage = SharedInstanceHolder014.CreateReflectionImage();
            chkEnabled = CheckBoxFactory.Create();
            chkActivated = CheckBoxFactory.Create();
            chkLicensed = CheckBoxFactory.Create();
            chkBlocked = CheckBoxFactory.Create();
            chkEvaluating = CheckBoxFactory.Create();
            lblStatusCaption = LabelXFactory.Create();
            lblExpiry = LabelXFactory.Create();
            lblUser = LabelXFactory.Create();
            lblUserCaption = LabelXFactory.Create();
            ControlLayout.Suspend(this);

            CheckedSetter.Set(lblTitle, true);
            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(lblTitle), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(lblTitle), eCornerType.Square);
            SharedInstanceHolder404.SetFont(lblTitle, FontFactory.Create(ResourceStrings.GetLocalizedString(200), 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0));
            SharedInstanceHolder405.SetColor(lblTitle, ColorFactory.Create());
            SharedInstanceHolder352.SetLocation(lblTitle, new Point(144, 12));
            SharedInstanceHolder054.SetName(lblTitle, ResourceStrings.GetLocalizedString(213));
            SharedInstanceHolder300.SetSize(lblTitle, new Size(140, 30));
            SharedInstanceHolder248.SetTabIndex(lblTitle, 1);
            NameSetter.SetWindowText(lblTitle, ResourceStrings.GetLocalizedString(226));

            TextPropertySetter.Set(ImageStyleAccess.GetBackgroundStyle(reflectionImage), "");
            CornerTypeSetter.Set(ImageStyleAccess.GetBackgroundStyle(reflectionImage), eCornerType.Square);
            ImageSetter.Set(reflectionImage, (Image)ResourceObjectGetter.Get(resources, ResourceStrings.GetLocalizedString(257)));
            SharedInstanceHolder352.SetLocation(reflectionImage, new Point(9, 12));
            SharedInstanceHolder054.SetName(reflectionImage, ResourceStrings.GetLocalizedString(302));
            SharedInstanceHolder300.SetSize(reflectionImage, new Size(122, 215));
            SharedInstanceHolder248.SetTabIndex(reflectionImage, 19);

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(chkEnabled), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(chkEnabled), eCornerType.Square);
            CheckBoxFlagSetter.Set(chkEnabled, false);
            SharedInstanceHolder352.SetLocation(chkEnabled, new Point(148, 105));
            SharedInstanceHolder054.SetName(chkEnabled, ResourceStrings.GetLocalizedString(335));
            SharedInstanceHolder300.SetSize(chkEnabled, new Size(205, 23));
            StyleSetter.Set(chkEnabled, eDotNetBarStyle.StyleManagerControlled);
            SharedInstanceHolder248.SetTabIndex(chkEnabled, 21);
            NameSetter.SetWindowText(chkEnabled, ResourceStrings.GetLocalizedString(374));
            CheckedChangedHandlerAdder.Add(chkEnabled, new System.EventHandler(checkBox_CheckedChanged));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(chkActivated), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(chkActivated), eCornerType.Square);
            CheckBoxFlagSetter.Set(chkActivated, false);
            SharedInstanceHolder352.SetLocation(chkActivated, new Point(148, 124));
            SharedInstanceHolder054.SetName(chkActivated, ResourceStrings.GetLocalizedString(417));
            SharedInstanceHolder300.SetSize(chkActivated, new Size(205, 23));
            StyleSetter.Set(chkActivated, eDotNetBarStyle.StyleManagerControlled);
            SharedInstanceHolder248.SetTabIndex(chkActivated, 22);
            NameSetter.SetWindowText(chkActivated, ResourceStrings.GetLocalizedString(454));
            CheckedChangedHandlerAdder.Add(chkActivated, new System.EventHandler(checkBox_CheckedChanged));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(chkLicensed), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(chkLicensed), eCornerType.Square);
            CheckBoxFlagSetter.Set(chkLicensed, false);
            SharedInstanceHolder352.SetLocation(chkLicensed, new Point(148, 162));
            SharedInstanceHolder054.SetName(chkLicensed, ResourceStrings.GetLocalizedString(491));
            SharedInstanceHolder300.SetSize(chkLicensed, new Size(205, 23));
            StyleSetter.Set(chkLicensed, eDotNetBarStyle.StyleManagerControlled);
            SharedInstanceHolder248.SetTabIndex(chkLicensed, 24);
            NameSetter.SetWindowText(chkLicensed, ResourceStrings.GetLocalizedString(522));
            CheckedChangedHandlerAdder.Add(chkLicensed, new System.EventHandler(checkBox_CheckedChanged));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(chkBlocked), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(chkBlocked), eCornerType.Square);
            CheckBoxFlagSetter.Set(chkBlocked, false);
            SharedInstanceHolder352.SetLocation(chkBlocked, new Point(148, 143));
            SharedInstanceHolder054.SetName(chkBlocked, ResourceStrings.GetLocalizedString(553));
            SharedInstanceHolder300.SetSize(chkBlocked, new Size(205, 23));
            StyleSetter.Set(chkBlocked, eDotNetBarStyle.StyleManagerControlled);
            SharedInstanceHolder248.SetTabIndex(chkBlocked, 23);
            NameSetter.SetWindowText(chkBlocked, ResourceStrings.GetLocalizedString(592));
            CheckedChangedHandlerAdder.Add(chkBlocked, new System.EventHandler(checkBox_CheckedChanged));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(chkEvaluating), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(chkEvaluating), eCornerType.Square);
            CheckBoxFlagSetter.Set(chkEvaluating, false);
            SharedInstanceHolder352.SetLocation(chkEvaluating, new Point(148, 182));
            SharedInstanceHolder054.SetName(chkEvaluating, ResourceStrings.GetLocalizedString(617));
            SharedInstanceHolder300.SetSize(chkEvaluating, new Size(205, 23));
            StyleSetter.Set(chkEvaluating, eDotNetBarStyle.StyleManagerControlled);
            SharedInstanceHolder248.SetTabIndex(chkEvaluating, 25);
            NameSetter.SetWindowText(chkEvaluating, ResourceStrings.GetLocalizedString(658));
            CheckedChangedHandlerAdder.Add(chkEvaluating, new System.EventHandler(checkBox_CheckedChanged));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(lblStatusCaption), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(lblStatusCaption), eCornerType.Square);
            SharedInstanceHolder405.SetColor(lblStatusCaption, ColorFactory.Create());
            SharedInstanceHolder352.SetLocation(lblStatusCaption, new Point(144, 87));
            SharedInstanceHolder054.SetName(lblStatusCaption, ResourceStrings.GetLocalizedString(691));
            SharedInstanceHolder300.SetSize(lblStatusCaption, new Size(104, 12));
            SharedInstanceHolder248.SetTabIndex(lblStatusCaption, 31);
            NameSetter.SetWindowText(lblStatusCaption, ResourceStrings.GetLocalizedString(706));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(lblExpiry), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(lblExpiry), eCornerType.Square);
            SharedInstanceHolder405.SetColor(lblExpiry, ColorFactory.Create());
            SharedInstanceHolder352.SetLocation(lblExpiry, new Point(167, 204));
            SharedInstanceHolder054.SetName(lblExpiry, ResourceStrings.GetLocalizedString(739));
            SharedInstanceHolder300.SetSize(lblExpiry, new Size(233, 16));
            SharedInstanceHolder248.SetTabIndex(lblExpiry, 33);
            NameSetter.SetWindowText(lblExpiry, ResourceStrings.GetLocalizedString(762));
            LabelFlagSetter.Set(lblExpiry, false);

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(lblUser), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(lblUser), eCornerType.Square);
            SharedInstanceHolder352.SetLocation(lblUser, new Point(183, 48));
            SharedInstanceHolder054.SetName(lblUser, ResourceStrings.GetLocalizedString(765));
            SharedInstanceHolder300.SetSize(lblUser, new Size(186, 18));
            SharedInstanceHolder248.SetTabIndex(lblUser, 35);
            NameSetter.SetWindowText(lblUser, ResourceStrings.GetLocalizedString(762));

            TextPropertySetter.Set(StyleAccessD.GetBackgroundStyle(lblUserCaption), "");
            CornerTypeSetter.Set(StyleAccessD.GetBackgroundStyle(lblUserCaption), eCornerType.Square);
            SharedInstanceHolder405.SetColor(lblUserCaption, ColorFactory.Create());
            SharedInstanceHolder352.SetLocation(lblUserCaption, new Point(144, 48));
            SharedInstanceHolder054.SetName(lblUserCaption, ResourceStrings.GetLocalizedString(786));
            SharedInstanceHolder300.SetSize(lblUserCaption, new Size(74, 18));
            SharedInstanceHolder248.SetTabIndex(lblUserCaption, 34);
            NameSetter.SetWindowText(lblUserCaption, ResourceStrings.GetLocalizedString(801));

            AutoScaleSetter.Set(this, new SizeF(6f, 13f));
            AutoScaleModeSetter.Set(this, AutoScaleMode.Font);
            ClientSizeSetter.Set(this, new Size(381, 237));
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblUser);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblUserCaption);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblExpiry);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblStatusCaption);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), chkEvaluating);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), chkLicensed);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), chkBlocked);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), chkActivated);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), chkEnabled);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), reflectionImage);
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblTitle);
            SharedInstanceHolder075.SetBorderStyle(this, FormBorderStyle.FixedSingle);
            SharedInstanceHolder353.Set(this, false);
            SharedInstanceHolder301.Set(this, false);
            SharedInstanceHolder054.SetFormName(this, ResourceStrings.GetLocalizedString(814));
            SharedInstanceHolder249.Set(this, false);
            SharedInstanceHolder033.Set(this, false);
            SharedInstanceHolder012.SetStartPosition(this, FormStartPosition.CenterParent);
            NameSetter.SetWindowText(this, ResourceStrings.GetLocalizedString(226));
            FormShownSetter.Set(this, false);
            SharedInstanceHolder197.Apply(this);
        }
    }
}
