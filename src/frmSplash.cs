using System.Drawing;
using System.Windows.Forms;
using TalvoDex.Support;

namespace TalvoDex
{
    /// <summary>
    /// The form is borderless. TransparencyKey equals the form's color, so areas in that color are
    /// see-through around the background image.
    /// </summary>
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
                ComponentCleanup.Dispose(components);
            }
            FormDisposer.Dispose(this, disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = ResourceFactory.Create(TypeHandleProvider.GetTypeFromHandle(typeof(frmSplash).TypeHandle));
            lblStatus = LabelFactory.Create();
            ControlLayout.Suspend(this);
            AnchorSetter.Set(lblStatus, AnchorStyles.None);
            ForeColorSetter.Set(lblStatus, LabelColorProvider.Get());
            BorderStyleSetter.Set(lblStatus, BorderStyle.FixedSingle);
            SharedInstanceHolder404.SetFont(lblStatus, FontFactory.Create(ResourceStrings.GetLocalizedString(1), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0));
            SharedInstanceHolder352.SetLocation(lblStatus, new Point(7, 239));
            SharedInstanceHolder054.SetName(lblStatus, ResourceStrings.GetLocalizedString(42));
            SharedInstanceHolder300.SetSize(lblStatus, new Size(213, 20));
            SharedInstanceHolder248.SetTabIndex(lblStatus, 0);
            NameSetter.SetWindowText(lblStatus, ResourceStrings.GetLocalizedString(65));
            SharedInstanceHolder196.SetTextAlign(lblStatus, ContentAlignment.MiddleCenter);
            AutoScaleSetter.Set(this, new SizeF(6f, 13f));
            AutoScaleModeSetter.Set(this, AutoScaleMode.Font);
            ForeColorSetter.Set(this, FormColorProvider.Get());
            BackgroundImageSetter.Set(this, (Image)ResourceObjectGetter.Get(resources, ResourceStrings.GetLocalizedString(118)));
            BackgroundImageLayoutSetter.Set(this, ImageLayout.None);
            ClientSizeSetter.Set(this, new Size(225, 260));
            SharedInstanceHolder143.Add(ControlItemsAccess.Get(this), lblStatus);
            SharedInstanceHolder096.Set(this, true);
            SharedInstanceHolder075.SetBorderStyle(this, FormBorderStyle.None);
            SharedInstanceHolder054.SetFormName(this, ResourceStrings.GetLocalizedString(161));
            SharedInstanceHolder033.Set(this, false);
            SharedInstanceHolder012.SetStartPosition(this, FormStartPosition.CenterScreen);
            NameSetter.SetWindowText(this, ResourceStrings.GetLocalizedString(180));
            TransparencyKeySetter.Set(this, FormColorProvider.Get());
            MouseHandlerAdder.Add(this, new MouseEventHandler(HandleMouse));
            FormClosingHandlerAdder.Add(this, new FormClosingEventHandler(frmSplash_FormClosing));
            FormShownSetter.Set(this, false);
        }

        public void ShowSplashScreen()
        {
            // Calls from other threads are queued with BeginInvoke and return at once, without
            // waiting.
            if (FormValidator.IsInvokeRequired(this))
            {
                Invoker.BeginInvoke(this, new VoidCallback(ShowSplashScreen));
                return;
            }
            FormShower.Show(this);
            ApplicationRunner.Run(this);
        }

        public void CloseSplashScreen()
        {
            if (FormValidator.IsInvokeRequired(this))
            {
                Invoker.BeginInvoke(this, new VoidCallback(CloseSplashScreen));
                return;
            }
            // This must be set before Close. Otherwise frmSplash_FormClosing cancels the close.
            closeRequested = true;
            FormCloser.Close(this);
        }

        public void UpdateStatusText(string text)
        {
            if (FormValidator.IsInvokeRequired(this))
            {
                SharedInstanceHolder013.BeginInvoke(this, new StatusTextCallback(UpdateStatusText), new object[] { text });
                return;
            }
            NameSetter.SetWindowText(lblStatus, text);
        }

        /// <summary>
        /// Any close not started by CloseSplashScreen, such as a user close, is cancelled.
        /// </summary>
        private void frmSplash_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!closeRequested)
            {
                SharedInstanceHolder034.SetCancel(e, true);
            }
        }

        private void HandleMouse(object sender, MouseEventArgs e)
        {
            SharedInstanceHolder055.HandleMouse(this);
        }

        private delegate void VoidCallback();

        private delegate void StatusTextCallback(string Text);
    }
}
