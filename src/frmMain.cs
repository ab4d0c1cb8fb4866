/*
 * Builds the main ribbon window and brings it to a working state at startup, then releases its
 * component container when it is disposed. The constructor runs in a fixed order: it binds the
 * form, records the running version in a static field, shows a splash screen from a background
 * thread, creates the controls, and loads saved options from an XML file, falling back to defaults
 * on any failure. It then seeds two projects when none exist, applies the options, and restores
 * the saved layouts and window position. Last, it opens a pipe listener for commands from other
 * processes and closes the splash. The many fields hold the controls plus per-window state:
 * last-shown texts, flags and child forms.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Controls;
using TalvoDex.Support;
using System.Reflection;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using OpenNLP.Tools.Tokenize;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using TalvoDex.Thesaurus;
using DevComponents.Editors;
using TalvoDex.Properties;

namespace TalvoDex
{
  public sealed partial class frmMain : Office2007RibbonForm
  {
    #region Constants

    // File name of the user dictionary.

    private const string UserDictionaryPath = @"\userdictionary.xml";

    // File name of the settings file.

    private const string SettingsPath = @"\settings.xml";

    /// <summary>
    /// Both sizes go to the PipeListener constructor: the write size first, then the read size,
    /// then the read size again as an int. The cast is lossless because 512 fits easily in an int.
    /// </summary>
    private const uint ReadBufferSize = 512;
    private const uint WriteBufferSize = 512;

    /// <summary>
    /// 5000 ms is five seconds and 60000 ms is one minute; both are plain millisecond counts.
    /// </summary>
    private const int SplashDelayMs = 5000;
    private const int IdleTimeoutMs = 60000;

    private const string AppKey = "rapidSpin";

    #endregion 

    #region Declares

    /// <summary>
    /// Container for non-visual components owned by the form; Dispose releases it only when it is
    /// not null, so the form can be disposed even if it was never created.
    /// </summary>
    private IContainer Components;
    private RibbonControl RibbonControl;
    private RibbonPanel RibbonPanelHome;
    private RibbonPanel RibbonPanelView;
    private RibbonTabItem RibbonTabHome;
    private RibbonTabItem RibbonTabView;
    private Office2007StartButton StartButton;
    private ItemContainer appMenuContainer;
    private QatCustomizeItem QatCustomizeItem;
    private StyleManager StyleManager;
    private ButtonItem btnQatNew;
    private ButtonItem btnQatUndo;
    private ItemContainer ItemContainer02;
    private ItemContainer ItemContainer03;
    private ButtonItem btnMenuNew;
    private ButtonItem btnMenuOpen;
    private ButtonItem btnMenuPrint;
    private ButtonItem btnMenuPrintPreview;
    private ItemContainer recentDocumentsContainer;
    private ItemContainer ItemContainer05;
    private ButtonItem btnMenuPageSetup;
    private ButtonItem btnMenuProperties;
    private RibbonBar RibbonBarClipboard;
    private ButtonItem btnPaste;
    private ItemContainer ItemContainer06;
    private ButtonItem btnCut;
    private ButtonItem btnCopy;
    private RibbonPanel RibbonPanelTools;
    private RibbonTabItem RibbonTabTools;
    private Command cmdNewDocument;
    private TabStrip TabStrip;
    private ContextMenuBar ContextMenuBar;
    private ButtonItem btnPopupCut;
    private ButtonItem btnPopupCopy;
    private ButtonItem btnPopupPaste;
    private OpenFileDialog OpenFileDialog;
    private ButtonItem btnQatRedo;
    private RibbonBar RibbonBarFormat;
    private ItemContainer ItemContainer07;
    private ButtonItem btnNumbering;
    private ButtonItem btnBullets;
    private ItemContainer ItemContainer08;
    private ItemContainer ItemContainer09;
    private ButtonItem btnAlignLeft;
    private ButtonItem btnAlignCenter;
    private ButtonItem btnAlignRight;
    private ButtonItem btnAlignJustify;
    private ItemContainer ItemContainer10;
    private ItemContainer ItemContainer11;
    private ButtonItem btnBold;
    private ButtonItem btnItalic;
    private ButtonItem btnUnderline;
    private ItemContainer ItemContainer12;
    private ButtonItem btnOutdent;
    private ButtonItem btnIndent;
    private ButtonItem ButtonItem27;
    private ColorPickerDropDown colorTint;
    private Command Command02;
    private ButtonItem btnStyleBlue;
    private ButtonItem btnStyleSilver;
    private ButtonItem btnStyleBlack;
    /// <summary>
    /// Public, unlike almost every other control field here, so code outside this class can reach
    /// this menu directly.
    /// </summary>
    public ButtonItem popupDocsMenu;
    private Command cmdOpenDocument;
    private SaveFileDialog SaveFileDialog;
    private Command cmdRefreshDocuments;
    private LabelItem lblRecentDocuments;
    /// <summary>
    /// Fourteen fixed recent-document buttons, numbered 1 to 14; the constructor calls
    /// RebuildRecentDocumentItems after the options are loaded, so these slots exist before the
    /// recent list is applied to the menu.
    /// </summary>
    private ButtonItem btnRecentDocument1;
    private ButtonItem btnRecentDocument2;
    private ButtonItem btnRecentDocument3;
    private ButtonItem btnRecentDocument4;
    private ButtonItem btnRecentDocument5;
    private ButtonItem btnRecentDocument6;
    private ButtonItem btnRecentDocument7;
    private ButtonItem btnRecentDocument8;
    private ButtonItem btnRecentDocument9;
    private ButtonItem btnRecentDocument10;
    private ButtonItem btnRecentDocument11;
    private ButtonItem btnRecentDocument12;
    private ButtonItem btnRecentDocument13;
    private ButtonItem btnRecentDocument14;
    private ButtonItem btnMenuClearRecentDocuments;
    private ButtonItem btnMenuRefreshDocuments;
    private Command cmdClearRecentDocuments;
    private Command cmdHelpItem;
    private Command cmdPrintPreview;
    private Command cmdDocumentProperties;
    private ButtonItem btnPopupSelectAll;
    private LabelItem lblPopupHeading;
    private ButtonItem btnQatSave;
    private ButtonItem btnMenuSave;
    private ButtonItem btnMenuSaveAll;
    private Command cmdSave;
    private LabelItem lblStatusPosition;
    private LabelItem lblStatusCounts;
    private LabelItem lblStatusSpin;
    private ItemContainer ItemContainer13;
    private ButtonItem btnStatusViewEditor;
    private ButtonItem btnStatusViewOriginal;
    private ButtonItem btnStatusViewSpun;
    private LabelItem LabelItem06;
    private SliderItem SliderItem;
    private DockSite dockSiteLeft;
    private DockSite dockSiteRight;
    private DockSite DockSite03;
    private DockSite dockSiteBottom;
    private DockSite DockSite05;
    private DockSite DockSite06;
    private DockSite DockSite07;
    private DockSite dockSiteStatusBar;
    private DotNetBarManager DotNetBarManager;
    private Bar barSpinPanels;
    private PanelDockContainer panelQuickSpin;
    private ButtonX btnQuickSpinRateUp;
    private ButtonX btnQuickSpinNext;
    private ButtonX btnQuickSpinPrevious;
    private TextBoxX txtQuickSpinSynonym;
    private Label ContextLabel;
    private DockContainerItem dockQuickSpin;
    private Bar barStatus;
    private ButtonX btnQuickSpinAdd;
    private ButtonX btnModeWord;
    private ButtonX btnModeAll;
    private ButtonX btnModeSingle;
    private ButtonX btnModeWords;
    private PanelDockContainer panelDensity;
    private DockContainerItem dockDensity;
    private Command cmdDensityReport;
    private ButtonX btnCalculateDensity;
    private DataGridView gridDensity;
    private ComboItem ComboItem01;
    private ComboItem ComboItem02;
    private ComboItem ComboItem03;
    private ComboItem ComboItem04;
    private ComboItem ComboItem05;
    private ComboItem ComboItem06;
    private ComboItem ComboItem07;
    private ComboItem ComboItem08;
    private ComboItem ComboItem09;
    private ComboItem ComboItem10;
    private ComboItem ComboItem11;
    private ComboItem ComboItem12;
    private ComboItem ComboItem13;
    private ComboItem ComboItem14;
    private ComboItem ComboItem15;
    private ComboItem ComboItem16;
    private ComboItem ComboItem17;
    private ComboItem ComboItem18;
    private RibbonBar RibbonBarStyle;
    private ItemContainer ItemContainer14;
    private ButtonItem btnHelpMenu;
    private Command cmdAutoProofing;
    private Command cmdPageSetup;
    private Command cmdToggleOption;
    private Command cmdResetWorkspace;
    private Command cmdDictionary;
    private PanelDockContainer panelSynonyms;
    private DockContainerItem dockSynonyms;
    private ButtonX btnSynonymsNext;
    private ButtonX btnSynonymsPrevious;
    private TextBoxX replaceTextBox;
    private ListBoxX lstQuickSpin;
    private ButtonItem popupQuickSpinMenu;
    private ButtonItem btnQuickSpinFavorite;
    private ButtonItem btnQuickSpinAddSynonym;
    private LabelItem ContextWordItem;
    private ComboItem ComboItem19;
    private ComboItem ComboItem20;
    private ComboItem ComboItem21;
    private ComboItem ComboItem22;
    private ComboItem ComboItem23;
    private ComboItem ComboItem24;
    private RibbonBar RibbonBarColors;
    private ItemContainer ItemContainer15;
    private ColorPickerDropDown colorNoSynonym;
    private ColorPickerDropDown colorNoSpelling;
    private ItemContainer ItemContainer16;
    private ColorPickerDropDown colorHtmlTag;
    private ColorPickerDropDown colorSpinLevel1;
    private RibbonBar RibbonBarEditorFont;
    private ItemContainer ItemContainer17;
    private ComboBoxItem cboEditorFont;
    private ComboBoxItem cboEditorFontSize;
    private ComboItem ComboItem25;
    private ComboItem ComboItem26;
    private ComboItem ComboItem27;
    private ComboItem ComboItem28;
    private ComboItem ComboItem29;
    private ComboItem ComboItem30;
    private ComboItem ComboItem31;
    private ComboItem ComboItem32;
    private ComboItem ComboItem33;
    private ItemContainer ItemContainer18;
    private ColorPickerDropDown colorSpinLevel2;
    private ColorPickerDropDown colorSpinLevel3;
    private ColorPickerDropDown colorSpinLevel4;
    private ColorPickerDropDown colorNormalText;
    private RibbonBar RibbonBarQuickSynonyms;
    private ButtonItem btnShowQuality;
    private ItemContainer ItemContainer19;
    private ItemContainer ItemContainer20;
    private LabelItem LabelItem08;
    private ButtonItem btnShowFavorites;
    private LabelItem LabelItem09;
    private ItemContainer ItemContainer21;
    private ButtonItem btnSkipNonSynonyms;
    private LabelItem LabelItem10;
    private SuperTooltip SuperTooltip;
    private RibbonBar RibbonBarSpinning;
    private ItemContainer ItemContainer22;
    private ComboBoxItem cboDensityWordLength;
    private ComboItem ComboItem34;
    private ComboItem ComboItem35;
    private ComboItem ComboItem36;
    private ComboItem ComboItem37;
    private ComboItem ComboItem38;
    private ComboItem ComboItem39;
    private ItemContainer ItemContainer23;
    private ButtonItem btnShowWarnings;
    private LabelItem LabelItem11;
    private ComboItem ComboItem40;
    private ComboItem ComboItem41;
    private ComboItem ComboItem42;
    private ComboItem ComboItem43;
    private ComboItem ComboItem44;
    private ComboItem ComboItem45;
    private ItemContainer ItemContainer24;
    private ComboBoxItem cboMinSpinQuality;
    private Command cmdSynonymManager;
    private Command cmdProtectedWords;
    private Command cmdQuickSpinMenu;
    private Command cmdQuickSpinRateUp;
    private Command cmdQuickSpinAdd;
    private Command cmdTaggingImport;
    private Command cmdTaggingExport;
    private PanelDockContainer panelSentence;
    private DockContainerItem dockSentence;
    private Bar barParagraph;
    private ListBoxX lstSentenceSynonyms;
    private ButtonX AddSynonymButton;
    private ProgressBarItem ProgressBarItem;
    private ItemContainer ItemContainer25;
    private ButtonItem btnAutoUpdates;
    private LabelItem LabelItem12;
    /// <summary>
    /// Public so code outside the form can reach this command object, as with the two
    /// delimited-text commands further down.
    /// </summary>
    public Command appCommandApplyUpdates;
    private Command cmdTaggingManage;
    private Command cmdSpinFavorites;
    private Command cmdFind;
    private Command cmdReplace;
    private Command cmdSpinBest;
    private ButtonItem popupSynonymsMenu;
    private LabelItem lblSynonymsMenuHeading;
    private ButtonItem btnSynonymsMenuFind;
    private ButtonItem btnSynonymsMenuRemove;
    private Command cmdAddSentenceSynonym;
    private Command cmdRemoveSynonym;
    private Command cmdFindSynonym;
    private ButtonX ButtonX13;
    private ButtonX ButtonX14;
    private RibbonBar RibbonBarTagging;
    private ButtonItem btnTaggingImport;
    private ItemContainer ItemContainer26;
    private ButtonItem btnTaggingExport;
    private ButtonItem btnTaggingExportProject;
    private RibbonBar RibbonBarSpinAll;
    private ButtonItem btnSpinAll;
    private RibbonBar RibbonBarExport;
    private ButtonItem btnExport;
    private ButtonItem btnExportProfiles;
    private RibbonBar RibbonBarPublish;
    private ButtonItem btnPublishPrint;
    private ButtonItem btnDocumentInfo;
    private ButtonItem btnWordpressSites;
    private ButtonItem btnExportProject;
    private Command cmdSignatures;
    private Command cmdWordpressSites;
    private Command cmdWordpressPost;
    private Command cmdExportProject;
    private ColorPickerDropDown colorTag;
    private Command cmdExportProfiles;
    private Command cmdSpinDocuments;
    private Command cmdExport;
    private ColorPickerDropDown colorProtected;
    private Command cmdNewProject;
    private Command cmdDocumentInfo;
    private PanelDockContainer panelLog;
    private DataGridViewX gridLog;
    private ButtonX btnClearLog;
    private ButtonX btnLogErrors;
    private ButtonX btnLogWarnings;
    private ButtonX btnLogInformation;
    private Command cmdManageProjects;
    private Command cmdSelectProject;
    private DataGridViewImageColumn colLogIcon;
    private DataGridViewTextBoxColumn colLogDate;
    private DataGridViewTextBoxColumn colLogTime;
    private DataGridViewTextBoxColumn colLogMessage;
    private ButtonItem btnWordpressPost;
    private Command cmdPrint;
    private DockContainerItem dockLog;
    private Bar barLogPanels;
    private Label lblSentenceOriginal;
    private ButtonItem btnQuickSpinRemoveLearned;
    private ControlContainerItem ControlContainerItem;
    private RibbonBar RibbonBarPlagiarism;
    private ButtonItem btnCopyscape;
    private Command cmdOpenCopyscape;
    private PanelDockContainer panelParagraph;
    private DockContainerItem dockParagraph;
    private Label lblParagraphOriginal;
    private ListBoxX lstParagraphSynonyms;
    private ButtonX btnParagraphNext;
    private ButtonX btnParagraphPrevious;
    private ButtonX AddParagraphSynonymButton;
    private TextBoxX ParagraphTextBox;
    public Command appCommandNextDelimitedText;
    public Command appCommandPreviousDelimitedText;
    private ItemContainer ItemContainer27;
    private ButtonItem btnAutoLearn;
    private LabelItem LabelItem14;
    private ButtonItem btnHelp;
    private ButtonItem btnVideos;
    private ButtonItem btnSupport;
    private ButtonItem btnAffiliates;
    private ButtonItem btnRegister;
    private ButtonItem btnLicenseDetails;
    private ButtonItem btnAbout;
    private RibbonBar RibbonBarProofing;
    private ButtonItem btnProtectedWords;
    private ButtonItem btnAutoSpelling;
    private ButtonItem btnCheckWord;
    private ButtonItem btnSpelling;
    private ButtonItem btnDictionary;
    private ButtonItem btnAutoSynonyms;
    private ButtonItem btnSynonymWord;
    private ButtonItem btnSynonyms;
    private ButtonItem btnGetUpdates;
    private RibbonBar RibbonBarView;
    private ButtonItem btnViewEditor;
    private ButtonItem btnViewOriginal;
    private ButtonItem btnViewSpun;
    private RibbonBar RibbonBarSpin;
    private ButtonItem btnSpinFavorites;
    private ButtonItem btnSpinFavoritesAll;
    private ItemContainer ItemContainer28;
    private ButtonItem btnMultiSynonyms;
    private ButtonItem btnSpinDocument;
    private ButtonItem btnUpdates;
    private RibbonBar RibbonBarEditing;
    private ItemContainer ItemContainer29;
    private ButtonItem btnFind;
    private ButtonItem btnReplace;
    private ButtonItem btnHyperlink;
    private ButtonItem btnUndo;
    private ButtonItem btnRedo;
    private ButtonItem btnMarkSynonyms;
    private Command cmdMarkSynonyms;
    private RibbonPanel RibbonPanelOptions;
    private RibbonTabItem RibbonTabOptions;
    private RibbonBar RibbonBarGeneral;
    private ItemContainer ItemContainer30;
    private ButtonItem btnSynonymManager;
    private RibbonBar RibbonBarProjects;
    private ItemContainer ItemContainer31;
    private ButtonItem btnNewProject;
    private ButtonItem btnManageProjects;
    private ButtonItem btnSelectProject;
    private LabelItem lblStatusProject;
    private ButtonItem btnTags;
    private ButtonItem btnSignatures;
    private Command Command45;
    private Command cmdAddParagraphSynonym;
    private Command cmdUndo;
    private ItemContainer ItemContainer32;
    private ButtonItem btnShowProject;
    private LabelItem LabelItem16;
    private ButtonItem btnResetWorkspace;
    private LabelItem lblStatusTrial;
    private ButtonX btnSpinParagraphSynonym;
    private Command cmdSpinParagraphSynonym;
    private ButtonX btnSpinSentenceSynonym;
    private Command cmdSpinSentenceSynonym;
    private ButtonItem btnMenuSaveAs;
    private ButtonItem btnNoColoring;
    private LabelItem LabelItem18;
    private ButtonItem btnSpinBest;
    private ButtonItem btnSpinBestAll;
    private Command cmdMultiSynonyms;
    private RibbonPanel RibbonPanelPreview;
    private RibbonTabItem RibbonTabPreview;
    private RibbonTabItemGroup RibbonTabItemGroup;
    private RibbonBar RibbonBarPreviewFormat;
    private ButtonItem btnPreviewText;
    private ButtonItem btnPreviewHtml;
    private Command cmdPreviewFormat;
    private ButtonItem btnPreviewBrowser;
    private PictureBox PictureBox;

    /// <summary>
    /// This is shared by all instances and is set in the constructor. Version returns it.
    /// </summary>
    private static SCVersion AppVersion;

    /// <summary>
    /// Child forms kept as fields so the same instance can be reused while this form lives; none of
    /// them is created in the constructor body.
    /// </summary>
    private frmSearch SearchForm;
    private frmReplace ReplaceForm;
    private frmRegistration RegistrationForm;

    /// <summary>
    /// Created near the end of the constructor with this form as its first argument; its
    /// CommandReceived event is wired to HandlePipeCommand there.
    /// </summary>
    private PipeListener PipeListener;

    /// <summary>
    /// Assigned once in the constructor and kept for the form's lifetime; on .NET Framework,
    /// several Random objects created in quick succession can share a time-based seed and repeat
    /// the same sequence.
    /// </summary>
    private Random random;

    private DockContainerItem dockBeforeLog;
    /// <summary>
    /// These reference fields have no initializer and are not assigned in the constructor body, so
    /// any reader must allow for null until some other code sets them.
    /// </summary>
    private QualityRating lastQualityRating;
    private List<string> protectedKeywords;
    private Stopwatch Stopwatch01;
    private string lastKeywords;

    private bool wasLogBarAutoHidden;
    private bool isTintPicked;
    private bool IsLoaded;
    private bool IsRunning;
    private bool IsPaused;
    private bool IsCancelled;

    /// <summary>
    /// The three lists start as null, not empty, because they have no initializer; code that adds
    /// to them must create them first.
    /// </summary>
    private List<SpinRecord> SpinRecords;
    private List<ListBoxXRow> ListRows;
    private List<string> PreviousWords;

    private int quickSpinWordStart;
    private int quickSpinWordLength;
    private int sentencePanelStart;
    private int sentencePanelLength;
    private int sentenceSynonymStart;
    private int sentenceSynonymLength;
    private int paragraphSynonymStart;
    private int paragraphSynonymLength;

    private bool IsButtonsUpdating;
    private bool isFillingQuickSpinList;

    /// <summary>
    /// Starts as Windows7Blue, so a stored style is available even before any preview has saved
    /// one.
    /// </summary>
    private eStyle styleBeforePreview = eStyle.Windows7Blue;

    private Guid lastProject = Guid.Empty;

    private float lastZoomScale = -1f;

    /// <summary>
    /// These strings start empty rather than null, so comparisons, Length checks and concatenations
    /// on them work before any real value has been stored.
    /// </summary>
    private string LastQuickSpinText = "";
    private string lastSentenceSynonymText = "";
    private string lastSentencePanelText = "";
    private string lastParagraphSynonymText = "";
    private string CurrentWord = "";

    #endregion

    #region Constructor

    /// <summary>
    /// Runs on the UI thread and must finish all startup work before the window is shown; the
    /// splash screen covers the time spent in InitializeComponent and in loading options.
    /// </summary>
    public frmMain()
    {
      // Called first, before the version is read and before InitializeComponent creates any
      // control, so whatever it binds cannot depend on those controls yet.
      FormBinder.Bind(this);

      System.Version version = ExecutableLocator.GetEntryAssembly().GetName().Version;
      // AppVersion is static, so each new frmMain overwrites it; the fifth argument is a localized
      // string passed alongside the four numbers.
      AppVersion = new SCVersion(version.Major, version.Minor, version.Build, version.Revision, ResourceStrings.GetLocalizedString(54345));

      // The splash screen runs on its own thread so it can stay on screen while this thread is
      // busy building controls and reading the settings file.
      Thread splashThread = new Thread(new ThreadStart(SplashScreen.ShowSplashScreen));
      // A background thread does not keep the process alive, so if the main thread ends, the
      // splash thread cannot hold the application open.
      splashThread.IsBackground = true;
      splashThread.Start();

      // The two status updates bracket InitializeComponent, so the splash text changes once the
      // controls have been created.
      SplashScreen.UpdateSplashScreenStatus(ResourceStrings.GetLocalizedString(65));
      InitializeComponent();
      SplashScreen.UpdateSplashScreenStatus(ResourceStrings.GetLocalizedString(54364));

      // The serializer is built for the Options type, so the file's root element must match how
      // Options serializes or Deserialize throws.
      XmlSerializer serializer = new XmlSerializer(typeof(Options));
      try
      {
        // The path is the application data folder joined directly to a localized file name, with
        // no separator added here; the using block closes the reader even if deserialization
        // throws.
        using (TextReader reader = new StreamReader(AppConstants.AppDataFolder + ResourceStrings.GetLocalizedString(52825)))
        {
          // The assignment happens only after Deserialize returns, so a failed read leaves
          // Options.Instance holding whatever value it had before.
          Options.Instance = (Options)serializer.Deserialize(reader);
        }
      }
      catch
      {
        // The bare catch handles every failure alike, whether the file is missing, unreadable or
        // malformed, and resets the existing instance through RestoreDefaults(true) instead of
        // stopping startup.
        Options.Instance.RestoreDefaults(true);
      }

      // Checked after both the load and the fallback, so a first run with defaults and a saved
      // file with an empty project list both end up with exactly two projects.
      if (Options.Instance.Project.Projects.Count == 0)
      {
        // Each seeded project gets two localized strings and an empty third argument.
        Options.Instance.Project.Projects.Add(new ProjectDataOptions(ResourceStrings.GetLocalizedString(1263), ResourceStrings.GetLocalizedString(54407), ""));
        Options.Instance.Project.Projects.Add(new ProjectDataOptions(ResourceStrings.GetLocalizedString(1274), ResourceStrings.GetLocalizedString(54545), ""));
      }

      // Runs after the project check, so the applied options already include any seeded projects.
      OptionsApplier.Apply(Options.Instance);
      this.BindDocumentCommands(null);

      // Created here rather than at the field declaration, after the options have been applied.
      random = new Random();

      // The saved layouts, window position, style and option states are put back on the window.
      RibbonControl.QatLayout = Options.Instance.GUI.QATLayout;
      // The saved QAT and bar layouts can only be applied after InitializeComponent has built the
      // ribbon and bars, and after the options are loaded, since the layout strings come from
      // Options.Instance.GUI.
      DotNetBarManager.LayoutDefinition = Options.Instance.GUI.BarLayout;
      // Window position is restored before the form is shown, so the window opens where it was
      // saved instead of moving after it appears.
      Options.Instance.GUI.RestoreWindowPosition(this);
      // Pushes option values onto the controls after the layouts are restored, so the restored
      // layout cannot replace those control states afterwards.
      ApplyOptionsToControls();
      RebuildRecentDocumentItems();

      // Commands sent by other processes arrive through the pipe and run on this window's thread.
      PipeListener = new PipeListener(this, WriteBufferSize, ReadBufferSize, (int)ReadBufferSize, false);
      // Seven command names are registered in turn (load, save, close, spin, spin favorites, spin
      // export and exit), each taken from the resource strings, before the handler is attached.
      foreach (string command in new string[] { Resources.PipeCommandLoad, Resources.PipeCommandSave, Resources.PipeCommandClose, Resources.PipeCommandSpin, Resources.PipeCommandSpinFav, Resources.PipeCommandSpinExport, Resources.PipeCommandExit })
        PipeListener.RegisterCommand(command);
      // HandlePipeCommand is subscribed only after every command name is registered.
      PipeListener.CommandReceived += new PipeListener.ListenerEventHandler(HandlePipeCommand);

      // Closed as the final step, after the pipe listener is set up, so the splash stays visible
      // through all of the startup work above.
      SplashScreen.CloseSplashScreen();
    }

    #endregion

    #region Deconstructor

    /// <summary>
    /// The usual dispose pattern: owned components are released only when disposing is true,
    /// meaning a call through Dispose rather than a finalizer, and base.Dispose runs in both cases
    /// so the base form can release its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (Components != null) Components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion
  }
}
