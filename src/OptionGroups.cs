/*
 * Holds the user's settings in groups that XmlSerializer writes to and reads from XML: editor
 * colours, editor font, printer page setup, main-window layout, spelling, miscellaneous flags with
 * protected words and files, projects, and WordPress site records. Values the serializer cannot
 * store directly, such as Color, Font and enums, sit behind [XmlIgnore] properties and are
 * mirrored by Serializable_ properties that convert them to an int ARGB value or a string. The
 * colour, font and project groups raise OptionsChanged from their setters and from
 * RestoreDefaults, and the colour and font getters fill in defaults on first read. Protected-word
 * and WordPress lookups reach the shared Options.Instance.Project to resolve the active and
 * all-projects GUIDs, so that group needs its projects loaded before those lookups run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TalvoDex
{
	/// <summary>
	/// A name and text pair kept in lists such as MiscellaneousOptions.FileList; the parameterless
	/// constructor is the one XmlSerializer calls when it rebuilds a list entry.
	/// </summary>
	public sealed class NamedTextPair
	{
		public string Name;
		public string Text;

		public NamedTextPair() { }

		public NamedTextPair(string name, string text)
		{
			this.Name = name;
			this.Text = text;
		}
	}

	/// <summary>
	/// Editor text colours with lazy defaults and change notification; each colour is saved as an
	/// ARGB int through its Serializable_ mirror.
	/// </summary>
	public sealed class ColorOptions
	{
		/// <summary>
		/// Color.Empty marks a colour not yet set, and each getter takes it as the cue to load
		/// defaults. A colour read back as ARGB 0 does not equal Color.Empty, because Color
		/// equality also compares the empty state, so it is kept rather than replaced.
		/// </summary>
		Color m_NormalText = Color.Empty;
		Color m_NoSynonymFoundText = Color.Empty;
		Color m_NoSpellingFoundText = Color.Empty;
		Color m_HTMLTagText = Color.Empty;
		Color m_SpinLevel1Text = Color.Empty;
		Color m_SpinLevel2Text = Color.Empty;
		Color m_SpinLevel3Text = Color.Empty;
		Color m_SpinLevel4Text = Color.Empty;
		Color m_TagText = Color.Empty;
		Color m_Protect = Color.Empty;

		/// <summary>
		/// A plain serialized field. Assigning it directly raises no event; only RestoreDefaults
		/// changes it and announces the change.
		/// </summary>
		public bool DisableColoring;

		/// <summary>
		/// The editors' background, behind the text colours.
		/// </summary>
		[XmlIgnore]
		public Color BackgroundColor = SystemColors.Window;

		/// <summary>
		/// Backing delegate for OptionsChanged. The Synchronized add and remove lock this instance,
		/// so two threads subscribing at once cannot lose one another's handler in the read,
		/// combine and write sequence.
		/// </summary>
		EventHandler m_EventHandlerOptionsChanged;

		public event EventHandler OptionsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Combine(m_EventHandlerOptionsChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Remove(m_EventHandlerOptionsChanged, value);
			}
		}

		[XmlIgnore]
		public Color NormalText
		{
			get
			{
				// An Empty field makes RestoreDefaults reset all ten colours, not just this one.
				// It also clears DisableColoring and raises OptionsChanged, so a fresh instance
				// reads defaults without a separate call.
				if (m_NormalText == Color.Empty)
					RestoreDefaults();

				return m_NormalText;
			}
			set
			{
				// Only a real change is stored and announced, so assigning the current colour
				// raises no event. The handler is copied to a local first, so a handler removed on
				// another thread between the null check and the call cannot leave a null delegate
				// to invoke.
				if (m_NormalText != value)
				{
					m_NormalText = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("NormalText")]
		public int Serializable_NormalText
		{
			get
			{
				// Saved as a 32-bit ARGB int, so opaque red is written as -65536 (0xFFFF0000). The
				// getter reads through NormalText, so saving a fresh instance writes the default
				// colour rather than Empty.
				return this.NormalText.ToArgb();
			}
			set
			{
				// Color.FromArgb gives an unnamed colour, which the setter's comparison treats as
				// different from a named colour with the same ARGB value, so loading can raise
				// OptionsChanged even when the visible colour is unchanged.
				this.NormalText = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color NoSynonymFoundText
		{
			get
			{
				if (m_NoSynonymFoundText == Color.Empty)
					RestoreDefaults();

				return m_NoSynonymFoundText;
			}
			set
			{
				if (m_NoSynonymFoundText != value)
				{
					m_NoSynonymFoundText = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("NoSynonymFoundText")]
		public int Serializable_NoSynonymFoundText
		{
			get
			{
				return this.NoSynonymFoundText.ToArgb();
			}
			set
			{
				this.NoSynonymFoundText = Color.FromArgb(value);
			}
		}
		
		[XmlIgnore]
		public Color NoSpellingFoundText
		{
			get
			{
				if (m_NoSpellingFoundText == Color.Empty)
					RestoreDefaults();

				return m_NoSpellingFoundText;
			}
			set
			{
				if (m_NoSpellingFoundText != value)
				{
					m_NoSpellingFoundText = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("NoSpellingFoundText")]
		public int Serializable_NoSpellingFoundText
		{
			get
			{
				return this.NoSpellingFoundText.ToArgb();
			}
			set
			{
				this.NoSpellingFoundText = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color HTMLTagText
		{
			get
			{
				if (m_HTMLTagText == Color.Empty)
					RestoreDefaults();

				return m_HTMLTagText;
			}
			set
			{
				if (m_HTMLTagText != value)
				{
					m_HTMLTagText = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("HTMLTagText")]
		public int Serializable_HTMLTagText
		{
			get
			{
				return m_HTMLTagText.ToArgb();
			}
			set
			{
				m_HTMLTagText = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color SpinLevel1Text
		{
			get
			{
				if (m_SpinLevel1Text == Color.Empty)
					RestoreDefaults();

				return m_SpinLevel1Text;
			}
			set
			{
				if (m_SpinLevel1Text != value)
				{
					m_SpinLevel1Text = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("SpinLevel1Text")]
		public int Serializable_SpinLevel1Text
		{
			get
			{
				return this.SpinLevel1Text.ToArgb();
			}
			set
			{
				this.SpinLevel1Text = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color SpinLevel2Text
		{
			get
			{
				if (m_SpinLevel2Text == Color.Empty)
					RestoreDefaults();

				return m_SpinLevel2Text;
			}
			set
			{
				if (m_SpinLevel2Text != value)
				{
					m_SpinLevel2Text = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("SpinLevel2Text")]
		public int Serializable_SpinLevel2Text
		{
			get
			{
				return this.SpinLevel2Text.ToArgb();
			}
			set
			{
				this.SpinLevel2Text = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color SpinLevel3Text
		{
			get
			{
				if (m_SpinLevel3Text == Color.Empty)
					RestoreDefaults();

				return m_SpinLevel3Text;
			}
			set
			{
				if (m_SpinLevel3Text != value)
				{
					m_SpinLevel3Text = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("SpinLevel3Text")]
		public int Serializable_SpinLevel3Text
		{
			get
			{
				return this.SpinLevel3Text.ToArgb();
			}
			set
			{
				this.SpinLevel3Text = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color SpinLevel4Text
		{
			get
			{
				if (m_SpinLevel4Text == Color.Empty)
					RestoreDefaults();

				return m_SpinLevel4Text;
			}
			set
			{
				if (m_SpinLevel4Text != value)
				{
					m_SpinLevel4Text = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("SpinLevel4Text")]
		public int Serializable_SpinLevel4Text
		{
			get
			{
				return this.SpinLevel4Text.ToArgb();
			}
			set
			{
				this.SpinLevel4Text = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color TagText
		{
			get
			{
				if (m_TagText == Color.Empty)
					RestoreDefaults();

				return m_TagText;
			}
			set
			{
				if (m_TagText != value)
				{
					m_TagText = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("TagText")]
		public int Serializable_TagText
		{
			get
			{
				return this.TagText.ToArgb();
			}
			set
			{
				this.TagText = Color.FromArgb(value);
			}
		}

		[XmlIgnore]
		public Color Protect
		{
			get
			{
				if (m_Protect == Color.Empty)
					RestoreDefaults();

				return m_Protect;
			}
			set
			{
				if (m_Protect != value)
				{
					m_Protect = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("Protect")]
		public int Serializable_Protect
		{
			get
			{
				return this.Protect.ToArgb();
			}
			set
			{
				this.Protect = Color.FromArgb(value);
			}
		}

		/// <summary>
		/// Writes the backing fields rather than the properties, so the ten assignments raise a
		/// single OptionsChanged at the end instead of one per colour. It also turns colouring back
		/// on.
		/// </summary>
		public void RestoreDefaults()
		{
			m_NormalText = EditorColorDefaults.DefaultEditorNormalTextColor;
			m_NoSynonymFoundText = EditorColorDefaults.DefaultEditorNoSynonymFoundTextColor;
			m_NoSpellingFoundText = EditorColorDefaults.DefaultEditorNoSpellingFoundTextColor;
			m_HTMLTagText = EditorColorDefaults.DefaultEditorHTMLTagTextColor;
			m_SpinLevel1Text = EditorColorDefaults.DefaultEditorSpinLevel1TextColor;
			m_SpinLevel2Text = EditorColorDefaults.DefaultEditorSpinLevel2TextColor;
			m_SpinLevel3Text = EditorColorDefaults.DefaultEditorSpinLevel3TextColor;
			m_SpinLevel4Text = EditorColorDefaults.DefaultEditorSpinLevel4TextColor;
			m_TagText = EditorColorDefaults.DefaultEditorTagTextColor;
			m_Protect = EditorColorDefaults.DefaultEditorProtectTextColor;

			DisableColoring = false;

			EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
			if (MyEventHandle != null)
				MyEventHandle(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The editor font, with the same lazy default and change notification as ColorOptions; in XML
	/// the font is stored as a converter string.
	/// </summary>
	public sealed class FontOptions
	{
		EventHandler m_EventHandlerOptionsChanged;

		public event EventHandler OptionsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Combine(m_EventHandlerOptionsChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Remove(m_EventHandlerOptionsChanged, value);
			}
		}

		Font m_EditorFont;

		[XmlIgnore]
		public Font EditorFont
		{
			get
			{
				// A null font means none has been set, and reading it then loads the default.
				if (m_EditorFont == null)
					RestoreDefaults();

				return m_EditorFont;
			}
			set
			{
				if (value != m_EditorFont)
				{
					m_EditorFont = value;

					EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
					if (MyEventHandle != null)
						MyEventHandle(this, EventArgs.Empty);
				}
			}
		}
		[XmlElement("EditorFont")]
		public string Serializable_EditorFont
		{
			get
			{
				// Reads the field rather than EditorFont, so an unset font yields null instead of
				// the default. Both directions use the Font TypeConverter in the current culture.
				// A conversion exception is swallowed: the getter returns null, and the setter
				// leaves the current font in place.
				try
				{
					if (m_EditorFont != null)
					{
						TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
						return converter.ConvertToString(m_EditorFont);
					}
				}
				catch { }

				return null;
			}
			set
			{
				try
				{
					TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
					// Assigning through EditorFont lets its setter decide whether OptionsChanged
					// is raised.
					this.EditorFont = (Font)converter.ConvertFromString(value);
				}
				catch { }
			}
		}

		public void RestoreDefaults()
		{
			// Courier New at 12 points. The field is set directly, and the single event below
			// announces the reset.
			m_EditorFont = new Font("Courier New", 12F);

			EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
			if (MyEventHandle != null)
				MyEventHandle(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Page setup values saved as plain fields. RestoreDefaults assigns the same values the field
	/// initialisers give, so a new instance already matches its defaults, and no change event
	/// exists here.
	/// </summary>
	public sealed class PrinterOptions
	{
		public bool Landscape;

		public int MarginTop = 75;
		public int MarginBottom = 75;
		public int MarginLeft = 100;
		public int MarginRight = 100;

		public string PaperSize = "";
		public string PaperSource = "";

		public void RestoreDefaults()
		{
			this.MarginTop = 75;
			this.MarginBottom = 75;
			this.MarginLeft = 100;
			this.MarginRight = 100;

			this.PaperSize = "";
			this.PaperSource = "";

			this.Landscape = false;
		}
	}

	/// <summary>
	/// Main window bounds and state, zoom, tint, ribbon layouts and visual style. Fields are
	/// serialized directly, except WindowState, ColorTint and Style, which go through their
	/// Serializable_ mirrors.
	/// </summary>
	public sealed class GUIOptions
	{
		public int X;								// X position of window at last save
		public int Y;								// Y position of window at last save
		public int Width;							// Width of window at last save
		public int Height;							// Height of window at last save
		public float ZoomFactor;					// Pressed text size
		[XmlIgnore]
		public FormWindowState WindowState;			// State of window...

		[XmlIgnore]
		public Color ColorTint;
		public bool HasTint;

		/// <summary>
		/// Static members are never serialized; the instance initialisers copy these defaults, so a
		/// new instance starts with the default layouts.
		/// </summary>
		[XmlIgnore]
		public static string DefaultBarLayout = LayoutDefaults.DefaultBarLayout;
		public string BarLayout = DefaultBarLayout;

		[XmlIgnore]
		public static string DefaultQATLayout = LayoutDefaults.DefaultQATLayout;
		public string QATLayout = DefaultQATLayout;

		[XmlIgnore]
		public DevComponents.DotNetBar.eStyle Style;

		[XmlElement("WindowState")]
		public string Serializable_WindowState
		{
			get
			{
				return WindowState.ToString();
			}
			set
			{
				// Only the exact enum names "Maximized" and "Minimized" are recognised. Any other
				// string, including null or a different case, falls back to Normal.
				if (value == FormWindowState.Maximized.ToString())
					WindowState = FormWindowState.Maximized;
				else if (value == FormWindowState.Minimized.ToString())
					WindowState = FormWindowState.Minimized;
				else
					WindowState = FormWindowState.Normal;
			}
		}

		[XmlElement("ColorTint")]
		public int Serializable_ColorTint
		{
			get
			{
				return ColorTint.ToArgb();
			}
			set
			{
				ColorTint = Color.FromArgb(value);
			}
		}

		[XmlElement("Style")]
		public string Serializable_Style
		{
			get
			{
				return Style.ToString();
			}
			set
			{
				// Enum.Parse here is case-sensitive and throws for null or a name not in eStyle,
				// so the read of this element fails instead of falling back to a default.
				Style = (DevComponents.DotNetBar.eStyle)Enum.Parse(typeof(DevComponents.DotNetBar.eStyle), value);
			}
		}

		/// <summary>
		/// Layout, zoom, tint and style are always reset. Window bounds and state are reset only
		/// when restoreAll is true, so a partial reset keeps the window where it is.
		/// </summary>
		public void RestoreDefaults(bool restoreAll)
		{
			this.HasTint = false;
			this.ZoomFactor = 1F;
			this.BarLayout = DefaultBarLayout;
			this.QATLayout = DefaultQATLayout;
			this.Style = DevComponents.DotNetBar.eStyle.Office2010Blue;

			if (restoreAll)
			{
				// Go with default size and show in center of screen
				this.Width = 950;
				this.Height = 750;
				// Centres the window on the primary screen. For a 1920 by 1040 working area this
				// gives X = 960 - 475 = 485 and Y = 520 - 375 = 145.
				this.X = Screen.PrimaryScreen.WorkingArea.Width / 2 - Width / 2;
				this.Y = Screen.PrimaryScreen.WorkingArea.Height / 2 - Height / 2;
				this.WindowState = FormWindowState.Normal;
			}
		}

		public void StoreWindowPosition(Form frm)
		{
			// The bounds of a maximized or minimized form are not its normal bounds, so position
			// and size are recorded only while the form is in Normal state. The state itself is
			// recorded in every case.
			if (frm.WindowState == FormWindowState.Normal)
			{
				this.X = frm.Location.X;
				this.Y = frm.Location.Y;
				this.Width = frm.Size.Width;
				this.Height = frm.Size.Height;
			}
			
			WindowState = frm.WindowState;
		}

		public void RestoreWindowPosition(Form frm)
		{
			Point Pos = new Point(X, Y);
			Size Size = new Size(Width, Height);

			// A zero or negative size means no bounds were ever stored, and the form keeps its
			// designer size.
			if (Width <= 0 || Height <= 0)
				return;

			// FromRectangle gives the nearest screen even when no screen holds the rectangle, so the
			// saved position is used only where it overlaps that screen's working area; one on a
			// screen no longer connected is not.
			if (!Screen.FromRectangle(new Rectangle(Pos, Size)).WorkingArea.IntersectsWith(new Rectangle(Pos, Size)))
				return;
			
			// Location and Size are applied before the state, so a form restored to Maximized
			// returns to these bounds when it is un-maximized.
			frm.Location = Pos;
			frm.Size = Size;

			// A saved Minimized state is not reapplied, so the window does not reopen minimized.
			if (WindowState != FormWindowState.Minimized)
				frm.WindowState = WindowState;
		}
	}

	/// <summary>
	/// Spell-check flags and word lists. Unlike MiscellaneousOptions, these lists are not created
	/// lazily and are null after RestoreDefaults until assigned, so callers must check for null.
	/// </summary>
	public sealed class SpellingOptions
	{
		public bool IgnoreWordsWithDigits;
		public bool IgnoreWordsInUppercase;
		public bool AllowSwearWordSuggestions;

		List<string> m_UserDictionary;
		List<string> m_IgnoreList;

		public List<string> UserDictionary
		{
			get { return m_UserDictionary; }
			set { m_UserDictionary = value; }
		}

		public List<string> IgnoreList
		{
			get { return m_IgnoreList; }
			set { m_IgnoreList = value; }
		}

		public void RestoreDefaults()
		{
			IgnoreWordsWithDigits = false;
			IgnoreWordsInUppercase = false;
			AllowSwearWordSuggestions = false;
			UserDictionary = null;
			IgnoreList = null;
		}
	}

	/// <summary>
	/// A protected word tied to one project GUID. The parameterless constructor serves
	/// XmlSerializer.
	/// </summary>
	public sealed class ProtectedWordDataOptions
	{
		public Guid ProjectGuid;
		public string Word;

		public ProtectedWordDataOptions() { }

		public ProtectedWordDataOptions(Guid projectGuid, string word)
		{
			this.ProjectGuid = projectGuid;
			this.Word = word;
		}
	}

	/// <summary>
	/// Protected words across all projects, with lookups that apply the all-projects rule.
	/// </summary>
	public sealed class ProtectedWordList : List<ProtectedWordDataOptions>
	{
		public ProtectedWordList()
		{
		}

		public bool Contains(string word)
		{
			// Checks against the active project, ignoring case. ActiveProject may first resolve
			// the Unassigned project.
			return Contains(word, Options.Instance.Project.ActiveProject, true);
		}

		public bool Contains(string word, Guid projectGuid, bool isCaseInsensitive)
		{
			foreach (ProtectedWordDataOptions ProtectedWordData in this)
			{
				// The exact comparison is tried first. Only when it fails and case is ignored are
				// both words lowercased with the invariant culture, so "Paris" matches "PARIS".
				if (ProtectedWordData.Word != word)
				{
					if (!isCaseInsensitive)
						continue;

					if (ProtectedWordData.Word.ToLower(CultureInfo.InvariantCulture) != word.ToLower(CultureInfo.InvariantCulture))
						continue;
				}
				
				// A match counts when the entry's project equals the one asked for, when the
				// all-projects GUID is asked for, or when the entry is stored under all projects.
				// For example, a word saved under All is found from any project.
				if (   ProtectedWordData.ProjectGuid == projectGuid
					|| projectGuid == Options.Instance.Project.AllProjectGuid
					|| ProtectedWordData.ProjectGuid == Options.Instance.Project.AllProjectGuid)
				{
					return true;
				}
			}

			return false;
		}

		public bool Remove(string word)
		{
			return Remove(word, Options.Instance.Project.ActiveProject, true);
		}

		public bool Remove(string word, Guid projectGuid, bool isCaseInsensitive)
		{
			bool RetVal = false;

			for (int i = 0; i < this.Count; i++)
			{
				ProtectedWordDataOptions ProtectedWordData = this[i];

				if (ProtectedWordData.Word != word)
				{
					if (!isCaseInsensitive)
						continue;

					if (ProtectedWordData.Word.ToLower(CultureInfo.InvariantCulture) != word.ToLower(CultureInfo.InvariantCulture))
						continue;
				}

				// This rule differs from Contains: passing the all-projects GUID removes only
				// entries stored under All, not entries of every project.
				if (   ProtectedWordData.ProjectGuid != projectGuid
					&& ProtectedWordData.ProjectGuid != Options.Instance.Project.AllProjectGuid)
				{
					continue;
				}

				// After RemoveAt, i-- re-checks the element that has moved into slot i. With
				// matches at indexes 2 and 3, both are removed, not only the first.
				RemoveAt(i);
				i--;
				RetVal = true;
			}

			return RetVal;
		}
	}
	
	/// <summary>
	/// General editor, spinner, search and update flags, together with the protected-word list and
	/// named file list.
	/// </summary>
	public sealed class MiscellaneousOptions
	{
		public bool AutoSpell;						// True if the editor should spell the text in background
		public bool AutoSynonym;					// True if the editor should show synonyms in background
		public bool QuickSynShowQuality;			// True if the tooltips should show quality level of synonyms
		public bool QuickSynShowFav;				// True if the tooltips should show if synonym is a fav
		public bool SpinSkipNonSyn;					// True if the spinner should skip words wigth no synonyms
		public bool ShowWarnings;
		public bool AutoUpdates;					// True if TalvoDex should check for updates...
		public bool AutoLearn;						// True if TalvoDex should learn hidden alt+64 text
		public bool ShowProjectOnForms;				// True if TalvoDex should display the project property on the articles forms
		public bool FindWholeWords;
		public bool FindMatchCase;
		public bool ForceDisableSubscription;		// True if a Expired subscription message should be shown in the About window
		public int DensityMinWordLength;			// The minimum word length for words to be counted in the spun text
		public int MinSpinQuality;					// The minimum quality level to include words in the spin file.
		public string IgnoreVersion;
		ProtectedWordList m_ProtectedWords;			// Words that should not be changed...
		List<NamedTextPair> m_FileList;				// Text files. name is a abbrevation and the text is the full filename...

		public int MaxLogFileSize = 100000;

		public MiscellaneousOptions()
		{
		}

		/// <summary>
		/// Creates an empty list on first read, so this getter never returns null, even after
		/// RestoreDefaults or a load without the element.
		/// </summary>
		public ProtectedWordList ProtectedWords
		{
			get	
			{
				if (m_ProtectedWords == null)
					m_ProtectedWords = new ProtectedWordList();

				return m_ProtectedWords;	
			}
			set
			{
				m_ProtectedWords = value;
			}
		}

		public List<NamedTextPair> FileList
		{
			get
			{
				if (m_FileList == null)
					m_FileList = new List<NamedTextPair>();

				return m_FileList;
			}
			set
			{
				m_FileList = value;
			}
		}

		/// <summary>
		/// Clearing ProtectedWords leaves the next read an empty list. FileList is not touched by
		/// this reset.
		/// </summary>
		public void RestoreDefaults()
		{
			this.AutoSpell = true;
			this.AutoSynonym = true;
			this.DensityMinWordLength = 4;
			this.QuickSynShowQuality = true;
			this.QuickSynShowFav = true;
			this.SpinSkipNonSyn = true;
			this.ShowWarnings = true;
			this.AutoUpdates = true;
			this.AutoLearn = false;
			this.ShowProjectOnForms = false;
			this.FindWholeWords = false;
			this.FindMatchCase = false;
			this.MinSpinQuality = 16;
			this.ProtectedWords = null;
			this.IgnoreVersion = "";
			this.ForceDisableSubscription = false;
			this.MaxLogFileSize = 10000;
		}
	}

	/// <summary>
	/// One project record. The parameterless constructor serves XmlSerializer.
	/// </summary>
	public sealed class ProjectDataOptions
	{
		public Guid ProjectGuid;
		public string Name;
		public string Description;
		public string Keywords;

		public ProjectDataOptions() { }

		/// <summary>
		/// Creates a new GUID on each call, so two projects with the same name still get distinct
		/// identities.
		/// </summary>
		public ProjectDataOptions(string name, string description, string keywords) : this(Guid.NewGuid(), name, description, keywords)
		{
		}
		
		public ProjectDataOptions(Guid guid, string name, string description, string keywords)
		{
			this.ProjectGuid = guid;
			this.Name = name;
			this.Description = description;
			this.Keywords = keywords;
		}
	}

	/// <summary>
	/// The project list and the active project. GUIDs identify projects, while the built-in
	/// projects are located by localized name.
	/// </summary>
	public sealed class ProjectOptions
	{
		// The built-in projects are found by the names the main window gives them when it seeds the list.
		public static readonly string PROJECT_ALL = TalvoDex.Support.ResourceStrings.GetLocalizedString(1274);
		public static readonly string PROJECT_UNASSIGNED = TalvoDex.Support.ResourceStrings.GetLocalizedString(1263);

		EventHandler m_EventHandlerOptionsChanged;

		public event EventHandler OptionsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Combine(m_EventHandlerOptionsChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_EventHandlerOptionsChanged = (EventHandler)Delegate.Remove(m_EventHandlerOptionsChanged, value);
			}
		}

		List<ProjectDataOptions> m_Projects;
		/// <summary>
		/// Guid.Empty means no active project has been chosen. The getter then resolves the
		/// Unassigned project.
		/// </summary>
		Guid m_ActiveProject = Guid.Empty;

		public List<ProjectDataOptions> Projects
		{
			get
			{
				if (m_Projects == null)
					m_Projects = new List<ProjectDataOptions>();

				return m_Projects;
			}
			set
			{
				// The setter raises OptionsChanged on every assignment, even of the same list. The
				// lazy creation in the getter raises nothing.
				m_Projects = value;

				EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
				if (MyEventHandle != null)
					MyEventHandle(this, EventArgs.Empty);
			}
		}

		public Guid ActiveProject
		{
			get
			{
				// When no project is active, this falls back to the project named
				// PROJECT_UNASSIGNED. GetProjectData returns null if that project is absent, and
				// reading its ProjectGuid would then throw, so the list must contain it.
				if (m_ActiveProject == Guid.Empty)
					m_ActiveProject = this.GetProjectData(PROJECT_UNASSIGNED).ProjectGuid;

				return m_ActiveProject;
			}
			set
			{
				m_ActiveProject = value;

				EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
				if (MyEventHandle != null)
					MyEventHandle(this, EventArgs.Empty);
			}
		}

		public void RestoreDefaults()
		{
			// After this reset, Projects reads as an empty list, and ActiveProject cannot be read
			// until an Unassigned project is added again.
			m_Projects = null;
			m_ActiveProject = Guid.Empty;

			EventHandler MyEventHandle = m_EventHandlerOptionsChanged;
			if (MyEventHandle != null)
				MyEventHandle(this, EventArgs.Empty);
		}

		public ProjectDataOptions GetProjectData(Guid guid)
		{
			foreach (ProjectDataOptions ProjectData in this.Projects)
			{
				// Both GUIDs are formatted in the same default form, so comparing their strings
				// gives the same result as comparing the GUIDs.
				if (ProjectData.ProjectGuid.ToString() != guid.ToString())
					continue;

				return ProjectData;
			}

			return null;
		}

		public ProjectDataOptions GetProjectData(string projectName)
		{
			foreach (ProjectDataOptions ProjectData in this.Projects)
			{
				// Names match without regard to case, using invariant lowercasing. projectName and
				// every stored name must be non-null.
				if (ProjectData.Name.ToLower(CultureInfo.InvariantCulture) != projectName.ToLower(CultureInfo.InvariantCulture))
					continue;

				return ProjectData;
			}

			return null;
		}

		/// <summary>
		/// Gives Guid.Empty when no All project exists. XmlSerializer writes only read/write
		/// properties, so the empty setter lets this value be written, and any value read back is
		/// discarded because it is always recomputed from Projects.
		/// </summary>
		public Guid AllProjectGuid
		{
			get
			{
				ProjectDataOptions ProjData = this.GetProjectData(PROJECT_ALL);
				if (ProjData != null)
					return ProjData.ProjectGuid;

				return Guid.Empty;
			}
			set
			{
			}
		}

		public Guid UnassignedProjectGuid
		{
			get
			{
				ProjectDataOptions ProjData = this.GetProjectData(PROJECT_UNASSIGNED);
				if (ProjData != null)
					return ProjData.ProjectGuid;

				return Guid.Empty;
			}
			set
			{
			}
		}

		public bool IsAllProjectActive
		{
			// Re-resolves both GUIDs on each read by scanning Projects.
			get { return this.ActiveProject == this.AllProjectGuid; }
			set { }
		}
	}

	/// <summary>
	/// A WordPress site record for one project; the parameterless constructor serves XmlSerializer.
	/// </summary>
	public sealed class WordPressSiteOptions
	{
		public bool Enable;					// True to enable a WP site record
		public Guid ProjectGuid;			// A guid which represents a project...
		public string Url;					// Base URL of WP site
		public string Username;				// User name w/ author rights
		public string Password;				// And the user password

		public WordPressSiteOptions()
		{
		}

		public WordPressSiteOptions(bool enable, Guid projectGuid, string url, string username, string password)
		{
			this.Enable = enable;
			this.ProjectGuid = projectGuid;
			this.Url = url;
			this.Username = username;
			this.Password = password;
		}
	}

	public sealed class WordPressSiteList : List<WordPressSiteOptions>
	{
		public WordPressSiteList()
		{
		}

		/// <summary>
		/// Uses the same project rule as ProtectedWordList.Contains. Enable is not checked, so a
		/// disabled record still counts.
		/// </summary>
		public bool Contains(Guid projectGuid)
		{
			foreach (WordPressSiteOptions WPData in this)
			{
				if (   WPData.ProjectGuid == projectGuid
					|| projectGuid == Options.Instance.Project.AllProjectGuid
					|| WPData.ProjectGuid == Options.Instance.Project.AllProjectGuid)
				{
					return true;
				}
			}

			return false;
		}

	}

	/// <summary>
	/// A per-project WordPress value record, stored with the same enable flag and project GUID as a
	/// site record.
	/// </summary>
	public sealed class WordpressDataOptions
	{
		public bool Enable;					// True to enable a WP site record
		public Guid ProjectGuid;			// A guid which represents a project...
		public string Value;				// A keyword (domain) or a category (site)

		public WordpressDataOptions()
		{
		}

		public WordpressDataOptions(bool enable, Guid projectGuid, string value)
		{
			this.Enable = enable;
			this.ProjectGuid = projectGuid;
			this.Value = value;
		}
	}
}
