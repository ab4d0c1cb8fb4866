/*
 * Keeps one shared application options object whose public fields group colour, font, printer,
 * GUI, miscellaneous, spelling, export and project settings. Instance creates the object lazily,
 * and its setter lets another instance replace it. RegisterEventHandlers must be called on the
 * instance in use before changes to colours, fonts or project options are forwarded as
 * DocOptionsChanged. RestoreDefaults resets the groups with forwarding suppressed, then raises
 * DocOptionsChanged once.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TalvoDex
{
  [global::System.Serializable]
  public sealed class Options
  {
    #region Private Variables

    /// <summary>
    /// The shared instance, created by the Instance getter or set through its setter.
    /// </summary>
    private static Options _instance;
    /// <summary>
    /// While true, the forwarding handlers swallow change events from the option groups.
    /// </summary>
    bool _disableEvents = false;

    #endregion

    #region Events

    /// <summary>
    /// Raised when colour, font or project options change, and once at the end of each
    /// RestoreDefaults call.
    /// </summary>
    public event EventHandler DocOptionsChanged;

    #endregion

    #region Options

    public ColorOptions Colors = new ColorOptions();
    public FontOptions Fonts = new FontOptions();
    public PrinterOptions Printer = new PrinterOptions();
    public GUIOptions GUI = new GUIOptions();
    public MiscellaneousOptions Miscellaneous = new MiscellaneousOptions();
    public SpellingOptions Spelling = new SpellingOptions();
    public ExportOptions Export = new ExportOptions();
    public ProjectOptions Project = new ProjectOptions();

    #endregion

    #region Constructor

    private Options()
    {
    }

    #endregion

    #region Generated Properties

    /// <summary>
    /// Returns the cached instance, creating it on first use. A replacement set here has no
    /// forwarding handlers until RegisterEventHandlers is called on it.
    /// </summary>
    public static Options Instance
    {
      get
      {
        return (_instance = (_instance != null) ? _instance : new Options());
      }
      set
      {
        _instance = value;
      }
    }

    #endregion

    #region Events

    /// <summary>
    /// Each call adds another subscription, so calling it twice makes each change raise
    /// DocOptionsChanged twice.
    /// </summary>
    public void RegisterEventHandlers()
    {
      Colors.OptionsChanged += new EventHandler(Colors_ColorsChanged);
      Fonts.OptionsChanged += new EventHandler(Fonts_FontsChanged);
      Project.OptionsChanged += new EventHandler(Project_ProjectOptionsChanged);
    }

    /// <summary>
    /// All three handlers raise DocOptionsChanged with this object as sender, and only when there
    /// are subscribers and forwarding is not suppressed.
    /// </summary>
    private void Colors_ColorsChanged(object sender, EventArgs e)
    {
      if (DocOptionsChanged != null && !_disableEvents)
      {
        DocOptionsChanged(this, EventArgs.Empty);
      }
    }

    private void Fonts_FontsChanged(object sender, EventArgs e)
    {
      if (DocOptionsChanged != null && !_disableEvents)
      {
        DocOptionsChanged(this, EventArgs.Empty);
      }
    }

    private void Project_ProjectOptionsChanged(object sender, EventArgs e)
    {
      if (DocOptionsChanged != null && !_disableEvents)
      {
        DocOptionsChanged(this, EventArgs.Empty);
      }
    }

    #endregion

    #region Class Functions

    public void RestoreDefaults()
    {
      RestoreDefaults(false);
    }

    /// <summary>
    /// With restoreAll false, Spelling and Export keep their settings and GUI gets false. Project
    /// is not reset on either path.
    /// </summary>
    public void RestoreDefaults(bool restoreAll)
    {
      _disableEvents = true;

      Colors.RestoreDefaults();

      Fonts.RestoreDefaults();

      Printer.RestoreDefaults();

      if (restoreAll)
      {
        GUI.RestoreDefaults(true);
      }
      else
      {
        GUI.RestoreDefaults(false);
      }

      Miscellaneous.RestoreDefaults();

      if (restoreAll)
      {
        Spelling.RestoreDefaults();
        Export.RestoreDefaults();
      }

      // Forwarding is turned back on before the single event below, so the resets above do not
      // each raise DocOptionsChanged.
      _disableEvents = false;

      if (DocOptionsChanged != null)
      {
        DocOptionsChanged(this, EventArgs.Empty);
      }
    }

    #endregion

    /// <summary>
    /// The folder the log files are written to (see Log.Add).
    /// </summary>
    public string LogfileDirectory
    {
      // The path is rebuilt from AppConstants.AppDataFolder on each read, and the directory is not
      // created here.
      get { return System.IO.Path.Combine(TalvoDex.Support.AppConstants.AppDataFolder, "logs"); }
    }

  }
}
