/*
 * Runs the activation wizard. The user accepts the terms, then enters a product key and an email
 * address typed twice. The form asks LicenseManager for a license on a background worker and picks
 * a result page from the flags it returns. When a license arrives and no valid thesaurus is
 * present, the form starts the thesaurus download and follows its progress, failure and completion
 * events from SCThesaurus. State passes between pages and threads through static fields:
 * ValidateDetails captures the inputs, the worker stores the result, and WizardPageChanging reads
 * both to choose the next page.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Validator;
using TalvoDex.Controls;
using TalvoDex.License;
using TalvoDex.Logging;
using TalvoDex.Support;
using TalvoDex.Thesaurus;
using LicenseManager = TalvoDex.Support.LicenseManager;

namespace TalvoDex
{
	/// <summary>
	/// Each page's AfterPageDisplayed handler logs through the caller form, and the pages that do
	/// work (Details, Contacting, DownloadingThesaurus) also start that work there.
	/// </summary>
	public sealed class frmRegistration : Office2007Form
	{
		private IContainer components;

		private Wizard wzradFetchLicense;

		private WizardPage wzradFetchLicense_Start;

		private LabelX lblSplashFetchLicense;

		private LabelX lblFetchLicenseIntro;

		private WizardPage wzradFetchLicense_Details;

		private SuperValidator svrFetchLicense;

		private ErrorProvider ErrorProvider;

		private Highlighter hlFetchLicense;

		private TextBoxX tbxProductKey;

		private LabelX lblProductKey;

		private TextBoxX tbxEmailAddress;

		private LabelX lblEmailAddress;

		private ReflectionImage rfiLeftBanner;

		internal LabelX detailsHeaderLabel;

		private WizardPage wzradFetchLicense_DownloadingThesaurus;

		internal LabelX downloadStatusLabel;

		internal LabelX downloadDetailLabel;

		internal ProgressBar downloadProgressBar;

		internal LabelX downloadTimeLabel;

		private WizardPage wzradFetchLicense_Finished;

		internal LabelX successTitleLabel;

		private LabelX lblFinishedTitle;

		private LabelX lblFinishedMessage;

		private WizardPage wzradFetchLicense_ProductKeyError;

		private LabelX lblProductKeyErrorTitle;

		private LabelX lblProductKeyErrorMessage;

		private WizardPage wzradFetchLicense_ConnectionError;

		private LabelX lblConnectionErrorTitle;

		private LabelX lblConnectionErrorMessage;

		private WizardPage wzradFetchLicense_Contacting;

		private LabelX lblContactingMessage;

		private LabelX lblContactingTitle;

		private PictureBox pbSadKitty;

		internal LabelX choiceFooterLabel;

		private CheckBoxX cbxAcceptTerms;

		private RegularExpressionValidator valProductKey_Email;

		private RegularExpressionValidator valProductKey_Mandatory;

		private RegularExpressionValidator valEmailAddress_Mandatory;

		private WizardPage wzradFetchLicense_ReceivingFreeVoucher;

		private LabelX lblFreeThesaurusVoucherMessage;

		private LabelX lblFreeThesaurusVoucherHero;

		private RichTextBoxX rtbLicenseTerms;

		private RegularExpressionValidator valTestEmail;

		private RegularExpressionValidator valProductKey;

		private RegularExpressionValidator valTestUnc;

		private TextBoxX tbxConfirmEmailAddress;

		private LabelX lblConfirmEmailAddress;

		internal LabelX keyInfoLabel;

		private LinkLabel lblFreeDemoContact;

		private CompareValidator valEmailConfirm;

		private RegularExpressionValidator valEmailAddress;

		private WizardPage wzradFetchLicense_InterimFinished;

		private LabelX lblFailedFreeVoucherError;

		private LabelX lblFailedFreeVoucherHero;

		private LinkLabel lblFailedFreeVoucherVisit;

		private WizardPage wzradFetchLicense_DownloadingFullThesaurus;

		private LabelX lblDownloadFullThesaurusTitle;

		private LabelX lblDownloadThesaurusProgress;

		private CheckBoxX cbxDownloadFreeFallback;

		internal LabelX detailsNoteLabel;

		/// <summary>
		/// Written by FetchLicenseWorker_DoWork on the worker thread and read in WizardPageChanging
		/// when leaving Contacting. The write finishes before RunWorkerCompleted calls
		/// NavigateNext, so that read sees it.
		/// </summary>
		private static FetchLicenseResult pLicenseResult;

		/// <summary>
		/// Started when the thesaurus download begins; its elapsed time drives the remaining-time
		/// estimate in HandleThesaurusDownloadProgress.
		/// </summary>
		private static Stopwatch pDownloadTimer;

		private static frmMain pNonGuiCallerForm;

		/// <summary>
		/// Last product key (trimmed) and email address that passed ValidateDetails; they stay
		/// unchanged while the inputs are invalid.
		/// </summary>
		private static string pProductKey;

		private static string pEmailAddress;

		/// <summary>
		/// Set when the thesaurus download fails, then consumed and reset by WizardPageChanging.
		/// </summary>
		private static bool pDownloadFailed;

		/// <summary>
		/// Passed to FetchLicense; it starts true to match the fallback checkbox's initial checked
		/// state.
		/// </summary>
		private static bool pDownloadFallback;

		/// <summary>
		/// These values are set once per process, not per form; a second wizard opened later starts
		/// with whatever the previous one left in these fields.
		/// </summary>
		static frmRegistration()
		{
			frmRegistration.pNonGuiCallerForm = null;
			frmRegistration.pProductKey = "";
			frmRegistration.pEmailAddress = "";
			frmRegistration.pDownloadFailed = false;
			frmRegistration.pDownloadFallback = true;
		}

		public frmRegistration(frmMain caller)
		{
			this.InitializeComponent();
			// The caller form is kept as the source passed to the logging calls, and is closed on Cancel.
			frmRegistration.pNonGuiCallerForm = caller;
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, "frmRegistration called", false);
			try
			{
				// The picture is read from the log directory at run time. If reading fails, the
				// error is logged, the picture box stays empty and the form still opens.
				this.pbSadKitty.Image = Image.FromFile(String.Concat(Options.Instance.LogfileDirectory, "\\sad_kitty.png"));
			}
			catch
			{
				frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, String.Concat("Unable to access the picture file '", Options.Instance.LogfileDirectory, "\\sad_kitty.png'"), true);
			}
			// Validation is switched on only while the Details page is shown; the page-changing
			// and page-hidden handlers turn it off again.
			this.svrFetchLicense.Enabled = false;
		}

		protected override void Dispose(bool disposing)
		{
			if ((!disposing ? false : this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls; the order in WizardPages sets the default Next sequence Start,
		/// Details, Contacting, DownloadingThesaurus, which WizardPageChanging overrides after
		/// Contacting and DownloadingThesaurus. The key, email and confirm boxes are each bound to
		/// one validator through SetValidator1, with the confirm box compared against the email
		/// box; all three, plus the fallback checkbox, call ValidateDetails on change. Contacting
		/// starts with Next disabled and moves on through the worker's NavigateNext call.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frmRegistration));
			this.wzradFetchLicense = new Wizard();
			this.wzradFetchLicense_Start = new WizardPage();
			this.rtbLicenseTerms = new RichTextBoxX();
			this.cbxAcceptTerms = new CheckBoxX();
			this.lblSplashFetchLicense = new LabelX();
			this.lblFetchLicenseIntro = new LabelX();
			this.rfiLeftBanner = new ReflectionImage();
			this.wzradFetchLicense_Details = new WizardPage();
			this.detailsNoteLabel = new LabelX();
			this.cbxDownloadFreeFallback = new CheckBoxX();
			this.lblFreeDemoContact = new LinkLabel();
			this.keyInfoLabel = new LabelX();
			this.tbxConfirmEmailAddress = new TextBoxX();
			this.lblConfirmEmailAddress = new LabelX();
			this.detailsHeaderLabel = new LabelX();
			this.tbxProductKey = new TextBoxX();
			this.lblProductKey = new LabelX();
			this.tbxEmailAddress = new TextBoxX();
			this.lblEmailAddress = new LabelX();
			this.wzradFetchLicense_Contacting = new WizardPage();
			this.lblContactingMessage = new LabelX();
			this.lblContactingTitle = new LabelX();
			this.pbSadKitty = new PictureBox();
			this.choiceFooterLabel = new LabelX();
			this.wzradFetchLicense_DownloadingThesaurus = new WizardPage();
			this.downloadTimeLabel = new LabelX();
			this.downloadDetailLabel = new LabelX();
			this.downloadProgressBar = new ProgressBar();
			this.downloadStatusLabel = new LabelX();
			this.wzradFetchLicense_Finished = new WizardPage();
			this.successTitleLabel = new LabelX();
			this.lblFinishedTitle = new LabelX();
			this.lblFinishedMessage = new LabelX();
			this.wzradFetchLicense_ProductKeyError = new WizardPage();
			this.lblProductKeyErrorTitle = new LabelX();
			this.lblProductKeyErrorMessage = new LabelX();
			this.wzradFetchLicense_ConnectionError = new WizardPage();
			this.lblConnectionErrorTitle = new LabelX();
			this.lblConnectionErrorMessage = new LabelX();
			this.wzradFetchLicense_InterimFinished = new WizardPage();
			this.lblFailedFreeVoucherVisit = new LinkLabel();
			this.lblFailedFreeVoucherError = new LabelX();
			this.lblFailedFreeVoucherHero = new LabelX();
			this.wzradFetchLicense_ReceivingFreeVoucher = new WizardPage();
			this.lblFreeThesaurusVoucherMessage = new LabelX();
			this.lblFreeThesaurusVoucherHero = new LabelX();
			this.wzradFetchLicense_DownloadingFullThesaurus = new WizardPage();
			this.lblDownloadFullThesaurusTitle = new LabelX();
			this.lblDownloadThesaurusProgress = new LabelX();
			this.svrFetchLicense = new SuperValidator();
			this.valEmailConfirm = new CompareValidator();
			this.valProductKey = new RegularExpressionValidator();
			this.valEmailAddress = new RegularExpressionValidator();
			this.ErrorProvider = new ErrorProvider(this.components);
			this.hlFetchLicense = new Highlighter();
			this.valEmailAddress_Mandatory = new RegularExpressionValidator();
			this.valTestEmail = new RegularExpressionValidator();
			this.valTestUnc = new RegularExpressionValidator();
			this.valProductKey_Mandatory = new RegularExpressionValidator();
			this.valProductKey_Email = new RegularExpressionValidator();
			this.wzradFetchLicense.SuspendLayout();
			this.wzradFetchLicense_Start.SuspendLayout();
			this.wzradFetchLicense_Details.SuspendLayout();
			this.wzradFetchLicense_Contacting.SuspendLayout();
			((ISupportInitialize)this.pbSadKitty).BeginInit();
			this.wzradFetchLicense_DownloadingThesaurus.SuspendLayout();
			this.wzradFetchLicense_Finished.SuspendLayout();
			this.wzradFetchLicense_ProductKeyError.SuspendLayout();
			this.wzradFetchLicense_ConnectionError.SuspendLayout();
			this.wzradFetchLicense_InterimFinished.SuspendLayout();
			this.wzradFetchLicense_ReceivingFreeVoucher.SuspendLayout();
			this.wzradFetchLicense_DownloadingFullThesaurus.SuspendLayout();
			((ISupportInitialize)this.ErrorProvider).BeginInit();
			base.SuspendLayout();
			this.wzradFetchLicense.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense.BackColor = Color.FromArgb(205, 229, 253);
			this.wzradFetchLicense.BackgroundImage = (Image)componentResourceManager.GetObject(ResourceStrings.GetLocalizedString(76232));
			this.wzradFetchLicense.ButtonStyle = eWizardStyle.Office2007;
			this.wzradFetchLicense.Cursor = Cursors.Default;
			this.wzradFetchLicense.FinishButtonTabIndex = 3;
			this.wzradFetchLicense.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.wzradFetchLicense.FooterStyle.BackColor = Color.Transparent;
			this.wzradFetchLicense.FooterStyle.Class = "";
			this.wzradFetchLicense.FooterStyle.CornerType = eCornerType.Square;
			this.wzradFetchLicense.ForeColor = Color.FromArgb(15, 57, 129);
			this.wzradFetchLicense.HeaderCaptionFont = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.wzradFetchLicense.HeaderDescriptionIndent = 34;
			this.wzradFetchLicense.HeaderImageAlignment = eWizardTitleImageAlignment.Left;
			this.wzradFetchLicense.HeaderImageSize = new Size(20, 20);
			this.wzradFetchLicense.HeaderShadowVisible = false;
			this.wzradFetchLicense.HeaderStyle.BackColor = Color.Transparent;
			this.wzradFetchLicense.HeaderStyle.BackColorGradientAngle = 90;
			this.wzradFetchLicense.HeaderStyle.BorderBottom = eStyleBorderType.Solid;
			this.wzradFetchLicense.HeaderStyle.BorderBottomColor = Color.FromArgb(121, 157, 182);
			this.wzradFetchLicense.HeaderStyle.BorderBottomWidth = 1;
			this.wzradFetchLicense.HeaderStyle.BorderColor = SystemColors.Control;
			this.wzradFetchLicense.HeaderStyle.BorderLeftWidth = 1;
			this.wzradFetchLicense.HeaderStyle.BorderRightWidth = 1;
			this.wzradFetchLicense.HeaderStyle.BorderTopWidth = 1;
			this.wzradFetchLicense.HeaderStyle.Class = "";
			this.wzradFetchLicense.HeaderStyle.CornerType = eCornerType.Square;
			this.wzradFetchLicense.HeaderStyle.TextAlignment = eStyleTextAlignment.Center;
			this.wzradFetchLicense.HeaderStyle.TextColorSchemePart = eColorSchemePart.PanelText;
			this.wzradFetchLicense.HeaderTitleIndent = 34;
			this.wzradFetchLicense.HelpButtonVisible = false;
			this.wzradFetchLicense.LicenseKey = ResourceStrings.GetLocalizedString(5504);
			this.wzradFetchLicense.Location = new Point(0, 0);
			this.wzradFetchLicense.Name = "wzradFetchLicense";
			this.wzradFetchLicense.Size = new Size(462, 384);
			this.wzradFetchLicense.TabIndex = 0;
			this.wzradFetchLicense.WizardPages.AddRange(new WizardPage[] { this.wzradFetchLicense_Start, this.wzradFetchLicense_Details, this.wzradFetchLicense_Contacting, this.wzradFetchLicense_DownloadingThesaurus, this.wzradFetchLicense_Finished, this.wzradFetchLicense_ProductKeyError, this.wzradFetchLicense_ConnectionError, this.wzradFetchLicense_InterimFinished, this.wzradFetchLicense_ReceivingFreeVoucher, this.wzradFetchLicense_DownloadingFullThesaurus });
			this.wzradFetchLicense.CancelButtonClick += new CancelEventHandler(this.wzradFetchLicense_CancelButtonClick);
			this.wzradFetchLicense.WizardPageChanging += new WizardCancelPageChangeEventHandler(this.wzradFetchLicense_WizardPageChanging);
			this.wzradFetchLicense.FinishButtonClick += new CancelEventHandler(this.wzradFetchLicense_FinishButtonClick);
			this.wzradFetchLicense_Start.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_Start.BackColor = Color.Transparent;
			this.wzradFetchLicense_Start.Controls.Add(this.rtbLicenseTerms);
			this.wzradFetchLicense_Start.Controls.Add(this.cbxAcceptTerms);
			this.wzradFetchLicense_Start.Controls.Add(this.lblSplashFetchLicense);
			this.wzradFetchLicense_Start.Controls.Add(this.lblFetchLicenseIntro);
			this.wzradFetchLicense_Start.Controls.Add(this.rfiLeftBanner);
			this.wzradFetchLicense_Start.InteriorPage = false;
			this.wzradFetchLicense_Start.Location = new Point(0, 0);
			this.wzradFetchLicense_Start.Name = "wzradFetchLicense_Start";
			this.wzradFetchLicense_Start.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Start.Size = new Size(462, 338);
			this.wzradFetchLicense_Start.Style.Class = "";
			this.wzradFetchLicense_Start.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Start.StyleMouseDown.Class = "";
			this.wzradFetchLicense_Start.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Start.StyleMouseOver.Class = "";
			this.wzradFetchLicense_Start.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Start.TabIndex = 7;
			this.wzradFetchLicense_Start.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_Start_AfterPageDisplayed);
			this.rtbLicenseTerms.AutoWordSelection = true;
			this.rtbLicenseTerms.BackColor = SystemColors.Window;
			this.rtbLicenseTerms.Font = new Font("Segoe UI", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.rtbLicenseTerms.InitialRtf = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(76325));
			this.rtbLicenseTerms.Location = new Point(195, 127);
			this.rtbLicenseTerms.Name = ResourceStrings.GetLocalizedString(76362);
			this.rtbLicenseTerms.SelectionIndent = 1;
			this.rtbLicenseTerms.SelectionUnderlineColor = RichTextBoxX.UnderlineColor.Black;
			this.rtbLicenseTerms.SelectionUnderlineStyle = RichTextBoxX.UnderlineStyle.Normal;
			this.rtbLicenseTerms.Size = new Size(253, 187);
			this.rtbLicenseTerms.TabIndex = 5;
			this.rtbLicenseTerms.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(76389));
			this.rtbLicenseTerms.WordWrap = true;
			this.cbxAcceptTerms.BackgroundStyle.Class = "";
			this.cbxAcceptTerms.BackgroundStyle.CornerType = eCornerType.Square;
			this.cbxAcceptTerms.FocusCuesEnabled = false;
			this.cbxAcceptTerms.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cbxAcceptTerms.Location = new Point(192, 314);
			this.cbxAcceptTerms.Name = ResourceStrings.GetLocalizedString(76426);
			this.cbxAcceptTerms.Size = new Size(254, 21);
			this.cbxAcceptTerms.Style = eDotNetBarStyle.StyleManagerControlled;
			this.cbxAcceptTerms.TabIndex = 1;
			this.cbxAcceptTerms.Text = ResourceStrings.GetLocalizedString(76465);
			this.cbxAcceptTerms.CheckedChanged += new EventHandler(this.cbxAcceptTerms_CheckedChanged);
			this.lblSplashFetchLicense.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblSplashFetchLicense.BackColor = Color.Transparent;
			this.lblSplashFetchLicense.BackgroundStyle.Class = "";
			this.lblSplashFetchLicense.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblSplashFetchLicense.Font = new Font("Segoe UI", 15.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblSplashFetchLicense.ForeColor = SystemColors.ControlText;
			this.lblSplashFetchLicense.Location = new Point(193, 21);
			this.lblSplashFetchLicense.Name = ResourceStrings.GetLocalizedString(213);
			this.lblSplashFetchLicense.Size = new Size(256, 35);
			this.lblSplashFetchLicense.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblSplashFetchLicense.TabIndex = 0;
			this.lblSplashFetchLicense.Text = ResourceStrings.GetLocalizedString(76538);
			this.lblFetchLicenseIntro.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFetchLicenseIntro.BackColor = Color.Transparent;
			this.lblFetchLicenseIntro.BackgroundStyle.Class = "";
			this.lblFetchLicenseIntro.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFetchLicenseIntro.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFetchLicenseIntro.ForeColor = SystemColors.ControlText;
			this.lblFetchLicenseIntro.Location = new Point(194, 56);
			this.lblFetchLicenseIntro.Name = ResourceStrings.GetLocalizedString(54903);
			this.lblFetchLicenseIntro.Size = new Size(255, 73);
			this.lblFetchLicenseIntro.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFetchLicenseIntro.TabIndex = 1;
			this.lblFetchLicenseIntro.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(76555));
			this.lblFetchLicenseIntro.WordWrap = true;
			this.rfiLeftBanner.BackgroundStyle.Class = "";
			this.rfiLeftBanner.BackgroundStyle.CornerType = eCornerType.Square;
			this.rfiLeftBanner.Image = (Image)componentResourceManager.GetObject(ResourceStrings.GetLocalizedString(257));
			this.rfiLeftBanner.Location = new Point(7, 21);
			this.rfiLeftBanner.Name = ResourceStrings.GetLocalizedString(302);
			this.rfiLeftBanner.Size = new Size(179, 314);
			this.rfiLeftBanner.TabIndex = 4;
			this.wzradFetchLicense_Details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_Details.AntiAlias = false;
			this.wzradFetchLicense_Details.BackColor = Color.Transparent;
			this.wzradFetchLicense_Details.Controls.Add(this.detailsNoteLabel);
			this.wzradFetchLicense_Details.Controls.Add(this.cbxDownloadFreeFallback);
			this.wzradFetchLicense_Details.Controls.Add(this.lblFreeDemoContact);
			this.wzradFetchLicense_Details.Controls.Add(this.keyInfoLabel);
			this.wzradFetchLicense_Details.Controls.Add(this.tbxConfirmEmailAddress);
			this.wzradFetchLicense_Details.Controls.Add(this.lblConfirmEmailAddress);
			this.wzradFetchLicense_Details.Controls.Add(this.detailsHeaderLabel);
			this.wzradFetchLicense_Details.Controls.Add(this.tbxProductKey);
			this.wzradFetchLicense_Details.Controls.Add(this.lblProductKey);
			this.wzradFetchLicense_Details.Controls.Add(this.tbxEmailAddress);
			this.wzradFetchLicense_Details.Controls.Add(this.lblEmailAddress);
			this.wzradFetchLicense_Details.Location = new Point(7, 72);
			this.wzradFetchLicense_Details.Name = ResourceStrings.GetLocalizedString(76578);
			this.wzradFetchLicense_Details.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Details.PageDescription = ResourceStrings.GetLocalizedString(76611);
			this.wzradFetchLicense_Details.PageTitle = ResourceStrings.GetLocalizedString(76899);
			this.wzradFetchLicense_Details.Size = new Size(448, 254);
			this.wzradFetchLicense_Details.Style.Class = "";
			this.wzradFetchLicense_Details.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Details.StyleMouseDown.Class = "";
			this.wzradFetchLicense_Details.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Details.StyleMouseOver.Class = "";
			this.wzradFetchLicense_Details.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Details.TabIndex = 8;
			this.wzradFetchLicense_Details.AfterPageHidden += new WizardPageChangeEventHandler(this.wzradFetchLicense_Details_AfterPageHidden);
			this.wzradFetchLicense_Details.NextButtonClick += new CancelEventHandler(this.wzradFetchLicense_Details_NextButtonClick);
			this.wzradFetchLicense_Details.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_Details_AfterPageDisplayed);
			this.detailsNoteLabel.BackColor = Color.Transparent;
			this.detailsNoteLabel.BackgroundStyle.Class = "";
			this.detailsNoteLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.detailsNoteLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.detailsNoteLabel.ForeColor = SystemColors.ControlText;
			this.detailsNoteLabel.Location = new Point(47, 238);
			this.detailsNoteLabel.Name = ResourceStrings.GetLocalizedString(2781);
			this.detailsNoteLabel.Size = new Size(377, 16);
			this.detailsNoteLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.detailsNoteLabel.TabIndex = 25;
			this.detailsNoteLabel.Text = ResourceStrings.GetLocalizedString(76948);
			this.detailsNoteLabel.WordWrap = true;
			this.cbxDownloadFreeFallback.BackgroundStyle.Class = "";
			this.cbxDownloadFreeFallback.BackgroundStyle.CornerType = eCornerType.Square;
			this.cbxDownloadFreeFallback.Checked = true;
			this.cbxDownloadFreeFallback.CheckState = CheckState.Checked;
			this.cbxDownloadFreeFallback.CheckValue = ResourceStrings.GetLocalizedString(60364);
			this.cbxDownloadFreeFallback.FocusCuesEnabled = false;
			this.cbxDownloadFreeFallback.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cbxDownloadFreeFallback.Location = new Point(28, 219);
			this.cbxDownloadFreeFallback.Name = ResourceStrings.GetLocalizedString(77088);
			this.cbxDownloadFreeFallback.Size = new Size(372, 22);
			this.cbxDownloadFreeFallback.Style = eDotNetBarStyle.StyleManagerControlled;
			this.cbxDownloadFreeFallback.TabIndex = 23;
			this.cbxDownloadFreeFallback.Text = ResourceStrings.GetLocalizedString(77115);
			this.cbxDownloadFreeFallback.CheckedChanged += new EventHandler(this.ValidateDetails);
			this.lblFreeDemoContact.AutoSize = true;
			this.lblFreeDemoContact.Enabled = false;
			this.lblFreeDemoContact.Location = new Point(25, 195);
			this.lblFreeDemoContact.Name = "lblFreeDemoContact";
			this.lblFreeDemoContact.Size = new Size(293, 13);
			this.lblFreeDemoContact.TabIndex = 22;
			this.lblFreeDemoContact.TabStop = true;
			this.lblFreeDemoContact.Text = ResourceStrings.GetLocalizedString(77298);
			this.lblFreeDemoContact.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ClickFreeVoucherWebsite);
			this.keyInfoLabel.BackColor = Color.Transparent;
			this.keyInfoLabel.BackgroundStyle.Class = "";
			this.keyInfoLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.keyInfoLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.keyInfoLabel.ForeColor = SystemColors.ControlText;
			this.keyInfoLabel.Location = new Point(28, 89);
			this.keyInfoLabel.Name = ResourceStrings.GetLocalizedString(691);
			this.keyInfoLabel.Size = new Size(393, 67);
			this.keyInfoLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.keyInfoLabel.TabIndex = 21;
			this.keyInfoLabel.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(77417));
			this.keyInfoLabel.WordWrap = true;
			this.tbxConfirmEmailAddress.Border.Class = ResourceStrings.GetLocalizedString(4506);
			this.tbxConfirmEmailAddress.Border.CornerType = eCornerType.Square;
			this.tbxConfirmEmailAddress.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.tbxConfirmEmailAddress.Location = new Point(234, 172);
			this.tbxConfirmEmailAddress.Name = ResourceStrings.GetLocalizedString(77442);
			this.tbxConfirmEmailAddress.Size = new Size(166, 20);
			this.tbxConfirmEmailAddress.TabIndex = 2;
			this.tbxConfirmEmailAddress.UseSystemPasswordChar = true;
			this.svrFetchLicense.SetValidator1(this.tbxConfirmEmailAddress, this.valEmailConfirm);
			this.tbxConfirmEmailAddress.TextChanged += new EventHandler(this.ValidateDetails);
			this.lblConfirmEmailAddress.BackgroundStyle.Class = "";
			this.lblConfirmEmailAddress.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblConfirmEmailAddress.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblConfirmEmailAddress.ForeColor = SystemColors.ControlText;
			this.lblConfirmEmailAddress.Location = new Point(234, 149);
			this.lblConfirmEmailAddress.Name = ResourceStrings.GetLocalizedString(3071);
			this.lblConfirmEmailAddress.Size = new Size(134, 23);
			this.lblConfirmEmailAddress.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblConfirmEmailAddress.TabIndex = 20;
			this.lblConfirmEmailAddress.Text = ResourceStrings.GetLocalizedString(77487);
			this.detailsHeaderLabel.BackColor = Color.Transparent;
			this.detailsHeaderLabel.BackgroundStyle.Class = "";
			this.detailsHeaderLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.detailsHeaderLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.detailsHeaderLabel.ForeColor = SystemColors.ControlText;
			this.detailsHeaderLabel.Location = new Point(28, 3);
			this.detailsHeaderLabel.Name = ResourceStrings.GetLocalizedString(77522);
			this.detailsHeaderLabel.Size = new Size(393, 34);
			this.detailsHeaderLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.detailsHeaderLabel.TabIndex = 18;
			this.detailsHeaderLabel.Text = ResourceStrings.GetLocalizedString(77535);
			this.detailsHeaderLabel.WordWrap = true;
			this.tbxProductKey.Border.Class = ResourceStrings.GetLocalizedString(4506);
			this.tbxProductKey.Border.CornerType = eCornerType.Square;
			this.tbxProductKey.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.tbxProductKey.Location = new Point(28, 57);
			this.tbxProductKey.Name = ResourceStrings.GetLocalizedString(77817);
			this.tbxProductKey.Size = new Size(174, 20);
			this.tbxProductKey.TabIndex = 0;
			this.svrFetchLicense.SetValidator1(this.tbxProductKey, this.valProductKey);
			this.tbxProductKey.TextChanged += new EventHandler(this.ValidateDetails);
			this.lblProductKey.BackgroundStyle.Class = "";
			this.lblProductKey.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblProductKey.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblProductKey.ForeColor = SystemColors.ControlText;
			this.lblProductKey.Location = new Point(28, 34);
			this.lblProductKey.Name = ResourceStrings.GetLocalizedString(786);
			this.lblProductKey.Size = new Size(78, 22);
			this.lblProductKey.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblProductKey.TabIndex = 10;
			this.lblProductKey.Text = ResourceStrings.GetLocalizedString(801);
			this.tbxEmailAddress.AllowDrop = true;
			this.tbxEmailAddress.Border.Class = ResourceStrings.GetLocalizedString(4506);
			this.tbxEmailAddress.Border.CornerType = eCornerType.Square;
			this.tbxEmailAddress.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.tbxEmailAddress.Location = new Point(28, 172);
			this.tbxEmailAddress.Name = ResourceStrings.GetLocalizedString(77842);
			this.tbxEmailAddress.Size = new Size(166, 20);
			this.tbxEmailAddress.TabIndex = 1;
			this.tbxEmailAddress.UseSystemPasswordChar = true;
			this.svrFetchLicense.SetValidator1(this.tbxEmailAddress, this.valEmailAddress);
			this.tbxEmailAddress.TextChanged += new EventHandler(this.ValidateDetails);
			this.lblEmailAddress.BackgroundStyle.Class = "";
			this.lblEmailAddress.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblEmailAddress.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblEmailAddress.ForeColor = SystemColors.ControlText;
			this.lblEmailAddress.Location = new Point(28, 149);
			this.lblEmailAddress.Name = ResourceStrings.GetLocalizedString(1476);
			this.lblEmailAddress.Size = new Size(89, 23);
			this.lblEmailAddress.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblEmailAddress.TabIndex = 2;
			this.lblEmailAddress.Text = ResourceStrings.GetLocalizedString(77873);
			this.wzradFetchLicense_Contacting.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_Contacting.AntiAlias = false;
			this.wzradFetchLicense_Contacting.BackButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Contacting.BackColor = Color.Transparent;
			this.wzradFetchLicense_Contacting.Controls.Add(this.lblContactingMessage);
			this.wzradFetchLicense_Contacting.Controls.Add(this.lblContactingTitle);
			this.wzradFetchLicense_Contacting.Controls.Add(this.pbSadKitty);
			this.wzradFetchLicense_Contacting.Controls.Add(this.choiceFooterLabel);
			this.wzradFetchLicense_Contacting.Location = new Point(7, 72);
			this.wzradFetchLicense_Contacting.Name = ResourceStrings.GetLocalizedString(77892);
			this.wzradFetchLicense_Contacting.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Contacting.PageDescription = ResourceStrings.GetLocalizedString(77935);
			this.wzradFetchLicense_Contacting.PageTitle = ResourceStrings.GetLocalizedString(78087);
			this.wzradFetchLicense_Contacting.Size = new Size(448, 254);
			this.wzradFetchLicense_Contacting.Style.Class = "";
			this.wzradFetchLicense_Contacting.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Contacting.StyleMouseDown.Class = "";
			this.wzradFetchLicense_Contacting.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Contacting.StyleMouseOver.Class = "";
			this.wzradFetchLicense_Contacting.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Contacting.TabIndex = 18;
			this.wzradFetchLicense_Contacting.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_Contacting_AfterPageDisplayed);
			this.lblContactingMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblContactingMessage.BackColor = Color.Transparent;
			this.lblContactingMessage.BackgroundStyle.Class = "";
			this.lblContactingMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblContactingMessage.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblContactingMessage.ForeColor = SystemColors.ControlText;
			this.lblContactingMessage.Location = new Point(29, 57);
			this.lblContactingMessage.Name = ResourceStrings.GetLocalizedString(78142);
			this.lblContactingMessage.Size = new Size(396, 69);
			this.lblContactingMessage.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblContactingMessage.TabIndex = 24;
			this.lblContactingMessage.Text = ResourceStrings.GetLocalizedString(78157);
			this.lblContactingMessage.TextLineAlignment = StringAlignment.Near;
			this.lblContactingMessage.WordWrap = true;
			this.lblContactingTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblContactingTitle.BackColor = Color.Transparent;
			this.lblContactingTitle.BackgroundStyle.Class = "";
			this.lblContactingTitle.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblContactingTitle.Font = new Font("Segoe UI", 16f);
			this.lblContactingTitle.ForeColor = SystemColors.ControlText;
			this.lblContactingTitle.Location = new Point(29, 12);
			this.lblContactingTitle.Name = ResourceStrings.GetLocalizedString(78403);
			this.lblContactingTitle.Size = new Size(398, 35);
			this.lblContactingTitle.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblContactingTitle.TabIndex = 22;
			this.lblContactingTitle.Text = ResourceStrings.GetLocalizedString(78418);
			this.pbSadKitty.BackgroundImageLayout = ImageLayout.Stretch;
			this.pbSadKitty.Location = new Point(198, 172);
			this.pbSadKitty.Name = "pbSadKitty";
			this.pbSadKitty.Size = new Size(50, 50);
			this.pbSadKitty.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbSadKitty.TabIndex = 6;
			this.pbSadKitty.TabStop = false;
			this.choiceFooterLabel.BackgroundStyle.Class = "";
			this.choiceFooterLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.choiceFooterLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.choiceFooterLabel.ForeColor = SystemColors.ControlText;
			this.choiceFooterLabel.Location = new Point(31, 225);
			this.choiceFooterLabel.Name = ResourceStrings.GetLocalizedString(78516);
			this.choiceFooterLabel.Size = new Size(384, 16);
			this.choiceFooterLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.choiceFooterLabel.TabIndex = 5;
			this.choiceFooterLabel.Text = ResourceStrings.GetLocalizedString(78531);
			this.choiceFooterLabel.TextAlignment = StringAlignment.Center;
			this.wzradFetchLicense_DownloadingThesaurus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_DownloadingThesaurus.AntiAlias = false;
			this.wzradFetchLicense_DownloadingThesaurus.BackButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_DownloadingThesaurus.BackColor = Color.Transparent;
			this.wzradFetchLicense_DownloadingThesaurus.Controls.Add(this.downloadTimeLabel);
			this.wzradFetchLicense_DownloadingThesaurus.Controls.Add(this.downloadDetailLabel);
			this.wzradFetchLicense_DownloadingThesaurus.Controls.Add(this.downloadProgressBar);
			this.wzradFetchLicense_DownloadingThesaurus.Controls.Add(this.downloadStatusLabel);
			this.wzradFetchLicense_DownloadingThesaurus.Location = new Point(7, 72);
			this.wzradFetchLicense_DownloadingThesaurus.Name = ResourceStrings.GetLocalizedString(78560);
			this.wzradFetchLicense_DownloadingThesaurus.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_DownloadingThesaurus.PageDescription = ResourceStrings.GetLocalizedString(78597);
			this.wzradFetchLicense_DownloadingThesaurus.PageTitle = ResourceStrings.GetLocalizedString(78819);
			this.wzradFetchLicense_DownloadingThesaurus.Size = new Size(448, 254);
			this.wzradFetchLicense_DownloadingThesaurus.Style.Class = "";
			this.wzradFetchLicense_DownloadingThesaurus.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingThesaurus.StyleMouseDown.Class = "";
			this.wzradFetchLicense_DownloadingThesaurus.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingThesaurus.StyleMouseOver.Class = "";
			this.wzradFetchLicense_DownloadingThesaurus.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingThesaurus.TabIndex = 11;
			this.wzradFetchLicense_DownloadingThesaurus.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_DownloadingThesaurus_AfterPageDisplayed);
			this.downloadTimeLabel.BackgroundStyle.Class = "";
			this.downloadTimeLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.downloadTimeLabel.ForeColor = SystemColors.ControlText;
			this.downloadTimeLabel.Location = new Point(216, 233);
			this.downloadTimeLabel.Name = ResourceStrings.GetLocalizedString(1791);
			this.downloadTimeLabel.Size = new Size(205, 20);
			this.downloadTimeLabel.TabIndex = 22;
			this.downloadDetailLabel.BackgroundStyle.Class = "";
			this.downloadDetailLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.downloadDetailLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.downloadDetailLabel.ForeColor = SystemColors.ControlText;
			this.downloadDetailLabel.Location = new Point(30, 233);
			this.downloadDetailLabel.Name = ResourceStrings.GetLocalizedString(1834);
			this.downloadDetailLabel.Size = new Size(199, 20);
			this.downloadDetailLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.downloadDetailLabel.TabIndex = 21;
			this.downloadDetailLabel.Text = ResourceStrings.GetLocalizedString(1867);
			this.downloadProgressBar.Location = new Point(30, 206);
			this.downloadProgressBar.Name = ResourceStrings.GetLocalizedString(1896);
			this.downloadProgressBar.Size = new Size(391, 24);
			this.downloadProgressBar.TabIndex = 20;
			this.downloadStatusLabel.BackColor = Color.Transparent;
			this.downloadStatusLabel.BackgroundStyle.Class = "";
			this.downloadStatusLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.downloadStatusLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.downloadStatusLabel.ForeColor = SystemColors.ControlText;
			this.downloadStatusLabel.Location = new Point(29, 12);
			this.downloadStatusLabel.Name = ResourceStrings.GetLocalizedString(78884);
			this.downloadStatusLabel.Size = new Size(394, 180);
			this.downloadStatusLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.downloadStatusLabel.TabIndex = 19;
			this.downloadStatusLabel.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(78899));
			this.downloadStatusLabel.TextLineAlignment = StringAlignment.Near;
			this.downloadStatusLabel.WordWrap = true;
			this.wzradFetchLicense_Finished.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_Finished.AntiAlias = false;
			this.wzradFetchLicense_Finished.BackButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Finished.BackColor = Color.Transparent;
			this.wzradFetchLicense_Finished.CancelButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_Finished.Controls.Add(this.successTitleLabel);
			this.wzradFetchLicense_Finished.Controls.Add(this.lblFinishedTitle);
			this.wzradFetchLicense_Finished.Controls.Add(this.lblFinishedMessage);
			this.wzradFetchLicense_Finished.FinishButtonEnabled = eWizardButtonState.Auto;
			this.wzradFetchLicense_Finished.InteriorPage = false;
			this.wzradFetchLicense_Finished.Location = new Point(0, 0);
			this.wzradFetchLicense_Finished.Name = ResourceStrings.GetLocalizedString(78924);
			this.wzradFetchLicense_Finished.Size = new Size(462, 338);
			this.wzradFetchLicense_Finished.Style.Class = "";
			this.wzradFetchLicense_Finished.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Finished.StyleMouseDown.Class = "";
			this.wzradFetchLicense_Finished.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Finished.StyleMouseOver.Class = "";
			this.wzradFetchLicense_Finished.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_Finished.TabIndex = 13;
			this.wzradFetchLicense_Finished.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_Finished_AfterPageDisplayed);
			this.successTitleLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.successTitleLabel.BackColor = Color.Transparent;
			this.successTitleLabel.BackgroundStyle.Class = "";
			this.successTitleLabel.BackgroundStyle.CornerType = eCornerType.Square;
			this.successTitleLabel.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.successTitleLabel.ForeColor = SystemColors.ControlText;
			this.successTitleLabel.Location = new Point(29, 294);
			this.successTitleLabel.Name = ResourceStrings.GetLocalizedString(78957);
			this.successTitleLabel.Size = new Size(151, 13);
			this.successTitleLabel.Style = eDotNetBarStyle.StyleManagerControlled;
			this.successTitleLabel.TabIndex = 9;
			this.successTitleLabel.Text = ResourceStrings.GetLocalizedString(78972);
			this.successTitleLabel.TextLineAlignment = StringAlignment.Near;
			this.successTitleLabel.WordWrap = true;
			this.lblFinishedTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFinishedTitle.BackColor = Color.Transparent;
			this.lblFinishedTitle.BackgroundStyle.Class = "";
			this.lblFinishedTitle.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFinishedTitle.Font = new Font("Segoe UI", 16f);
			this.lblFinishedTitle.ForeColor = SystemColors.ControlText;
			this.lblFinishedTitle.Location = new Point(29, 55);
			this.lblFinishedTitle.Name = ResourceStrings.GetLocalizedString(79025);
			this.lblFinishedTitle.Size = new Size(398, 35);
			this.lblFinishedTitle.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFinishedTitle.TabIndex = 7;
			this.lblFinishedTitle.Text = ResourceStrings.GetLocalizedString(79040);
			this.lblFinishedMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFinishedMessage.BackColor = Color.Transparent;
			this.lblFinishedMessage.BackgroundStyle.Class = "";
			this.lblFinishedMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFinishedMessage.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFinishedMessage.ForeColor = SystemColors.ControlText;
			this.lblFinishedMessage.Location = new Point(29, 100);
			this.lblFinishedMessage.Name = ResourceStrings.GetLocalizedString(79059);
			this.lblFinishedMessage.Size = new Size(396, 159);
			this.lblFinishedMessage.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFinishedMessage.TabIndex = 8;
			this.lblFinishedMessage.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79074));
			this.lblFinishedMessage.TextLineAlignment = StringAlignment.Near;
			this.lblFinishedMessage.WordWrap = true;
			this.wzradFetchLicense_ProductKeyError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_ProductKeyError.AntiAlias = false;
			this.wzradFetchLicense_ProductKeyError.BackColor = Color.Transparent;
			this.wzradFetchLicense_ProductKeyError.Controls.Add(this.lblProductKeyErrorTitle);
			this.wzradFetchLicense_ProductKeyError.Controls.Add(this.lblProductKeyErrorMessage);
			this.wzradFetchLicense_ProductKeyError.FinishButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ProductKeyError.InteriorPage = false;
			this.wzradFetchLicense_ProductKeyError.Location = new Point(0, 0);
			this.wzradFetchLicense_ProductKeyError.Name = "wzradFetchLicense_ProductKeyError";
			this.wzradFetchLicense_ProductKeyError.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ProductKeyError.Size = new Size(462, 338);
			this.wzradFetchLicense_ProductKeyError.Style.Class = "";
			this.wzradFetchLicense_ProductKeyError.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ProductKeyError.StyleMouseDown.Class = "";
			this.wzradFetchLicense_ProductKeyError.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ProductKeyError.StyleMouseOver.Class = "";
			this.wzradFetchLicense_ProductKeyError.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ProductKeyError.TabIndex = 15;
			this.wzradFetchLicense_ProductKeyError.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_ProductKeyError_AfterPageDisplayed);
			this.lblProductKeyErrorTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblProductKeyErrorTitle.BackColor = Color.Transparent;
			this.lblProductKeyErrorTitle.BackgroundStyle.Class = "";
			this.lblProductKeyErrorTitle.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblProductKeyErrorTitle.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblProductKeyErrorTitle.ForeColor = SystemColors.ControlText;
			this.lblProductKeyErrorTitle.Location = new Point(29, 100);
			this.lblProductKeyErrorTitle.Name = "lblProductKeyErrorTitle";
			this.lblProductKeyErrorTitle.Size = new Size(396, 159);
			this.lblProductKeyErrorTitle.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblProductKeyErrorTitle.TabIndex = 11;
			this.lblProductKeyErrorTitle.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79157));
			this.lblProductKeyErrorTitle.TextLineAlignment = StringAlignment.Near;
			this.lblProductKeyErrorTitle.WordWrap = true;
			this.lblProductKeyErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblProductKeyErrorMessage.BackColor = Color.Transparent;
			this.lblProductKeyErrorMessage.BackgroundStyle.Class = "";
			this.lblProductKeyErrorMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblProductKeyErrorMessage.Font = new Font("Segoe UI", 16f);
			this.lblProductKeyErrorMessage.ForeColor = SystemColors.ControlText;
			this.lblProductKeyErrorMessage.Location = new Point(29, 55);
			this.lblProductKeyErrorMessage.Name = "lblProductKeyErrorMessage";
			this.lblProductKeyErrorMessage.Size = new Size(398, 35);
			this.lblProductKeyErrorMessage.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblProductKeyErrorMessage.TabIndex = 10;
			this.lblProductKeyErrorMessage.Text = ResourceStrings.GetLocalizedString(79197);
			this.wzradFetchLicense_ConnectionError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_ConnectionError.AntiAlias = false;
			this.wzradFetchLicense_ConnectionError.BackColor = Color.Transparent;
			this.wzradFetchLicense_ConnectionError.Controls.Add(this.lblConnectionErrorTitle);
			this.wzradFetchLicense_ConnectionError.Controls.Add(this.lblConnectionErrorMessage);
			this.wzradFetchLicense_ConnectionError.FinishButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ConnectionError.InteriorPage = false;
			this.wzradFetchLicense_ConnectionError.Location = new Point(0, 0);
			this.wzradFetchLicense_ConnectionError.Name = "wzradFetchLicense_ConnectionError";
			this.wzradFetchLicense_ConnectionError.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ConnectionError.Size = new Size(462, 338);
			this.wzradFetchLicense_ConnectionError.Style.Class = "";
			this.wzradFetchLicense_ConnectionError.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ConnectionError.StyleMouseDown.Class = "";
			this.wzradFetchLicense_ConnectionError.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ConnectionError.StyleMouseOver.Class = "";
			this.wzradFetchLicense_ConnectionError.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ConnectionError.TabIndex = 16;
			this.wzradFetchLicense_ConnectionError.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_ConnectionError_AfterPageDisplayed);
			this.lblConnectionErrorTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblConnectionErrorTitle.BackColor = Color.Transparent;
			this.lblConnectionErrorTitle.BackgroundStyle.Class = "";
			this.lblConnectionErrorTitle.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblConnectionErrorTitle.Font = new Font("Segoe UI", 16f);
			this.lblConnectionErrorTitle.ForeColor = SystemColors.ControlText;
			this.lblConnectionErrorTitle.Location = new Point(29, 53);
			this.lblConnectionErrorTitle.Name = "lblMainSystemError1";
			this.lblConnectionErrorTitle.Size = new Size(398, 35);
			this.lblConnectionErrorTitle.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblConnectionErrorTitle.TabIndex = 21;
			this.lblConnectionErrorTitle.Text = ResourceStrings.GetLocalizedString(79332);
			this.lblConnectionErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblConnectionErrorMessage.BackColor = Color.Transparent;
			this.lblConnectionErrorMessage.BackgroundStyle.Class = "";
			this.lblConnectionErrorMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblConnectionErrorMessage.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblConnectionErrorMessage.ForeColor = SystemColors.ControlText;
			this.lblConnectionErrorMessage.Location = new Point(29, 98);
			this.lblConnectionErrorMessage.Name = "lblMainSystemError2";
			this.lblConnectionErrorMessage.Size = new Size(396, 159);
			this.lblConnectionErrorMessage.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblConnectionErrorMessage.TabIndex = 22;
			this.lblConnectionErrorMessage.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79370));
			this.lblConnectionErrorMessage.TextLineAlignment = StringAlignment.Near;
			this.lblConnectionErrorMessage.WordWrap = true;
			this.wzradFetchLicense_InterimFinished.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_InterimFinished.AntiAlias = false;
			this.wzradFetchLicense_InterimFinished.BackColor = Color.Transparent;
			this.wzradFetchLicense_InterimFinished.Controls.Add(this.lblFailedFreeVoucherVisit);
			this.wzradFetchLicense_InterimFinished.Controls.Add(this.lblFailedFreeVoucherError);
			this.wzradFetchLicense_InterimFinished.Controls.Add(this.lblFailedFreeVoucherHero);
			this.wzradFetchLicense_InterimFinished.InteriorPage = false;
			this.wzradFetchLicense_InterimFinished.Location = new Point(0, 0);
			this.wzradFetchLicense_InterimFinished.Name = "wzradFetchLicense_InterimFinished";
			this.wzradFetchLicense_InterimFinished.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_InterimFinished.Size = new Size(462, 338);
			this.wzradFetchLicense_InterimFinished.Style.Class = "";
			this.wzradFetchLicense_InterimFinished.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_InterimFinished.StyleMouseDown.Class = "";
			this.wzradFetchLicense_InterimFinished.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_InterimFinished.StyleMouseOver.Class = "";
			this.wzradFetchLicense_InterimFinished.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_InterimFinished.TabIndex = 23;
			this.wzradFetchLicense_InterimFinished.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_InterimFinished_AfterPageDisplayed);
			this.lblFailedFreeVoucherVisit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFailedFreeVoucherVisit.AutoSize = true;
			this.lblFailedFreeVoucherVisit.BackColor = Color.Transparent;
			this.lblFailedFreeVoucherVisit.Location = new Point(199, 168);
			this.lblFailedFreeVoucherVisit.Name = "lblFailedFreeVoucherVisit";
			this.lblFailedFreeVoucherVisit.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this.lblFailedFreeVoucherVisit.Size = new Size(29, 16);
			this.lblFailedFreeVoucherVisit.TabIndex = 30;
			this.lblFailedFreeVoucherVisit.TabStop = true;
			this.lblFailedFreeVoucherVisit.Tag = "";
			this.lblFailedFreeVoucherVisit.Text = "Visit:";
			this.lblFailedFreeVoucherVisit.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ClickFreeVoucherWebsite);
			this.lblFailedFreeVoucherError.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFailedFreeVoucherError.BackColor = Color.Transparent;
			this.lblFailedFreeVoucherError.BackgroundStyle.Class = "";
			this.lblFailedFreeVoucherError.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFailedFreeVoucherError.Font = new Font("Segoe UI", 16f);
			this.lblFailedFreeVoucherError.ForeColor = SystemColors.ControlText;
			this.lblFailedFreeVoucherError.Location = new Point(29, 53);
			this.lblFailedFreeVoucherError.Name = "lblFailedFreeVoucherError";
			this.lblFailedFreeVoucherError.Size = new Size(398, 35);
			this.lblFailedFreeVoucherError.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFailedFreeVoucherError.TabIndex = 28;
			this.lblFailedFreeVoucherError.Text = ResourceStrings.GetLocalizedString(79476);
			this.lblFailedFreeVoucherHero.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFailedFreeVoucherHero.BackColor = Color.Transparent;
			this.lblFailedFreeVoucherHero.BackgroundStyle.Class = "";
			this.lblFailedFreeVoucherHero.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFailedFreeVoucherHero.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFailedFreeVoucherHero.ForeColor = SystemColors.ControlText;
			this.lblFailedFreeVoucherHero.Location = new Point(29, 98);
			this.lblFailedFreeVoucherHero.Name = "lblFailedFreeVoucherHero";
			this.lblFailedFreeVoucherHero.Size = new Size(396, 159);
			this.lblFailedFreeVoucherHero.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFailedFreeVoucherHero.TabIndex = 29;
			this.lblFailedFreeVoucherHero.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79537));
			this.lblFailedFreeVoucherHero.TextLineAlignment = StringAlignment.Near;
			this.lblFailedFreeVoucherHero.WordWrap = true;
			this.wzradFetchLicense_ReceivingFreeVoucher.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_ReceivingFreeVoucher.AntiAlias = false;
			this.wzradFetchLicense_ReceivingFreeVoucher.BackButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ReceivingFreeVoucher.BackColor = Color.Transparent;
			this.wzradFetchLicense_ReceivingFreeVoucher.CancelButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ReceivingFreeVoucher.Controls.Add(this.lblFreeThesaurusVoucherMessage);
			this.wzradFetchLicense_ReceivingFreeVoucher.Controls.Add(this.lblFreeThesaurusVoucherHero);
			this.wzradFetchLicense_ReceivingFreeVoucher.FinishButtonEnabled = eWizardButtonState.Auto;
			this.wzradFetchLicense_ReceivingFreeVoucher.InteriorPage = false;
			this.wzradFetchLicense_ReceivingFreeVoucher.Location = new Point(0, 0);
			this.wzradFetchLicense_ReceivingFreeVoucher.Name = "wzradFetchLicense_ReceivingFreeVoucher";
			this.wzradFetchLicense_ReceivingFreeVoucher.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_ReceivingFreeVoucher.Size = new Size(462, 338);
			this.wzradFetchLicense_ReceivingFreeVoucher.Style.Class = "";
			this.wzradFetchLicense_ReceivingFreeVoucher.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ReceivingFreeVoucher.StyleMouseDown.Class = "";
			this.wzradFetchLicense_ReceivingFreeVoucher.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ReceivingFreeVoucher.StyleMouseOver.Class = "";
			this.wzradFetchLicense_ReceivingFreeVoucher.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_ReceivingFreeVoucher.TabIndex = 22;
			this.wzradFetchLicense_ReceivingFreeVoucher.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_ReceivingFreeVoucher_AfterPageDisplayed);
			this.lblFreeThesaurusVoucherMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFreeThesaurusVoucherMessage.BackColor = Color.Transparent;
			this.lblFreeThesaurusVoucherMessage.BackgroundStyle.Class = "";
			this.lblFreeThesaurusVoucherMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFreeThesaurusVoucherMessage.Font = new Font("Segoe UI", 16f);
			this.lblFreeThesaurusVoucherMessage.ForeColor = SystemColors.ControlText;
			this.lblFreeThesaurusVoucherMessage.Location = new Point(29, 53);
			this.lblFreeThesaurusVoucherMessage.Name = "lblFreeThesaurusVoucherMessage";
			this.lblFreeThesaurusVoucherMessage.Size = new Size(398, 35);
			this.lblFreeThesaurusVoucherMessage.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFreeThesaurusVoucherMessage.TabIndex = 24;
			this.lblFreeThesaurusVoucherMessage.Text = ResourceStrings.GetLocalizedString(79630);
			this.lblFreeThesaurusVoucherHero.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblFreeThesaurusVoucherHero.BackColor = Color.Transparent;
			this.lblFreeThesaurusVoucherHero.BackgroundStyle.Class = "";
			this.lblFreeThesaurusVoucherHero.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblFreeThesaurusVoucherHero.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFreeThesaurusVoucherHero.ForeColor = SystemColors.ControlText;
			this.lblFreeThesaurusVoucherHero.Location = new Point(29, 98);
			this.lblFreeThesaurusVoucherHero.Name = "lblFreeThesaurusVoucherHero";
			this.lblFreeThesaurusVoucherHero.Size = new Size(396, 159);
			this.lblFreeThesaurusVoucherHero.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblFreeThesaurusVoucherHero.TabIndex = 25;
			this.lblFreeThesaurusVoucherHero.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79682));
			this.lblFreeThesaurusVoucherHero.TextLineAlignment = StringAlignment.Near;
			this.lblFreeThesaurusVoucherHero.WordWrap = true;
			this.wzradFetchLicense_DownloadingFullThesaurus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.wzradFetchLicense_DownloadingFullThesaurus.AntiAlias = false;
			this.wzradFetchLicense_DownloadingFullThesaurus.BackButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_DownloadingFullThesaurus.BackColor = Color.Transparent;
			this.wzradFetchLicense_DownloadingFullThesaurus.CancelButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_DownloadingFullThesaurus.Controls.Add(this.lblDownloadFullThesaurusTitle);
			this.wzradFetchLicense_DownloadingFullThesaurus.Controls.Add(this.lblDownloadThesaurusProgress);
			this.wzradFetchLicense_DownloadingFullThesaurus.InteriorPage = false;
			this.wzradFetchLicense_DownloadingFullThesaurus.Location = new Point(0, 0);
			this.wzradFetchLicense_DownloadingFullThesaurus.Name = "wzradFetchLicense_DownloadingFullThesaurus";
			this.wzradFetchLicense_DownloadingFullThesaurus.NextButtonEnabled = eWizardButtonState.False;
			this.wzradFetchLicense_DownloadingFullThesaurus.Size = new Size(462, 338);
			this.wzradFetchLicense_DownloadingFullThesaurus.Style.Class = "";
			this.wzradFetchLicense_DownloadingFullThesaurus.Style.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingFullThesaurus.StyleMouseDown.Class = "";
			this.wzradFetchLicense_DownloadingFullThesaurus.StyleMouseDown.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingFullThesaurus.StyleMouseOver.Class = "";
			this.wzradFetchLicense_DownloadingFullThesaurus.StyleMouseOver.CornerType = eCornerType.Square;
			this.wzradFetchLicense_DownloadingFullThesaurus.TabIndex = 24;
			this.wzradFetchLicense_DownloadingFullThesaurus.AfterPageDisplayed += new WizardPageChangeEventHandler(this.wzradFetchLicense_DownloadingFullThesaurus_AfterPageDisplayed);
			this.lblDownloadFullThesaurusTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblDownloadFullThesaurusTitle.BackColor = Color.Transparent;
			this.lblDownloadFullThesaurusTitle.BackgroundStyle.Class = "";
			this.lblDownloadFullThesaurusTitle.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblDownloadFullThesaurusTitle.Font = new Font("Segoe UI", 16f);
			this.lblDownloadFullThesaurusTitle.ForeColor = SystemColors.ControlText;
			this.lblDownloadFullThesaurusTitle.Location = new Point(29, 53);
			this.lblDownloadFullThesaurusTitle.Name = "lblDownloadFullThesaurusTitle";
			this.lblDownloadFullThesaurusTitle.Size = new Size(398, 35);
			this.lblDownloadFullThesaurusTitle.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblDownloadFullThesaurusTitle.TabIndex = 26;
			this.lblDownloadFullThesaurusTitle.Text = ResourceStrings.GetLocalizedString(79756);
			this.lblDownloadThesaurusProgress.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblDownloadThesaurusProgress.BackColor = Color.Transparent;
			this.lblDownloadThesaurusProgress.BackgroundStyle.Class = "";
			this.lblDownloadThesaurusProgress.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblDownloadThesaurusProgress.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblDownloadThesaurusProgress.ForeColor = SystemColors.ControlText;
			this.lblDownloadThesaurusProgress.Location = new Point(29, 98);
			this.lblDownloadThesaurusProgress.Name = "lblDownloadThesaurusProgress";
			this.lblDownloadThesaurusProgress.Size = new Size(396, 180);
			this.lblDownloadThesaurusProgress.Style = eDotNetBarStyle.StyleManagerControlled;
			this.lblDownloadThesaurusProgress.TabIndex = 27;
			this.lblDownloadThesaurusProgress.Text = componentResourceManager.GetString(ResourceStrings.GetLocalizedString(79817));
			this.lblDownloadThesaurusProgress.TextLineAlignment = StringAlignment.Near;
			this.lblDownloadThesaurusProgress.WordWrap = true;
			this.svrFetchLicense.CancelValidatingOnControl = false;
			this.svrFetchLicense.ContainerControl = this;
			this.svrFetchLicense.ErrorProvider = this.ErrorProvider;
			this.svrFetchLicense.Highlighter = this.hlFetchLicense;
			this.svrFetchLicense.LicenseKey = ResourceStrings.GetLocalizedString(5504);
			this.svrFetchLicense.SteppedValidation = true;
			this.svrFetchLicense.ValidationType = eValidationType.Manual;
			this.valEmailConfirm.ControlToCompare = this.tbxEmailAddress;
			this.valEmailConfirm.ErrorMessage = ResourceStrings.GetLocalizedString(79842);
			this.valEmailConfirm.HighlightColor = eHighlightColor.Red;
			this.valProductKey.ErrorMessage = ResourceStrings.GetLocalizedString(79897);
			this.valProductKey.HighlightColor = eHighlightColor.Red;
			this.valProductKey.ValidationExpression = ResourceStrings.GetLocalizedString(79968);
			this.valEmailAddress.ErrorMessage = ResourceStrings.GetLocalizedString(80138);
			this.valEmailAddress.HighlightColor = eHighlightColor.Red;
			this.valEmailAddress.ValidationExpression = ResourceStrings.GetLocalizedString(80328);
			this.ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.ErrorProvider.ContainerControl = this;
			this.ErrorProvider.Icon = (Icon)componentResourceManager.GetObject(ResourceStrings.GetLocalizedString(80375));
			this.hlFetchLicense.ContainerControl = this;
			this.hlFetchLicense.LicenseKey = ResourceStrings.GetLocalizedString(5504);
			this.valEmailAddress_Mandatory.ErrorMessage = ResourceStrings.GetLocalizedString(80414);
			this.valEmailAddress_Mandatory.HighlightColor = eHighlightColor.Red;
			this.valEmailAddress_Mandatory.ValidationExpression = ResourceStrings.GetLocalizedString(80624);
			this.valTestEmail.ErrorMessage = ResourceStrings.GetLocalizedString(80669);
			this.valTestEmail.HighlightColor = eHighlightColor.Red;
			this.valTestEmail.ValidationExpression = ResourceStrings.GetLocalizedString(80738);
			this.valTestUnc.ErrorMessage = ResourceStrings.GetLocalizedString(80910);
			this.valTestUnc.HighlightColor = eHighlightColor.Red;
			this.valTestUnc.ValidationExpression = ResourceStrings.GetLocalizedString(80738);
			this.valProductKey_Mandatory.ErrorMessage = ResourceStrings.GetLocalizedString(80981);
			this.valProductKey_Mandatory.HighlightColor = eHighlightColor.Red;
			this.valProductKey_Mandatory.ValidationExpression = ResourceStrings.GetLocalizedString(81275);
			this.valProductKey_Email.ErrorMessage = ResourceStrings.GetLocalizedString(80414);
			this.valProductKey_Email.HighlightColor = eHighlightColor.Red;
			this.valProductKey_Email.ValidationExpression = ResourceStrings.GetLocalizedString(81390);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(462, 383);
			base.Controls.Add(this.wzradFetchLicense);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmRegistration";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Activate TalvoDex";
			this.wzradFetchLicense.ResumeLayout(false);
			this.wzradFetchLicense_Start.ResumeLayout(false);
			this.wzradFetchLicense_Details.ResumeLayout(false);
			this.wzradFetchLicense_Details.PerformLayout();
			this.wzradFetchLicense_Contacting.ResumeLayout(false);
			((ISupportInitialize)this.pbSadKitty).EndInit();
			this.wzradFetchLicense_DownloadingThesaurus.ResumeLayout(false);
			this.wzradFetchLicense_Finished.ResumeLayout(false);
			this.wzradFetchLicense_ProductKeyError.ResumeLayout(false);
			this.wzradFetchLicense_ConnectionError.ResumeLayout(false);
			this.wzradFetchLicense_InterimFinished.ResumeLayout(false);
			this.wzradFetchLicense_InterimFinished.PerformLayout();
			this.wzradFetchLicense_ReceivingFreeVoucher.ResumeLayout(false);
			this.wzradFetchLicense_DownloadingFullThesaurus.ResumeLayout(false);
			((ISupportInitialize)this.ErrorProvider).EndInit();
			base.ResumeLayout(false);
		}

		private void wzradFetchLicense_CancelButtonClick(object sender, CancelEventArgs e)
		{
			// Cancel ends the whole application, not just this form: the wizard closes, then the main
			// window closes through its own close path. Under Mono, Application.Exit() inside this
			// modal wizard would end only the wizard's loop and raise no FormClosed.
			this.Close();
			// BeginInvoke queues the main form's Close so it runs after this handler returns
			// rather than inside the wizard's event.
			frmRegistration.pNonGuiCallerForm.BeginInvoke(new MethodInvoker(frmRegistration.pNonGuiCallerForm.Close));
			this.svrFetchLicense.Enabled = false;
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, "Registration abandoned without completion.", true);
		}

		private void wzradFetchLicense_FinishButtonClick(object sender, CancelEventArgs e)
		{
			this.Close();
		}

		private void wzradFetchLicense_WizardPageChanging(object sender, WizardCancelPageChangeEventArgs e)
		{
			// Every page change clears validation marks and turns validation off;
			// Details_AfterPageDisplayed turns it back on when Details is shown.
			this.svrFetchLicense.ClearFailedValidations();
			this.svrFetchLicense.Enabled = false;
			if (e.PageChangeSource == eWizardPageChangeSource.BackButton)
			{
				// Back from these two pages skips Contacting and returns to Details; landing on
				// Contacting would start another license fetch, since its AfterPageDisplayed
				// launches a worker.
				if (e.OldPage == this.wzradFetchLicense_ConnectionError || e.OldPage == this.wzradFetchLicense_InterimFinished)
				{
					e.NewPage = this.wzradFetchLicense_Details;
				}
				return;
			}
			// Flags are tested in a fixed order and the first match wins. Bit 1 goes to Finished,
			// or to the download page when no valid thesaurus exists; then 8, 4, 2 and 16 each map
			// to one page, and no match goes to ProductKeyError. For example, 9 (1|8) routes by
			// bit 1, 12 (8|4) goes to ReceivingFreeVoucher, and 0 goes to ProductKeyError.
			if (e.OldPage == this.wzradFetchLicense_Contacting)
			{
				int licenseResult = (int)frmRegistration.pLicenseResult;
				if ((licenseResult & 1) == 1)
				{
					if (SCThesaurus.IsValidSCThesaurus)
					{
						e.NewPage = this.wzradFetchLicense_Finished;
					}
					else
					{
						e.NewPage = this.wzradFetchLicense_DownloadingThesaurus;
					}
				}
				else if ((licenseResult & 8) == 8)
				{
					e.NewPage = this.wzradFetchLicense_ReceivingFreeVoucher;
				}
				else if ((licenseResult & 4) == 4)
				{
					e.NewPage = this.wzradFetchLicense_InterimFinished;
				}
				else if ((licenseResult & 2) == 2)
				{
					e.NewPage = this.wzradFetchLicense_ConnectionError;
				}
				else if ((licenseResult & 16) == 16)
				{
					e.NewPage = this.wzradFetchLicense_DownloadingFullThesaurus;
				}
				else
				{
					e.NewPage = this.wzradFetchLicense_ProductKeyError;
				}
			}
			// Reached through NavigateNext from the download handlers, or from an immediate start
			// failure; pDownloadFailed chooses the error page.
			if (e.OldPage == this.wzradFetchLicense_DownloadingThesaurus)
			{
				if (frmRegistration.pDownloadFailed)
				{
					e.NewPage = this.wzradFetchLicense_ProductKeyError;
					frmRegistration.pDownloadFailed = false;
					return;
				}
				e.NewPage = this.wzradFetchLicense_Finished;
			}
		}

		private void wzradFetchLicense_Start_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, ResourceStrings.GetLocalizedString(81603), false);
		}

		private void cbxAcceptTerms_CheckedChanged(object sender, EventArgs e)
		{
			// Next on the Start page is usable only while the terms box is checked; Auto hands the
			// button state back to the wizard.
			if (this.cbxAcceptTerms.Checked)
			{
				this.wzradFetchLicense_Start.NextButtonEnabled = eWizardButtonState.Auto;
				return;
			}
			this.wzradFetchLicense_Start.NextButtonEnabled = eWizardButtonState.False;
		}

		private void wzradFetchLicense_Details_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, ResourceStrings.GetLocalizedString(81662), false);
			// Validation is enabled before prefilling, because setting the text below raises
			// TextChanged and runs ValidateDetails.
			this.svrFetchLicense.Enabled = true;
			// Saved values fill the boxes only when they are empty, so returning here through Back
			// keeps what the user typed.
			if (!String.IsNullOrEmpty(SessionManager.Current.SavedEmailAddress) && String.IsNullOrEmpty(this.tbxEmailAddress.Text))
			{
				this.tbxEmailAddress.Text = SessionManager.Current.EmailAddress;
				this.tbxConfirmEmailAddress.Text = SessionManager.Current.EmailAddress;
			}
			if (!String.IsNullOrEmpty(SessionManager.Current.ProductKey) && String.IsNullOrEmpty(this.tbxProductKey.Text))
			{
				this.tbxProductKey.Text = SessionManager.Current.ProductKey;
			}
		}

		private void wzradFetchLicense_Details_AfterPageHidden(object sender, WizardPageChangeEventArgs e)
		{
			this.svrFetchLicense.ClearFailedValidations();
			this.svrFetchLicense.Enabled = false;
		}

		private void wzradFetchLicense_Details_NextButtonClick(object sender, CancelEventArgs e)
		{
			// The key is logged as asterisks of its length, so a 20-character key becomes 20
			// asterisks. Both values come from the static fields, which hold the last input
			// ValidateDetails accepted.
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, String.Concat(ResourceStrings.GetLocalizedString(81719), new string('*', frmRegistration.pProductKey.Length), ResourceStrings.GetLocalizedString(81790), frmRegistration.pEmailAddress), false);
		}

		/// <summary>
		/// The demo link follows key validity alone, while Next needs a valid key, a valid email
		/// and a confirm box that matches it. An empty box counts as invalid without calling the
		/// validator. Only when all checks pass are the trimmed key, the email and the fallback
		/// choice copied to the static fields the worker uses.
		/// </summary>
		private void ValidateDetails(object sender, EventArgs e)
		{
			LinkLabel keyLink = this.lblFreeDemoContact;
			bool productKeyValid;
			if (String.IsNullOrEmpty(this.tbxProductKey.Text))
			{
				productKeyValid = false;
			}
			else
			{
				productKeyValid = this.svrFetchLicense.Validate(this.tbxProductKey);
			}
			keyLink.Enabled = productKeyValid;
			bool emailValid = false;
			if (!String.IsNullOrEmpty(this.tbxEmailAddress.Text))
			{
				emailValid = this.svrFetchLicense.Validate(this.tbxEmailAddress);
			}
			// The confirm check runs only after the email itself passed; an empty confirm box or a
			// failed email both leave emailValid false.
			if (!String.IsNullOrEmpty(this.tbxConfirmEmailAddress.Text) && emailValid)
			{
				emailValid = this.svrFetchLicense.Validate(this.tbxConfirmEmailAddress);
			}
			else
			{
				emailValid = false;
			}
			// lblFreeDemoContact.Enabled was just set to productKeyValid, so this tests the key
			// result.
			if (this.lblFreeDemoContact.Enabled && emailValid)
			{
				frmRegistration.pProductKey = this.tbxProductKey.Text.Trim();
				frmRegistration.pEmailAddress = this.tbxEmailAddress.Text;
				frmRegistration.pDownloadFallback = this.cbxDownloadFreeFallback.Checked;
				this.wzradFetchLicense_Details.NextButtonEnabled = eWizardButtonState.Auto;
				return;
			}
			this.wzradFetchLicense_Details.NextButtonEnabled = eWizardButtonState.False;
		}

		private void wzradFetchLicense_Contacting_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, ResourceStrings.GetLocalizedString(81811), false);
			// A new worker is made for each display. It is created on the UI thread, so
			// RunWorkerCompleted runs back on that thread, where NavigateNext can drive the
			// wizard.
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += new DoWorkEventHandler(this.FetchLicenseWorker_DoWork);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.FetchLicenseWorker_RunWorkerCompleted);
			backgroundWorker.RunWorkerAsync();
		}

		private void FetchLicenseWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a pool thread; it only sets static state and logs, and touches no controls.
			frmRegistration.pLicenseResult = LicenseManager.FetchLicense(frmRegistration.pProductKey, frmRegistration.pEmailAddress, frmRegistration.pDownloadFallback);
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Debug, String.Concat(new string[] { ResourceStrings.GetLocalizedString(81878), frmRegistration.pLicenseResult.ToString(), ResourceStrings.GetLocalizedString(81965), LicenseManager.StatusMessage, ResourceStrings.GetLocalizedString(892) }), false);
			// On any result other than Success, a second entry records whether
			// LicenseManager.IsServerReachable reports the server reachable.
			if (frmRegistration.pLicenseResult != FetchLicenseResult.Success)
			{
				frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Debug, String.Concat(ResourceStrings.GetLocalizedString(81968), (LicenseManager.IsServerReachable() ? ResourceStrings.GetLocalizedString(82068) : ResourceStrings.GetLocalizedString(82055))), false);
			}
		}

		private void FetchLicenseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Moving next from Contacting fires WizardPageChanging, which picks the real target
			// from pLicenseResult.
			this.wzradFetchLicense.NavigateNext();
		}

		private void wzradFetchLicense_DownloadingThesaurus_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, ResourceStrings.GetLocalizedString(82081), false);
			// Handlers attach to static SCThesaurus events. The complete and failed handlers each
			// detach all three, so repeated visits do not stack subscriptions.
			SCThesaurus.DownloadComplete += new DownloadCompleteEventHandler(this.HandleThesaurusDownloadComplete);
			SCThesaurus.DownloadFailed += new DownloadFailedEventHandler(this.HandleThesaurusDownloadFailed);
			SCThesaurus.PercentProgress += new ThesaurusDownloadProgressHandler(this.HandleThesaurusDownloadProgress);
			// A false return from GetFullThesaurus means the download did not start; NavigateNext
			// then leaves at once for the error page.
			frmRegistration.pDownloadFailed = !SCThesaurus.GetFullThesaurus();
			if (frmRegistration.pDownloadFailed)
			{
				this.wzradFetchLicense.NavigateNext();
			}
			// The timer starts after the download call and is shared with SCThesaurus.
			frmRegistration.pDownloadTimer = Stopwatch.StartNew();
			SCThesaurus.initialDownloadTimer = frmRegistration.pDownloadTimer;
		}

		private void HandleThesaurusDownloadProgress(object sender, ProgressArgs e)
		{
			// Percentages above 100 are ignored entirely.
			if (e.PercentComplete <= 100)
			{
				this.downloadProgressBar.Value = e.PercentComplete;
				this.downloadTimeLabel.Text = String.Concat(e.PercentComplete.ToString(), " % complete");
				// No estimate is shown below 5 percent, which also keeps the divisor from being
				// zero. The arithmetic is integer: 30000 ms at 25 percent gives 30000/25 = 1200,
				// times 75 is 90000, divided by 1000 is 90 seconds. 300000 ms at 60 percent gives
				// 200 seconds, which is over 120, so it shows 200/60 = 3 minutes.
				if (e.PercentComplete >= 5)
				{
					long secondsLeft = frmRegistration.pDownloadTimer.ElapsedMilliseconds / (long)e.PercentComplete * (long)(100 - e.PercentComplete) / (long)1000;
					if (secondsLeft <= (long)120)
					{
						LabelX labelX = this.downloadTimeLabel;
						labelX.Text = String.Concat(labelX.Text, " with ", secondsLeft.ToString(), " seconds left");
					}
					else
					{
						LabelX labelX1 = this.downloadTimeLabel;
						labelX1.Text = String.Concat(labelX1.Text, " with ", (secondsLeft / (long)60).ToString(), " minutes left");
					}
				}
			}
		}

		private void HandleThesaurusDownloadFailed(object sender, UpdateArgs e)
		{
			// Logs the failure, flags it for WizardPageChanging, detaches the handlers and moves
			// on, which lands on ProductKeyError.
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, String.Concat("frmRegistration failed to download thesaurus with exception ", e.Response.Result.ToString(), ResourceStrings.GetLocalizedString(892)), true);
			frmRegistration.pDownloadTimer.Stop();
			frmRegistration.pDownloadFailed = true;
			SCThesaurus.DownloadComplete -= new DownloadCompleteEventHandler(this.HandleThesaurusDownloadComplete);
			SCThesaurus.DownloadFailed -= new DownloadFailedEventHandler(this.HandleThesaurusDownloadFailed);
			SCThesaurus.PercentProgress -= new ThesaurusDownloadProgressHandler(this.HandleThesaurusDownloadProgress);
			this.wzradFetchLicense.NavigateNext();
		}

		private void HandleThesaurusDownloadComplete(object sender, UpdateArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Success, "Thesaurus download complete.", true);
			frmRegistration.pDownloadTimer.Stop();
			SCThesaurus.DownloadComplete -= new DownloadCompleteEventHandler(this.HandleThesaurusDownloadComplete);
			SCThesaurus.DownloadFailed -= new DownloadFailedEventHandler(this.HandleThesaurusDownloadFailed);
			SCThesaurus.PercentProgress -= new ThesaurusDownloadProgressHandler(this.HandleThesaurusDownloadProgress);
			this.downloadTimeLabel.Text = "";
			this.downloadDetailLabel.Text = "100% complete";
			// Downloaded updates are applied before navigating; with pDownloadFailed false, the
			// next page is Finished.
			SCThesaurus.UpdateStatistics updateStatistic = SCThesaurus.ApplyUpdates();
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Information, String.Concat("New statistics: ", updateStatistic.ToString()), false);
			this.wzradFetchLicense.NavigateNext();
		}

		private void wzradFetchLicense_Finished_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Success, ResourceStrings.GetLocalizedString(82413), true);
		}

		private void wzradFetchLicense_ProductKeyError_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, ResourceStrings.GetLocalizedString(82456), false);
		}

		private void wzradFetchLicense_ConnectionError_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, ResourceStrings.GetLocalizedString(82553), false);
		}

		private void wzradFetchLicense_ReceivingFreeVoucher_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, ResourceStrings.GetLocalizedString(82680), false);
		}

		private void wzradFetchLicense_InterimFinished_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, ResourceStrings.GetLocalizedString(82838), false);
		}

		private void wzradFetchLicense_DownloadingFullThesaurus_AfterPageDisplayed(object sender, WizardPageChangeEventArgs e)
		{
			frmRegistration.pNonGuiCallerForm.AddLogEntry("frmRegistration", LogMessageTypes.Error, ResourceStrings.GetLocalizedString(82961), false);
		}

		private void ClickFreeVoucherWebsite(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Both link labels call this with the last product key ValidateDetails accepted, not
			// the current text of the key box.
			LicenseManager.RequestKeyDetails(frmRegistration.pProductKey);
		}
	}
}
