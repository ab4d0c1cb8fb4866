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
    /// Buffer sizes are unsigned counts of 512 each, so they can never be negative.
    /// </summary>
    private const uint ReadBufferSize = 512;
    private const uint WriteBufferSize = 512;

    /// <summary>
    /// 5000 ms is 5 seconds.
    /// </summary>
    private const int SplashDelayMs = 5000;
    /// <summary>
    /// 60000 ms is one minute.
    /// </summary>
    private const int IdleTimeoutMs = 60000;

    private const string AppKey = "rapidSpin";

    #endregion 

    #region Declares

    private IContainer Components;
    private RibbonControl RibbonControl;
    private RibbonPanel RibbonPanelHome;
    private RibbonPanel RibbonPanelView;
    private RibbonTabItem RibbonTabHome;
    private RibbonTabItem RibbonTabView;
    private Office2007StartButton StartButton;
    private ItemContainer ItemContainer01;
    private QatCustomizeItem QatCustomizeItem;
    private StyleManager StyleManager;
    private ButtonItem ButtonItem01;
    private ButtonItem ButtonItem02;
    private ItemContainer ItemContainer02;
    private ItemContainer ItemContainer03;
    private ButtonItem ButtonItem03;
    private ButtonItem ButtonItem04;
    private ButtonItem ButtonItem05;
    private ButtonItem ButtonItem06;
    private ItemContainer ItemContainer04;
    private ItemContainer ItemContainer05;
    private ButtonItem ButtonItem07;
    private ButtonItem ButtonItem08;
    private RibbonBar RibbonBar01;
    private ButtonItem ButtonItem09;
    private ItemContainer ItemContainer06;
    private ButtonItem ButtonItem10;
    private ButtonItem ButtonItem11;
    private RibbonPanel RibbonPanel03;
    private RibbonTabItem RibbonTabItem03;
    private Command Command01;
    private TabStrip TabStrip;
    private ContextMenuBar ContextMenuBar;
    private ButtonItem ButtonItem12;
    private ButtonItem ButtonItem13;
    private ButtonItem ButtonItem14;
    private OpenFileDialog OpenFileDialog;
    private ButtonItem ButtonItem15;
    private RibbonBar RibbonBar02;
    private ItemContainer ItemContainer07;
    private ButtonItem ButtonItem16;
    private ButtonItem ButtonItem17;
    private ItemContainer ItemContainer08;
    private ItemContainer ItemContainer09;
    private ButtonItem ButtonItem18;
    private ButtonItem ButtonItem19;
    private ButtonItem ButtonItem20;
    private ButtonItem ButtonItem21;
    private ItemContainer ItemContainer10;
    private ItemContainer ItemContainer11;
    private ButtonItem ButtonItem22;
    private ButtonItem ButtonItem23;
    private ButtonItem ButtonItem24;
    private ItemContainer ItemContainer12;
    private ButtonItem ButtonItem25;
    private ButtonItem ButtonItem26;
    private ButtonItem ButtonItem27;
    private ColorPickerDropDown ColorPickerDropDown01;
    private Command Command02;
    private ButtonItem ButtonItem28;
    private ButtonItem ButtonItem29;
    private ButtonItem ButtonItem30;
    public ButtonItem popupDocsMenu;
    private Command Command03;
    private SaveFileDialog SaveFileDialog;
    private Command Command04;
    private LabelItem LabelItem01;
    private ButtonItem ButtonItem31;
    private ButtonItem ButtonItem32;
    private ButtonItem ButtonItem33;
    private ButtonItem ButtonItem34;
    private ButtonItem ButtonItem35;
    private ButtonItem ButtonItem36;
    private ButtonItem ButtonItem37;
    private ButtonItem ButtonItem38;
    private ButtonItem ButtonItem39;
    private ButtonItem ButtonItem40;
    private ButtonItem ButtonItem41;
    private ButtonItem ButtonItem42;
    private ButtonItem ButtonItem43;
    private ButtonItem ButtonItem44;
    private ButtonItem ButtonItem45;
    private ButtonItem ButtonItem46;
    private Command Command05;
    private Command Command06;
    private Command Command07;
    private Command Command08;
    private ButtonItem ButtonItem47;
    private LabelItem LabelItem02;
    private ButtonItem ButtonItem48;
    private ButtonItem ButtonItem49;
    private ButtonItem ButtonItem50;
    private Command Command09;
    private LabelItem LabelItem03;
    private LabelItem LabelItem04;
    private LabelItem LabelItem05;
    private ItemContainer ItemContainer13;
    private ButtonItem ButtonItem51;
    private ButtonItem ButtonItem52;
    private ButtonItem ButtonItem53;
    private LabelItem LabelItem06;
    private SliderItem SliderItem;
    private DockSite DockSite01;
    private DockSite DockSite02;
    private DockSite DockSite03;
    private DockSite DockSite04;
    private DockSite DockSite05;
    private DockSite DockSite06;
    private DockSite DockSite07;
    private DockSite DockSite08;
    private DotNetBarManager DotNetBarManager;
    private Bar Bar01;
    private PanelDockContainer PanelDockContainer01;
    private ButtonX ButtonX01;
    private ButtonX ButtonX02;
    private ButtonX ButtonX03;
    private TextBoxX FilterTextBox;
    private Label ContextLabel;
    private DockContainerItem DockContainerItem01;
    private Bar Bar02;
    private ButtonX ApplyButton;
    private ButtonX ButtonX05;
    private ButtonX ButtonX06;
    private ButtonX AddButton;
    private ButtonX ButtonX08;
    private PanelDockContainer PanelDockContainer02;
    private DockContainerItem DockContainerItem02;
    private Command Command10;
    private ButtonX ButtonX09;
    private DataGridView DataGridView01;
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
    private RibbonBar RibbonBar03;
    private ItemContainer ItemContainer14;
    private ButtonItem ButtonItem54;
    private Command Command11;
    private Command Command12;
    private Command Command13;
    private Command Command14;
    private Command Command15;
    private PanelDockContainer PanelDockContainer03;
    private DockContainerItem DockContainerItem03;
    private ButtonX ButtonX10;
    private ButtonX ButtonX11;
    private TextBoxX replaceTextBox;
    private ListBoxX ListBoxX01;
    private ButtonItem ButtonItem55;
    private ButtonItem ButtonItem56;
    private ButtonItem ButtonItem57;
    private LabelItem ContextWordItem;
    private ComboItem ComboItem19;
    private ComboItem ComboItem20;
    private ComboItem ComboItem21;
    private ComboItem ComboItem22;
    private ComboItem ComboItem23;
    private ComboItem ComboItem24;
    private RibbonBar RibbonBar04;
    private ItemContainer ItemContainer15;
    private ColorPickerDropDown ColorPickerDropDown02;
    private ColorPickerDropDown ColorPickerDropDown03;
    private ItemContainer ItemContainer16;
    private ColorPickerDropDown ColorPickerDropDown04;
    private ColorPickerDropDown ColorPickerDropDown05;
    private RibbonBar RibbonBar05;
    private ItemContainer ItemContainer17;
    private ComboBoxItem ComboBoxItem01;
    private ComboBoxItem ComboBoxItem02;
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
    private ColorPickerDropDown ColorPickerDropDown06;
    private ColorPickerDropDown ColorPickerDropDown07;
    private ColorPickerDropDown ColorPickerDropDown08;
    private ColorPickerDropDown ColorPickerDropDown09;
    private RibbonBar RibbonBar06;
    private ButtonItem ButtonItem58;
    private ItemContainer ItemContainer19;
    private ItemContainer ItemContainer20;
    private LabelItem LabelItem08;
    private ButtonItem ButtonItem59;
    private LabelItem LabelItem09;
    private ItemContainer ItemContainer21;
    private ButtonItem ButtonItem60;
    private LabelItem LabelItem10;
    private SuperTooltip SuperTooltip;
    private RibbonBar RibbonBar07;
    private ItemContainer ItemContainer22;
    private ComboBoxItem ComboBoxItem03;
    private ComboItem ComboItem34;
    private ComboItem ComboItem35;
    private ComboItem ComboItem36;
    private ComboItem ComboItem37;
    private ComboItem ComboItem38;
    private ComboItem ComboItem39;
    private ItemContainer ItemContainer23;
    private ButtonItem ButtonItem61;
    private LabelItem LabelItem11;
    private ComboItem ComboItem40;
    private ComboItem ComboItem41;
    private ComboItem ComboItem42;
    private ComboItem ComboItem43;
    private ComboItem ComboItem44;
    private ComboItem ComboItem45;
    private ItemContainer ItemContainer24;
    private ComboBoxItem ComboBoxItem04;
    private Command Command16;
    private Command Command17;
    private Command Command18;
    private Command Command19;
    private Command Command20;
    private Command Command21;
    private Command Command22;
    private PanelDockContainer PanelDockContainer04;
    private DockContainerItem DockContainerItem04;
    private Bar Bar03;
    private ListBoxX ListBoxX02;
    private ButtonX AddSynonymButton;
    private ProgressBarItem ProgressBarItem;
    private ItemContainer ItemContainer25;
    private ButtonItem ButtonItem62;
    private LabelItem LabelItem12;
    public Command appCommandApplyUpdates;
    private Command Command23;
    private Command Command24;
    private Command Command25;
    private Command Command26;
    private Command Command27;
    private ButtonItem ButtonItem63;
    private LabelItem LabelItem13;
    private ButtonItem ButtonItem64;
    private ButtonItem ButtonItem65;
    private Command Command28;
    private Command Command29;
    private Command Command30;
    private ButtonX ButtonX13;
    private ButtonX ButtonX14;
    private RibbonBar RibbonBar08;
    private ButtonItem ButtonItem66;
    private ItemContainer ItemContainer26;
    private ButtonItem ButtonItem67;
    private ButtonItem ButtonItem68;
    private RibbonBar RibbonBar09;
    private ButtonItem ButtonItem69;
    private RibbonBar RibbonBar10;
    private ButtonItem ButtonItem70;
    private ButtonItem ButtonItem71;
    private RibbonBar RibbonBar11;
    private ButtonItem ButtonItem72;
    private ButtonItem ButtonItem73;
    private ButtonItem ButtonItem74;
    private ButtonItem ButtonItem75;
    private Command Command31;
    private Command Command32;
    private Command Command33;
    private Command Command34;
    private ColorPickerDropDown ColorPickerDropDown10;
    private Command Command35;
    private Command Command36;
    private Command Command37;
    private ColorPickerDropDown ColorPickerDropDown11;
    private Command Command38;
    private Command Command39;
    private PanelDockContainer PanelDockContainer05;
    private DataGridViewX DataGridViewX;
    private ButtonX ButtonX15;
    private ButtonX ButtonX16;
    private ButtonX ButtonX17;
    private ButtonX ButtonX18;
    private Command Command40;
    private Command Command41;
    private DataGridViewImageColumn ImageColumn;
    private DataGridViewTextBoxColumn TextColumn01;
    private DataGridViewTextBoxColumn TextColumn02;
    private DataGridViewTextBoxColumn TextColumn03;
    private ButtonItem ButtonItem76;
    private Command Command42;
    private DockContainerItem DockContainerItem05;
    private Bar Bar04;
    private Label Label02;
    private ButtonItem ButtonItem77;
    private ControlContainerItem ControlContainerItem;
    private RibbonBar RibbonBar12;
    private ButtonItem ButtonItem78;
    private Command Command43;
    private PanelDockContainer PanelDockContainer06;
    private DockContainerItem DockContainerItem06;
    private Label Label03;
    private ListBoxX ListBoxX03;
    private ButtonX ButtonX19;
    private ButtonX ButtonX20;
    private ButtonX AddParagraphSynonymButton;
    private TextBoxX ParagraphTextBox;
    public Command appCommandNextDelimitedText;
    public Command appCommandPreviousDelimitedText;
    private ItemContainer ItemContainer27;
    private ButtonItem ButtonItem79;
    private LabelItem LabelItem14;
    private ButtonItem ButtonItem80;
    private ButtonItem ButtonItem81;
    private ButtonItem ButtonItem82;
    private ButtonItem ButtonItem83;
    private ButtonItem ButtonItem84;
    private ButtonItem ButtonItem85;
    private ButtonItem ButtonItem86;
    private RibbonBar RibbonBar13;
    private ButtonItem ButtonItem87;
    private ButtonItem ButtonItem88;
    private ButtonItem ButtonItem89;
    private ButtonItem ButtonItem90;
    private ButtonItem ButtonItem91;
    private ButtonItem ButtonItem92;
    private ButtonItem ButtonItem93;
    private ButtonItem ButtonItem94;
    private ButtonItem ButtonItem95;
    private RibbonBar RibbonBar14;
    private ButtonItem ButtonItem96;
    private ButtonItem ButtonItem97;
    private ButtonItem ButtonItem98;
    private RibbonBar RibbonBar15;
    private ButtonItem ButtonItem99;
    private ButtonItem ButtonItem100;
    private ItemContainer ItemContainer28;
    private ButtonItem ButtonItem101;
    private ButtonItem ButtonItem102;
    private ButtonItem ButtonItem103;
    private RibbonBar RibbonBar16;
    private ItemContainer ItemContainer29;
    private ButtonItem ButtonItem104;
    private ButtonItem ButtonItem105;
    private ButtonItem ButtonItem106;
    private ButtonItem ButtonItem107;
    private ButtonItem ButtonItem108;
    private ButtonItem ButtonItem109;
    private Command Command44;
    private RibbonPanel RibbonPanel04;
    private RibbonTabItem RibbonTabItem04;
    private RibbonBar RibbonBar17;
    private ItemContainer ItemContainer30;
    private ButtonItem ButtonItem110;
    private RibbonBar RibbonBar18;
    private ItemContainer ItemContainer31;
    private ButtonItem ButtonItem111;
    private ButtonItem ButtonItem112;
    private ButtonItem ButtonItem113;
    private LabelItem LabelItem15;
    private ButtonItem ButtonItem114;
    private ButtonItem ButtonItem115;
    private Command Command45;
    private Command Command46;
    private Command Command47;
    private ItemContainer ItemContainer32;
    private ButtonItem ButtonItem116;
    private LabelItem LabelItem16;
    private ButtonItem ButtonItem117;
    private LabelItem LabelItem17;
    private ButtonX ButtonX22;
    private Command Command48;
    private ButtonX ButtonX23;
    private Command Command49;
    private ButtonItem ButtonItem118;
    private ButtonItem ButtonItem119;
    private LabelItem LabelItem18;
    private ButtonItem ButtonItem120;
    private ButtonItem ButtonItem121;
    private Command Command50;
    private RibbonPanel RibbonPanel05;
    private RibbonTabItem RibbonTabItem05;
    private RibbonTabItemGroup RibbonTabItemGroup;
    private RibbonBar RibbonBar19;
    private ButtonItem ButtonItem122;
    private ButtonItem ButtonItem123;
    private Command Command51;
    private ButtonItem ButtonItem124;
    private PictureBox PictureBox;

    /// <summary>
    /// This is shared by all instances and is set in the constructor. Version returns it.
    /// </summary>
    private static SCVersion AppVersion;

    private frmSearch SearchForm;
    private frmReplace ReplaceForm;
    private frmRegistration RegistrationForm;

    private PipeListener PipeListener;

    private Random random;

    private DockContainerItem DockContainerItem07;
    private QualityRating QualityRating;
    private List<string> WordList;
    private Stopwatch Stopwatch01;
    private string SelectedFilePath;

    private bool IsBusy;
    private bool IsDirty;
    private bool IsLoaded;
    private bool IsRunning;
    private bool IsPaused;
    private bool IsCancelled;

    private List<SpinRecord> SpinRecords;
    private List<ListBoxXRow> ListRows;
    private List<string> PreviousWords;

    private int Counter01;
    private int Counter02;
    private int Counter03;
    private int Counter04;
    private int Counter05;
    private int Counter06;
    private int Counter07;
    private int Counter08;

    private bool IsButtonsUpdating;
    private bool IsEnabled02;

    private eStyle DisplayStyle = eStyle.Windows7Blue;

    private Guid EmptyGuid = Guid.Empty;

    /// <summary>
    /// Starts at -1, outside any ratio a division of non-negative counts gives, so it can be told
    /// apart from a computed value.
    /// </summary>
    private float Ratio = -1f;

    /// <summary>
    /// These text fields start empty rather than null.
    /// </summary>
    private string LastQuickSpinText = "";
    private string TextValue02 = "";
    private string TextValue03 = "";
    private string TextValue04 = "";
    private string CurrentWord = "";

    #endregion

    #region Constructor

    public frmMain()
    {
      FormBinder.Bind(this);

      // The version comes from the entry assembly, not the assembly holding this form. It has four
      // parts: major, minor, build and revision.
      System.Version version = ExecutableLocator.GetEntryAssembly().GetName().Version;
      // AppVersion is static, so every frmMain instance overwrites the same value with the same
      // data.
      AppVersion = new SCVersion(version.Major, version.Minor, version.Build, version.Revision, ResourceStrings.GetLocalizedString(54345));

      // The splash screen runs on its own background thread so it can show while the form is still
      // being built. Being a background thread, it never keeps the process alive after the main
      // window closes.
      Thread splashThread = new Thread(new ThreadStart(SplashScreen.ShowSplashScreen));
      splashThread.IsBackground = true;
      splashThread.Start();

      // The status is set before and after InitializeComponent so the splash screen reports
      // progress while the form is built.
      SplashScreen.UpdateSpashScreenStatus(ResourceStrings.GetLocalizedString(65));
      // InitializeComponent creates the ribbon, docked panels and other controls. Nothing below
      // that touches controls may be moved above it.
      InitializeComponent();
      SplashScreen.UpdateSpashScreenStatus(ResourceStrings.GetLocalizedString(54364));

      // Saved options are read from the application data folder. If the file is missing,
      // unreadable or not valid XML for Options, the exception is caught and the shared options
      // are reset to defaults instead. Startup therefore never fails on bad settings, but a
      // corrupt file is silently replaced by defaults in memory.
      XmlSerializer serializer = new XmlSerializer(typeof(Options));
      try
      {
        using (TextReader reader = new StreamReader(AppConstants.AppDataFolder + ResourceStrings.GetLocalizedString(52825)))
        {
          Options.Instance = (Options)serializer.Deserialize(reader);
        }
      }
      catch
      {
        // The true argument is passed to the reset; this is the only path that produces options
        // when loading fails.
        Options.Instance.RestoreDefaults(true);
      }

      // This check runs after either the load or the reset, so it covers both a saved file with no
      // project data entries and a fresh default state. After this block the list holds at least
      // two entries.
      if (Options.Instance.Project.Projects.Count == 0)
      {
        // Two default entries are added only when the list is empty, so an existing user list is
        // never extended or duplicated on later starts.
        Options.Instance.Project.Projects.Add(new ProjectDataOptions(ResourceStrings.GetLocalizedString(1263), ResourceStrings.GetLocalizedString(54407), ""));
        Options.Instance.Project.Projects.Add(new ProjectDataOptions(ResourceStrings.GetLocalizedString(1274), ResourceStrings.GetLocalizedString(54545), ""));
      }

      // Options are applied only once loading, the fallback and the default entries are settled.
      // Moving this earlier would apply a state that is about to change.
      OptionsApplier.Apply(Options.Instance);
      // This call receives the form itself, so it must stay after InitializeComponent, when the
      // controls it may touch exist.
      this.BindDocumentCommands(null);

      // Random is created once per form and seeded from the clock. Creating several in quick
      // succession could give them equal seeds and repeat sequences.
      random = new Random();

      // The saved layouts, window position, style and option states are put back on the window.
      RibbonControl.QatLayout = Options.Instance.GUI.QATLayout;
      DotNetBarManager.LayoutDefinition = Options.Instance.GUI.BarLayout;
      Options.Instance.GUI.RestoreWindowPosition(this);
      ApplyOptionsToControls();
      RebuildMenuItems();

      // Commands sent by other processes arrive through the pipe and run on this window's thread.
      PipeListener = new PipeListener(this, WriteBufferSize, ReadBufferSize, (int)ReadBufferSize, false);
      foreach (string command in new string[] { Resources.PipeCommandLoad, Resources.PipeCommandSave, Resources.PipeCommandClose, Resources.PipeCommandSpin, Resources.PipeCommandFirst, Resources.PipeCommandSecond, Resources.PipeCommandExit })
        PipeListener.RegisterCommand(command);
      PipeListener.CommandReceived += new PipeListener.ListenerEventHandler(HandlePipeCommand);

      SplashScreen.CloseSplashScreen();
    }

    #endregion

    #region Deconstructor

    /// <summary>
    /// Components are disposed only when disposing is true, that is, from an explicit Dispose call
    /// and not from the finalizer, where managed objects may already be collected.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Components can be null if the designer created no components that need disposing.
        if (Components != null) Components.Dispose();
      }

      // The base call always runs, so the form's own handle and resources are released even when
      // disposing is false.
      base.Dispose(disposing);
    }

    #endregion
  }
}
