using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalvoDex.Support;

namespace TalvoDex.Controls
{
    public sealed class RichTextBoxX : RichTextBox
    {
        #region Public Constants

        // characters defined as word delimiters
        public const string WORD_DELIMITERS = "\\/, |=\"[](){}<>+;:.!?" + "\0\n\r\t\f\v";

        // characters defined as sentence delimiters
        public const string SENTENCE_DELIMITERS = ".!?" + "\0\n\r\f\v";

        // characters defined as paragraph delimiters
        public const string PARAGRAPH_DELIMITERS = "\n\r\f\v";

        #endregion

        #region Pinvoke Constants

        private const short WM_PASTE = 770;
        private const short WM_PAINT = 15;
        private const int EM_FORMATRANGE = 1081;
        private const int EM_SETEVENTMASK = 1093;
        private const int EM_GETPARAFORMAT = 1085;
        private const int EM_SETPARAFORMAT = 1095;
        private const int EM_GETCHARFORMAT = 1082;
        private const int EM_SETBKGNDCOLOR = 1091;
        private const int EM_SETCHARFORMAT = 1092;
        private const int EM_GETSCROLLPOS = 1245;
        private const int EM_SETSCROLLPOS = 1246;
        private const int EM_SETTYPOGRAPHYOPTIONS = 1226;
        private const int WM_SETREDRAW = 11;
        private const int TO_ADVANCEDTYPOGRAPHY = 1;
        private const int SCF_SELECTION = 1;
        private const int SCF_WORD = 2;
        private const int SCF_ALL = 4;
        private const int SCF_NOKBUPDATE = 32;

        #endregion

        #region Public Members

        // character format mask and effects values
        public const uint CFM_BOLD = 1;
        public const uint CFM_ITALIC = 2;
        public const uint CFM_UNDERLINE = 4;
        public const uint CFM_STRIKEOUT = 8;
        public const uint CFM_PROTECTED = 16;
        public const uint CFM_LINK = 32;
        public const uint CFM_SIZE = 2147483648;
        public const uint CFM_COLOR = 1073741824;
        public const uint CFM_FACE = 536870912;
        public const uint CFM_OFFSET = 268435456;
        public const uint CFM_CHARSET = 134217728;
        public const uint CFM_SUBSCRIPT = 196608;
        public const uint CFM_SUPERSCRIPT = 196608;
        public const uint CFE_BOLD = 1;
        public const uint CFE_ITALIC = 2;
        public const uint CFE_UNDERLINE = 4;
        public const uint CFE_STRIKEOUT = 8;
        public const uint CFE_PROTECTED = 16;
        public const uint CFE_LINK = 32;
        public const uint CFE_AUTOCOLOR = 1073741824;
        public const uint CFE_SUBSCRIPT = 65536;
        public const uint CFE_SUPERSCRIPT = 131072;

        public const byte CFU_UNDERLINENONE = 0;
        public const byte CFU_UNDERLINE = 1;
        public const byte CFU_UNDERLINEWORD = 2;
        public const byte CFU_UNDERLINEDOUBLE = 3;
        public const byte CFU_UNDERLINEDOTTED = 4;
        public const byte CFU_UNDERLINEDASH = 5;
        public const byte CFU_UNDERLINEDASHDOT = 6;
        public const byte CFU_UNDERLINEDASHDOTDOT = 7;
        public const byte CFU_UNDERLINEWAVE = 8;
        public const byte CFU_UNDERLINETHICK = 9;
        public const byte CFU_UNDERLINEHAIRLINE = 10;

        public const int CFM_SMALLCAPS = 0x0040;
        public const int CFM_ALLCAPS = 0x0080;
        public const int CFM_HIDDEN = 0x0100;
        public const int CFM_OUTLINE = 0x0200;
        public const int CFM_SHADOW = 0x0400;
        public const int CFM_EMBOSS = 0x0800;
        public const int CFM_IMPRINT = 0x1000;
        public const int CFM_DISABLED = 0x2000;
        public const int CFM_REVISED = 0x4000;

        public const int CFM_BACKCOLOR = 0x04000000;
        public const int CFE_AUTOBACKCOLOR = CFM_BACKCOLOR;

        public const int CFM_LCID = 0x02000000;
        public const int CFM_UNDERLINETYPE = 0x00800000;
        public const int CFM_WEIGHT = 0x00400000;
        public const int CFM_SPACING = 0x00200000;
        public const int CFM_KERNING = 0x00100000;
        public const int CFM_STYLE = 0x00080000;
        public const int CFM_ANIMATION = 0x00040000;
        public const int CFM_REVAUTHOR = 0x00008000;

        public const Int16 FW_DONTCARE = 0;
        public const Int16 FW_THIN = 100;
        public const Int16 FW_EXTRALIGHT = 200;
        public const Int16 FW_LIGHT = 300;
        public const Int16 FW_NORMAL = 400;
        public const Int16 FW_MEDIUM = 500;
        public const Int16 FW_SEMIBOLD = 600;
        public const Int16 FW_BOLD = 700;
        public const Int16 FW_EXTRABOLD = 800;
        public const Int16 FW_HEAVY = 900;

        public const Int16 FW_ULTRALIGHT = FW_EXTRALIGHT;
        public const Int16 FW_REGULAR = FW_NORMAL;
        public const Int16 FW_DEMIBOLD = FW_SEMIBOLD;
        public const Int16 FW_ULTRABOLD = FW_EXTRABOLD;
        public const Int16 FW_BLACK = FW_HEAVY;

        private const uint PFM_STARTINDENT = 0x00000001;
        private const uint PFM_RIGHTINDENT = 0x00000002;
        private const uint PFM_OFFSET = 0x00000004;
        private const uint PFM_ALIGNMENT = 0x00000008;
        private const uint PFM_TABSTOPS = 0x00000010;
        private const uint PFM_NUMBERING = 0x00000020;
        private const uint PFM_SPACEBEFORE = 0x00000040;
        private const uint PFM_SPACEAFTER = 0x00000080;
        private const uint PFM_LINESPACING = 0x00000100;
        private const uint PFM_STYLE = 0x00000400;
        private const uint PFM_BORDER = 0x00000800;
        private const uint PFM_SHADING = 0x00001000;
        private const uint PFM_NUMBERINGSTYLE = 0x00002000;
        private const uint PFM_NUMBERINGTAB = 0x00004000;
        private const uint PFM_NUMBERINGSTART = 0x00008000;
        private const uint PFM_RTLPARA = 0x00010000;
        private const uint PFM_KEEP = 0x00020000;
        private const uint PFM_KEEPNEXT = 0x00040000;
        private const uint PFM_PAGEBREAKBEFORE = 0x00080000;
        private const uint PFM_NOLINENUMBER = 0x00100000;
        private const uint PFM_NOWIDOWCONTROL = 0x00200000;
        private const uint PFM_DONOTHYPHEN = 0x00400000;
        private const uint PFM_SIDEBYSIDE = 0x00800000;
        private const uint PFM_TABLEROWDELIMITER = 0x10000000;
        private const uint PFM_TEXTWRAPPINGBREAK = 0x20000000;
        private const uint PFM_OFFSETINDENT = 0x80000000;
        private const uint PFM_TABLE = 0x40000000;
        private const uint PFM_COLLAPSED = 0x01000000;
        private const uint PFM_OUTLINELEVEL = 0x02000000;
        private const uint PFM_BOX = 0x04000000;
        private const uint PFM_RESERVED2 = 0x08000000;

        // PARAFORMAT::wNumbering
        public const ushort PFN_BULLET = 0x0001;
        public const ushort PFN_NUMBERING = 0x0002;

        // PARAFORMAT::wAlignment
        public const ushort PFA_LEFT = 0x0001;
        public const ushort PFA_RIGHT = 0x0002;
        public const ushort PFA_CENTER = 0x0003;
        public const ushort PFA_JUSTIFY = 0x0004;
        #endregion

        #region Public Structures

        // character format structure
        public struct CHARFORMAT
        {
            public int cbSize;
            public uint dwMask;
            public uint dwEffects;
            public int yHeight;
            public int yOffset;
            public int crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szFaceName;

            // EM2
            public short wWeight;
            public short sSpacing;
            public int crBackColor;
            public uint lcid;
            public uint dwReserved;
            public short sStyle;
            public short wKerning;
            public byte bUnderlineType;
            public byte bAnimation;
            public byte bRevAuthor;
            public byte bReserved1;
        }

        #endregion

        #region Public Enumerations

        public enum TextDelimiterType
        {
            Word = 0,
            Sentence = 1,
            Paragraph = 2
        }
        public delegate void StatisticsUpdatedEventHandler(object sender, System.EventArgs e);
        [System.ComponentModel.Browsable(false)]
        public struct Statistics
        {
            public readonly int Characters;
            public readonly int Words;
            public readonly int Sentences;
            public readonly int Paragraphs;

            public Statistics(int characters, int words, int sentences, int paragraphs)
            {
                Characters = characters;
                Words = words;
                Sentences = sentences;
                Paragraphs = paragraphs;
            }        
        }
       
        [Flags()]
        public enum FormatStyle : int
        {
            None = 0,
            Indent = 1,
            Numbering = 2,
            Bullet = 4,
            AlignJustify = 16,
            AlignRight = 32,
            AlignLeft = 64,
            AlignCenter = 128,
            Paragraph = 256,
            Underline = 4096,
            Italic = 8192,
            Bold = 16384
        }

        public enum TextAlign : int { Left = PFA_LEFT, Right = PFA_RIGHT, Center = PFA_CENTER, Justify = PFA_JUSTIFY }

        public enum BulletType : int
        {
            None = 0,
            Bullet = PFN_BULLET,
            Number = PFN_NUMBERING,
            LowerCaseLetter = 3,
            UpperCaseLetter = 4,
            LowerCaseRoman = 5,
            UpperCaseRoman = 6
        }

        public enum BulletStyle : int
        {
            RightBracket = 0,
            LeftAndRightBracket = 256,
            Period = 512,
            None = 768
        }

        public enum UnderlineStyle : int
        {
            None = CFU_UNDERLINENONE,
            Normal = CFU_UNDERLINE,
            Word = CFU_UNDERLINEWORD,
            Double = CFU_UNDERLINEDOUBLE,
            Dotted = CFU_UNDERLINEDOTTED,
            Dash = CFU_UNDERLINEDASH,
            DashDot = CFU_UNDERLINEDASHDOT,
            DashDotDot = CFU_UNDERLINEDASHDOTDOT,
            Wave = CFU_UNDERLINEWAVE,
            Thick = CFU_UNDERLINETHICK,
            HairLine = CFU_UNDERLINEHAIRLINE,
            DoubleWave = 11,
            HeavyWave = 12,
            LongDash = 13
        }

        public enum UnderlineColor : int
        {
            Black = 0,
            Blue = 16,
            Cyan = 32,
            LimeGreen = 48,
            Magenta = 64,
            Red = 80,
            Yellow = 96,
            White = 112,
            DarkBlue = 128,
            DarkCyan = 144,
            Green = 160,
            DarkMagenta = 176,
            Brown = 192,
            OliveGreen = 208,
            DarkGray = 224,
            Gray = 240
        }

        #endregion

        #region Public Events

        public delegate void PasteEventHandler(object sender, PasteArgs e);

        [Description("Occurs before an object is pasted.")]
        [Browsable(true)]
        [Category("Action")]
        public event PasteEventHandler PasteEvent;

        [Browsable(true)]
        [Description("Occurs immediately after the text statistics have been updated.")]
        [Category("Action")]
        public event StatisticsUpdatedEventHandler StatisticsUpdated;
        #endregion

        #region Public Classes

        public sealed class PasteArgs : EventArgs
        {
            public bool Cancel;
            public bool Modified;
            public IDataObject Data;

            public PasteArgs(IDataObject data)
            {
                Cancel = false;
                Modified = false;
                Data = data;
            }
        }

        #endregion


        #region Pinvoke Structures
        // RTF paragraphformat structure
        private struct ParaFormatData
        {
            public Int32 ParaCbSize;
            public UInt32 ParaMask;
            public Int16 ParaNumbering;
            public Int16 ParaNumberingStyle;
            public Int32 ParaStartIndent;
            public Int32 ParaRightIndent;
            public Int32 ParaOffset;
            public Int16 ParaAlignment;
            public Int16 ParaTabCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Int32[] ParaTabs;

            // PARAFORMAT2 from here onwards
            public Int32 ParaSpaceBefore;
            public Int32 ParaSpaceAfter;
            public Int32 ParaLineSpacing;
            public Int16 ParaStyle;
            public Byte ParaLineSpacingRule;
            public Byte ParaOutlineLevel;
            public Int16 ParaShadingWeight;
            public Int16 ParaShadingStyle;
            public Int16 ParaNumberStart;
            public Int16 ParaBulletStyle;
            public Int16 ParaTabLeader;
            public Int16 ParaBorderWidth;
            public Int16 ParaBorderStyle;
            public Int16 ParaBorderSpace;
        }

        private struct ScrollPosition
        {
            public Int32 PosX;
            public Int32 PosY;
        }

        private delegate string HtmlBuilderDelegate();

        #endregion

        #region Pinvoke Methods

        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref ScrollPosition lParam);

        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref ParaFormatData lParam);

        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref CHARFORMAT lParam);

        #endregion

        #region Member variables

        private static readonly string TEXT_TERMINATOR = ResourceStrings.GetLocalizedString(54245);
        private static readonly string COLOR_TABLE_ANCHOR = ResourceStrings.GetLocalizedString(89249);
        private static readonly string RTF_METACHARS = ResourceStrings.GetLocalizedString(66854);

        private bool _autoTextStatistics = false;
        private bool _autoBraceMatching = true;
        private bool _statisticsDirty = true;
        private TextMarker _stylizeSelection;
        private ScrollPosition _scrollPos;
        private Int32 _lockReference = 0;
        private int _eventMask = -1;
        private bool _textCacheDirty = true;
        private bool _isStylizing;
        private int _stylizeUndoCount;
        private bool _ctrlDown;
        private bool _pasting;
        private bool _hasStylizeSteps;
        private bool _htmlCacheDirty = true;
        private int _matchedBracePos = -1;
        private int _caretBracePos = -1;
        private int _dirtyTextRangeStartPos = -1;
        private int _dirtyTextRangeEndPos = -1;


        private string _text = "";
        private string _html = "";
        private System.Drawing.Color _braceMatchHighlightColor = System.Drawing.Color.Silver;
        private StringBuilder _stylizeRtf;

        private int _statCharacters;
        private int _statWords;
        private int _statSentences;
        private int _statParagraphs;

        private static ParaFormatData _lParaFormat;
        private static CHARFORMAT _lCharFormat;

        private Dictionary<FormatStyle, string> _HTMLStartTags = new Dictionary<FormatStyle, string>()
    {
        {FormatStyle.Bold,              "<B>"}, 
        {FormatStyle.Italic,            "<I>"}, 
        {FormatStyle.Underline,         "<U>"}, 
        {FormatStyle.AlignCenter,       "<CENTER>"}, 
        {FormatStyle.AlignLeft,         ""},
        {FormatStyle.AlignRight,        "<RIGHT>"}, 
        {FormatStyle.AlignJustify,      "<JUSTIFY>"}, 
        {FormatStyle.Numbering,         "<NUMBERING>"}, 
        {FormatStyle.Bullet,            "<BULLET>"}, 
        {FormatStyle.Indent,            "<INDENT>"}, 
        {FormatStyle.Paragraph,         "<P>"},
        {FormatStyle.Numbering | FormatStyle.Paragraph, "<LI>"},
        {FormatStyle.Bullet | FormatStyle.Paragraph, "<LI>"},
    };
        private Dictionary<FormatStyle, string> _HTMLEndTags = new Dictionary<FormatStyle, string>()
    {
        {FormatStyle.Bold,              "</B>"}, 
        {FormatStyle.Italic,            "</I>"}, 
        {FormatStyle.Underline,         "</U>"}, 
        {FormatStyle.AlignCenter,       "</CENTER>"}, 
        {FormatStyle.AlignLeft,         ""},
        {FormatStyle.AlignRight,        "</RIGHT>"}, 
        {FormatStyle.AlignJustify,      "</JUSTIFY>"}, 
        {FormatStyle.Numbering,         "</NUMBERING>"}, 
        {FormatStyle.Bullet,            "</BULLET>"}, 
        {FormatStyle.Indent,            "</INDENT>"},
        {FormatStyle.Paragraph,         "</P>"},
        {FormatStyle.Numbering | FormatStyle.Paragraph, "</LI>"},
        {FormatStyle.Bullet | FormatStyle.Paragraph, "</LI>"},
    };


        
        #endregion

        #region Constructor

        public RichTextBoxX()
        {
            _lParaFormat = new ParaFormatData();
            // cbSize must match the struct size so the control accepts the call and knows which
            // version of the format struct is being passed.
            _lParaFormat.ParaCbSize = Marshal.SizeOf(_lParaFormat);
            _lCharFormat = new CHARFORMAT();
            _lCharFormat.cbSize = Marshal.SizeOf(_lCharFormat);
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
        #endregion

        #region Private properties
        private ParaFormatData ParaFormat
        {
            set { }
            get
            {
                // A zero mask is sent, and the whole struct as returned by the control is passed
                // on.
                _lParaFormat.ParaMask = 0;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                return _lParaFormat;
            }
        }
        private CHARFORMAT CharFormat
        {
            set { }
            get
            {
                _lCharFormat.dwMask = 0;
                SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
                return _lCharFormat;
            }
        }


        #endregion

        #region Public properties
        [DefaultValue(TextAlign.Left)]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Sets the alignment to apply to the current selection or insertion point.")]
        public TextAlign SelectionAlignment
        {
            get
            {
                _lParaFormat.ParaMask = PFM_ALIGNMENT;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                // If the alignment bit comes back cleared, the selection is reported as Left.
                return ((_lParaFormat.ParaMask & PFM_ALIGNMENT) == 0) ? TextAlign.Left : (TextAlign)_lParaFormat.ParaAlignment;
            }
            set
            {
                _lParaFormat.ParaMask = PFM_ALIGNMENT;
                _lParaFormat.ParaAlignment = (Int16)value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
            }
        }

        [Category("Appearance")]
        [DefaultValue(BulletType.None)]
        [Browsable(true)]
        [Description("Sets the the bullet type for the current selection or insertion point.")]
        public BulletType SelectionBulletType
        {
            get
            {
                _lParaFormat.ParaMask = PFM_NUMBERING;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                return (BulletType)_lParaFormat.ParaNumbering;
            }
            set
            {
                _lParaFormat.ParaMask = PFM_NUMBERING;
                _lParaFormat.ParaNumbering = (Int16)value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
            }
        }

        [DefaultValue(BulletStyle.RightBracket)]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Sets the the bullet style for the current selection or insertion point.")]
        public BulletStyle SelectionBulletStyle
        {
            get
            {
                _lParaFormat.ParaMask = PFM_NUMBERINGSTYLE;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                return (BulletStyle)_lParaFormat.ParaBulletStyle;
            }
            set
            {
                _lParaFormat.ParaMask = PFM_NUMBERINGSTYLE;
                _lParaFormat.ParaBulletStyle = (Int16)value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
            }
        }

        [Browsable(false)]
        public Int16 SelectionBulletNumberStart
        {
            get
            {
                _lParaFormat.ParaMask = PFM_NUMBERINGSTART;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                // A start of 0 is reported as 1.
                return _lParaFormat.ParaNumberStart == 0 ? (Int16)1 : _lParaFormat.ParaNumberStart;
            }
            set
            {
                _lParaFormat.ParaMask = PFM_NUMBERINGSTART;
                _lParaFormat.ParaNumberStart = value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
            }
        }

        [DefaultValue(0)]
        [Description("Sets the paragraph spacing for the current selection or insertion point.")]
        [Browsable(true)]
        [Category("Appearance")]
        public int SelectionParagraphSpace
        {
            get
            {
                _lParaFormat.ParaMask = PFM_SPACEAFTER;
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
                return _lParaFormat.ParaSpaceAfter;
            }
            set
            {
                _lParaFormat.ParaMask = PFM_SPACEAFTER;
                _lParaFormat.ParaSpaceAfter = value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref _lParaFormat);
            }
        }

        public UnderlineStyle SelectionUnderlineStyle
        {
            get
            {
                _lCharFormat.dwMask = CFM_UNDERLINETYPE;
                SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
                // The low nibble of bUnderlineType holds the underline style and the high nibble
                // holds the color. For example, Wave (8) with Red (80) is stored as 88.
                return (UnderlineStyle)(_lCharFormat.bUnderlineType & 0x0f);
            }
            set
            {
                UnderlineColor newColor = SelectionUnderlineColor;

                // A style of None forces the color to Black (0), so no color bits are left behind
                // without an underline.
                if (value == UnderlineStyle.None)
                {
                    newColor = UnderlineColor.Black;
                }

                _lCharFormat.dwMask = CFM_UNDERLINETYPE;
                _lCharFormat.bUnderlineType = (byte)((byte)value | (byte)newColor);

                SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
            }
        }

        public UnderlineColor SelectionUnderlineColor
        {
            get
            {
                _lCharFormat.dwMask = CFM_UNDERLINETYPE;
                SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
                return (UnderlineColor)(_lCharFormat.bUnderlineType & 0xF0);
            }
            set
            {
                UnderlineStyle ustyle = SelectionUnderlineStyle;

                // An underline color can only be set when a style is already present. Without one,
                // the color is forced to Black (0).
                if (ustyle == UnderlineStyle.None)
                {
                    value = UnderlineColor.Black;
                }

                _lCharFormat.dwMask = CFM_UNDERLINETYPE;
                _lCharFormat.bUnderlineType = (byte)((byte)ustyle | (byte)value);


                SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
            }
        }

        [Browsable(false)]
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("Clears the character highlighting.")]
        public void ClearSelectionBackColor()
        {
            _lCharFormat.dwMask = CFM_BACKCOLOR;
            _lCharFormat.dwEffects = CFE_AUTOBACKCOLOR;
            _lCharFormat.crBackColor = -1;
            SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref _lCharFormat);
        }

        [Description("Enables or disabled automatic brace and bracket matching.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool AutoBraceMatching
        {
            get { return _autoBraceMatching; }
            set { _autoBraceMatching = value; }
        }

        [Browsable(true)]
        [Category("Behavior")]
        [Description("Brace match highlight color.")]
        public System.Drawing.Color BraceMatchHighlightColor
        {
            get { return _braceMatchHighlightColor; }
            set { _braceMatchHighlightColor = value; }
        }
        #region Windows messages

        /// <summary>
        /// Lock window updates. (Enter a LockWindowUpdate()/UnlockWindowUpdate() block)
        /// </summary>
        public void LockWindowUpdate()
        {
            // Calls nest by reference count. Only the first call saves the event mask, turns off
            // redraw and records the scroll position, so nested callers cannot overwrite that
            // saved state.
            _lockReference++;
            if (_lockReference > 1) return;

            SuspendLayout();
            // EM_SETEVENTMASK with 0 turns off the control's change notifications and returns the
            // previous mask. That mask is kept so the unlock call can put it back.
            _eventMask = SendMessage(new HandleRef(this, Handle), EM_SETEVENTMASK, 0, 0);
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);

            // retrieve scroll point
            SendMessage(new HandleRef(this, Handle), EM_GETSCROLLPOS, 0, ref _scrollPos);
        }

        /// <summary>
        /// Unlock window updates. (Enter a LockWindowUpdate()/UnlockWindowUpdate() block)
        /// </summary>
        public void UnlockWindowUpdate(bool restoreScrollPosition)
        {
            // Inner unlocks only decrement the count. The outermost unlock restores the scroll
            // position, redraw and event mask, in the reverse order of the lock.
            _lockReference--;
            if (_lockReference > 0) return;

            // A negative mask means the lock never sent EM_SETEVENTMASK, so no state is restored.
            // The count is then left at zero or below rather than reset.
            if (_eventMask < 0)
            {
                return;
            }

            _lockReference = 0;

            if (restoreScrollPosition)
            {
                // restore scroll point
                SendMessage(new HandleRef(this, Handle), EM_SETSCROLLPOS, 0, ref _scrollPos);
            }

            // redraw control
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
            SendMessage(new HandleRef(this, Handle), EM_SETEVENTMASK, 0, _eventMask);
            ResumeLayout();
        }

        #endregion

        #region Dirty Text Range helpers

        public bool HasDirtyTextRange()
        {
            // Uses the end as the test, so a range that ends at 0 counts as empty.
            return (_dirtyTextRangeEndPos > 0);
        }

        public void ClearDirtyTextRange()
        {
            _dirtyTextRangeStartPos = -1;
            _dirtyTextRangeEndPos = -1;
        }

        public TextMarker GetDirtyTextRange()
        {
            if (HasDirtyTextRange())
                return new TextMarker(_dirtyTextRangeStartPos, _dirtyTextRangeEndPos - _dirtyTextRangeStartPos);
            else
                return new TextMarker(0, 0);
        }

        public void UpdateDirtyTextRange(TextMarker textMarker)
        {
            UpdateDirtyTextRange(textMarker.StartPos, textMarker.Length);
        }

        /// <summary>
        /// Grows a single range [start, end) that covers every edit, with -1 meaning empty. A
        /// negative start is clamped to 0, since callers pass SelectionStart - 1 or SelectionStart
        /// - 2 near the start of the text.
        /// </summary>
        public void UpdateDirtyTextRange(int startPos, int length)
        {
            if (startPos < 0) startPos = 0;

            if (startPos < _dirtyTextRangeStartPos || _dirtyTextRangeStartPos < 0)
            {
                _dirtyTextRangeStartPos = startPos;
            }

            int endPos;
            // When the new edit starts inside or before the current end, its length is added to
            // the old end, which allows for text shifting right. For example, range 5..10 plus an
            // edit at 7 with length 3 gives an end of 13. Otherwise the end is the new start plus
            // its length.
            if (_dirtyTextRangeEndPos >= startPos)
            {
                endPos = _dirtyTextRangeEndPos + length;
            }
            else
            {
                endPos = startPos + length;
            }

            if (endPos > _dirtyTextRangeEndPos)
            {
                _dirtyTextRangeEndPos = endPos;
            }
        }
        #endregion Dirty Text Ranges

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Advanced typography is enabled as soon as the window handle exists. It has to be
            // reapplied whenever the handle is recreated, which this override does.
            SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
        }

        /// <summary>
        /// Mono does not move the window of a control made before it had a parent into the
        /// parent's window while the control is hidden: that window is let go, to be made again
        /// in the parent.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                DestroyHandle();
            }
            base.OnParentChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Cache invalidation and the TextChanged event are suppressed during a stylize pass.
            // Rewriting SelectedRtf only recolors the text and does not change it.
            if (!_isStylizing)
            {
                _statisticsDirty = true;
                _textCacheDirty = true;
                _htmlCacheDirty = true;

                base.OnTextChanged(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Back)
            {
                UpdateDirtyTextRange(SelectionStart - 1, 1);
            }
            else if (WORD_DELIMITERS.IndexOf(e.KeyChar) >= 0)
            {
                // Typing a word delimiter marks the two characters before the caret and the
                // delimiter itself, so the word just finished is treated as edited.
                UpdateDirtyTextRange(SelectionStart - 2, 3);
            }
            else if (!Char.IsControl(e.KeyChar))
            {
                UpdateDirtyTextRange(SelectionStart, 1);
            }
            if (!Char.IsControl(e.KeyChar) || e.KeyChar == '\r')
            {
                RecordTyping(e.KeyChar == '\r');
            }

            base.OnKeyPress(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Remembers whether Ctrl was held at key-down. A Ctrl+double-click then selects a
            // whole sentence instead of a word.
            _ctrlDown = e.Control;
            Keys key = e.KeyCode;
            // Also for the character that the key types over the selection.
            BreakRunAtSelectionEnd();
            if (key == Keys.Delete)
            {
                UpdateDirtyTextRange(SelectionStart, 1);
            }
            // Mono's control takes Ctrl+Z to its own undo, which Undo mends, and Ctrl+Y to nothing.
            else if (e.Control && key == Keys.Z)
            {
                Undo();
                e.Handled = true;
            }
            else if (e.Control && key == Keys.Y)
            {
                Redo();
                e.Handled = true;
            }
            // Mono's control pastes Ctrl+V and Shift+Insert itself, past WM_PASTE and the paste
            // event, and records no undo step of the rich text it pastes: they paste as the
            // document's Paste command does.
            else if (e.Control && key == Keys.V || e.Shift && key == Keys.Insert)
            {
                Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            _ctrlDown = false;
            base.OnKeyUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (_ctrlDown == true)
            {
                // sentence highlighted when ctrl+double-click
                TextMarker textMarker = FindDelimitedText(SelectionStart, TextDelimiterType.Sentence);
                Select(textMarker.StartPos, textMarker.Length);
                return;
            }
            base.OnMouseDoubleClick(e);

        }

        public override string Text
        {
            get
            {
                // Reading base.Text from a RichTextBox copies the whole control text. The cached
                // copy is refreshed only after OnTextChanged marks it dirty.
                if (_textCacheDirty)
                {
                    _text = base.Text;
                    _textCacheDirty = false;
                }
                return _text;
            }
            set
            {
                base.Text = value;
                _text = base.Text;
                _textCacheDirty = false;
            }
        }

        /// <summary>
        /// Mono's RichTextBox raises no TextChanged when Rtf is set, so the cached text and HTML would
        /// stay those of the text before; it is raised here, as the framework's control does. Mono
        /// gives all the text the control's font and colour when its handle is made, so the handle
        /// is made first, and the RTF is read in as SelectedRtf reads it.
        /// </summary>
        public new string Rtf
        {
            get { return EscapeTextBraces(base.Rtf); }
            set
            {
                if (!IsHandleCreated)
                {
                    CreateHandle();
                }
                SelectAll();
                SelectedRtf = value;
                OnTextChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mono ends the RTF of a selection with a \par more than it has line breaks, as it ends
        /// the whole text's, but not where the selection ends at the start of a line; there one is
        /// added, so that the RTF is read back the same way. Mono inserts RTF of several lines
        /// wrongly (the lines after the first go below the selection's line, which is not split),
        /// and text it reads in at the end of a line takes the place of a last run of one character,
        /// which gets the format of the run before it: the RTF is read in as one line, each \par
        /// held by a stand-in character, before a line break put after the caret; then the line
        /// break goes and the stand-ins become line breaks.
        /// </summary>
        public new string SelectedRtf
        {
            get
            {
                string rtf = EscapeTextBraces(base.SelectedRtf);
                int pars = ParagraphEnd.Matches(rtf).Count;
                return pars > SelectedText.Split('\n').Length - 1 ? rtf : rtf.Insert(rtf.LastIndexOf('}'), @"\par");
            }
            set
            {
                int start = SelectionStart;
                base.SelectedText = "";
                base.SelectedText = "\n";
                Select(start, 0);
                int length = base.Text.Length;
                // The \par that ends the RTF is no line break.
                base.SelectedRtf = Regex.Replace(ParagraphEnd.Replace(value, @"\'01"), @"\\'01(?=\s*}[\s\0]*$)", "");
                length = base.Text.Length - length;
                string text = base.Text.Substring(start, length);
                Select(start + length, 1);
                base.SelectedText = "";
                for (int i = length - 1; i >= 0; i--)
                {
                    if (text[i] == '\u0001')
                    {
                        // The line break goes in before the stand-in, not at the end of a line.
                        Select(start + i, 0);
                        base.SelectedText = "\n";
                        Select(start + i + 1, 1);
                        base.SelectedText = "";
                    }
                }
            }
        }

        private static readonly Regex ParagraphEnd = new Regex(@"(?<=(^|[^\\])(\\\\)*)\\par(?![a-z]) ?");

        /// <summary>
        /// Mono's RichTextBox escapes \, { and } in each run of text only over the run's length before
        /// escaping, so the last braces of a run can be written bare and, read back, open or close an
        /// RTF group. Its text, from \pard to the closing brace of the document, holds no group of its
        /// own, so every brace there is text and gets its backslash.
        /// </summary>
        private static string EscapeTextBraces(string rtf)
        {
            StringBuilder escaped = new StringBuilder(rtf);
            int end = rtf.LastIndexOf('}');
            for (int i = Math.Max(rtf.IndexOf(@"\pard"), 0); i < end; i++)
            {
                if (escaped[i] == '\\')
                {
                    i++;
                }
                else if (escaped[i] == '{' || escaped[i] == '}')
                {
                    escaped.Insert(i++, '\\');
                    end++;
                }
            }
            return escaped.ToString();
        }

        public new void Paste()
        {
            if (OnPaste() == true)
            {
                // The framework's paste sends WM_PASTE, whose OnPaste has just run here.
                _pasting = true;
                base.Paste();
                _pasting = false;
            }
        }

        public new void Paste(DataFormats.Format clipFormat)
        {
            if (OnPaste() == true)
            {
                base.Paste(clipFormat);
            }
        }

        private bool OnPaste()
        {
            PasteArgs pasteArgs = new PasteArgs(Clipboard.GetDataObject());
            if (PasteEvent != null)
            {
                PasteEvent(this, pasteArgs);

                // If a listener flags the data as modified, the clipboard is replaced with the
                // data for the object's first listed format only. Any other formats on the
                // clipboard are dropped before the base paste reads it.
                if (pasteArgs.Modified)
                {
                    Clipboard.SetDataObject(pasteArgs.Data.GetData(pasteArgs.Data.GetFormats()[0]));
                }
            }

            if (pasteArgs.Cancel == false)
            {
                BreakRunAtSelectionEnd();
                // Marks the pasted span as dirty, using the caret position as the start and the
                // plain-text length as the extent. A paste with no string format marks nothing.
                string data = Convert.ToString(pasteArgs.Data.GetData(DataFormats.StringFormat));
                if (data != null && data.Length > 0)
                {
                    UpdateDirtyTextRange(SelectionStart, data.Length);
                }

                return true;
            }

            return false;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_PAINT:
                    // Paints are swallowed while any lock is held. This goes with WM_SETREDRAW
                    // off, so intermediate selections and colorings during a batch are never
                    // drawn.
                    if (_lockReference > 0)
                    {
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    base.WndProc(ref m);
                    break;

                // A keyboard or context-menu paste arrives as WM_PASTE. Routing it through OnPaste
                // gives PasteEvent listeners the same chance to cancel as the public Paste
                // methods.
                case WM_PASTE:
                    if (!_pasting && OnPaste() == false)
                    {
                        return;
                    }
                    base.WndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// LoadFile refreshes _text but does not clear _textCacheDirty.
        /// </summary>
        public new void LoadFile(string path)
        {
            base.LoadFile(path);
            _text = base.Text;
        }

        public new void LoadFile(string path, RichTextBoxStreamType fileType)
        {
            if (fileType == RichTextBoxStreamType.RichText)
            {
                // Read as the Rtf property reads it, a byte above 127 as RTF also writes it (\'hh).
                Rtf = string.Concat(System.IO.File.ReadAllBytes(path).Select(b => b < 128 ? ((char)b).ToString() : @"\'" + b.ToString("x2")));
            }
            else
            {
                base.LoadFile(path, fileType);
            }
            _text = base.Text;
        }

        public new void LoadFile(System.IO.Stream data, RichTextBoxStreamType fileType)
        {
            base.LoadFile(data, fileType);
            _text = base.Text;
        }

        /// <summary>
        /// Mono saves RTF with the bare braces that the Rtf property escapes, and plain text as the
        /// wrapped lines of the display: the control's own RTF or text lines are written instead.
        /// </summary>
        public new void SaveFile(string path, RichTextBoxStreamType fileType)
        {
            System.IO.File.WriteAllText(path, fileType == RichTextBoxStreamType.PlainText ? Text : Rtf);
        }

        /// <summary>
        /// Mono's Select places some selections wrongly when the control already has one and the
        /// text wraps; the caret is put first and the selection drawn from it.
        /// </summary>
        public new void Select(int start, int length)
        {
            base.Select(start, 0);
            SelectionLength = length;
        }

        /// <summary>
        /// Text put in over the selection breaks the run at its end first, as a deletion does.
        /// </summary>
        public override string SelectedText
        {
            get { return base.SelectedText; }
            set
            {
                BreakRunAtSelectionEnd();
                base.SelectedText = value;
            }
        }

        /// <summary>
        /// Mono counts one character more than is selected for each line end or wrap that a
        /// selection runs over; the selected text has the selection's length.
        /// </summary>
        public override int SelectionLength
        {
            get { return SelectedText.Length; }
            set { base.SelectionLength = value; }
        }

        /// <summary>
        /// Mono also gives the font to the character after a selection that ends on another of its
        /// lines than it starts (past a line end or wrap): the selection short of its last
        /// character is given it then, which Mono carries to that character; the selection
        /// notifications are held off meanwhile. Mono reads no font of a selection of runs in
        /// other styles, or over lines; as the framework's control does, it is then the font of
        /// the first run in the styles that all the runs have, or none where their fonts differ.
        /// </summary>
        public new System.Drawing.Font SelectionFont
        {
            get
            {
                int start = SelectionStart, end = start + SelectionLength;
                List<object[]> runs = MonoRuns(start, end).Where(run => (int)run[1] > 0 && (int)run[0] < end && (int)run[0] + (int)run[1] > start).ToList();
                if (runs.Count < 2)
                {
                    return base.SelectionFont;
                }
                System.Drawing.Font font = (System.Drawing.Font)runs[0][2];
                return runs.Any(run => ((System.Drawing.Font)run[2]).Name != font.Name) ? null : new System.Drawing.Font(font, runs.Aggregate(font.Style, (style, run) => style & ((System.Drawing.Font)run[2]).Style));
            }
            set
            {
                int start = SelectionStart, length = SelectionLength;
                object document = MonoDocument;
                bool over = document != null && length > 1 && MonoField(MonoField(document, "selection_start"), "line") != MonoField(MonoField(document, "selection_end"), "line");
                LockWindowUpdate();
                if (over) Select(start, length - 1);
                base.SelectionFont = value;
                if (over) Select(start, length);
                UnlockWindowUpdate(false);
            }
        }

        public new void Cut()
        {
            BreakRunAtSelectionEnd();
            base.Cut();
            UpdateDirtyTextRange(SelectionStart - 2, 3);
        }

        public new void Undo()
        {
            if (_hasStylizeSteps)
            {
                // After a stylize commit, undo steps whose action name equals PARAGRAPH_DELIMITERS
                // are skipped first, so one user Undo reverses real edits rather than recolor
                // steps.
                while (CanUndo && UndoActionName == PARAGRAPH_DELIMITERS)
                {
                    UndoStep();
                }
            }

            UndoStep();
        }

        /// <summary>
        /// Mono's control undoes a step wrongly: it takes back one character more than an inserted
        /// string, and puts a deleted string back short of its last character where a line follows;
        /// its redo puts records back at lines and positions that no longer fit the text.
        /// Here its records of the step (down to the start of a user action, or typing with the
        /// selection it was typed over) are undone, or with redo done again, by selecting and
        /// replacing, with its recording and the selection notifications held off, and go to its
        /// other list as its own undo and redo put them. A control without those records undoes
        /// and redoes as it does.
        /// </summary>
        private void UndoStep(bool redo = false)
        {
            object document = MonoDocument;
            object undo = document == null ? null : MonoField(document, "undo");
            if (undo == null)
            {
                if (redo) base.Redo(); else base.Undo();
                return;
            }

            Stack actions = (Stack)MonoField(undo, redo ? "redo_actions" : "undo_actions"), done = (Stack)MonoField(undo, redo ? "undo_actions" : "redo_actions");
            MonoField(undo, "locked", true);
            LockWindowUpdate();
            try
            {
                string last = null;
                while (actions.Count > 0)
                {
                    object action = actions.Pop();
                    done.Push(action);
                    string type = MonoField(action, "type").ToString();
                    object data = MonoField(action, "data");
                    if (type == "InsertString" || type == "Typing" || type == "DeleteString")
                    {
                        int index = MonoIndex(document, action);
                        string deleted = "";
                        for (object part = type == "DeleteString" ? data : null; part != null; part = MonoField(part, "right"))
                        {
                            deleted += MonoField(part, "text");
                        }
                        string inserted = type == "DeleteString" ? "" : data.ToString();
                        DropEmptyTags(document);
                        Select(index, (redo ? deleted : inserted).Length);
                        string text = redo ? inserted : deleted;
                        ReplaceKeepingFormat(text, () => base.SelectedText = text);
                    }
                    // Steps part below the start of a user action, below typing, and below a
                    // selection deleted, or typed over, outside of one; redo stops where undo stopped.
                    object[] rest = actions.ToArray();
                    string next = rest.Length > 0 ? MonoField(rest[0], "type").ToString() : null;
                    string below = redo ? type : next, above = redo ? next : type, over = redo ? (rest.Length > 1 ? MonoField(rest[1], "type").ToString() : null) : last;
                    if (above == "UserActionBegin" || above == "Typing" && below != "DeleteString" || above == "DeleteString" && over != "InsertString" && over != "UserActionEnd")
                    {
                        break;
                    }
                    last = type;
                }
                // Mono keeps the length of the selection replaced last, which its selection's font
                // reads past the text.
                DropEmptyTags(document);
                Select(SelectionStart, 0);
            }
            finally
            {
                MonoField(undo, "locked", false);
                UnlockWindowUpdate(false);
            }
            OnSelectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Mono adds each typed character to the typing step on top of its undo steps, wherever the
        /// caret is, and records no line break typed: a typing step is begun where the caret is not
        /// at the end of the one on top, and a line break typed goes into it.
        /// </summary>
        private void RecordTyping(bool lineBreak)
        {
            object document = MonoDocument;
            object undo = document == null ? null : MonoField(document, "undo");
            if (undo == null || SelectionLength > 0 || (bool)MonoField(undo, "locked"))
            {
                return;
            }
            Stack actions = (Stack)MonoField(undo, "undo_actions");
            object typing = actions.Count > 0 ? actions.Peek() : null;
            if (typing == null || MonoField(typing, "type").ToString() != "Typing" || MonoIndex(document, typing) + MonoField(typing, "data").ToString().Length != SelectionStart)
            {
                object[] at = { SelectionStart, null, null, 0 };
                document.GetType().GetMethod("CharIndexToLineTag", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, at);
                // A new step is a typing step (the first of Mono's step types).
                typing = Activator.CreateInstance(undo.GetType().GetNestedType("Action", BindingFlags.NonPublic), true);
                MonoField(typing, "data", new StringBuilder());
                MonoField(typing, "line_no", MonoField(at[1], "line_no"));
                MonoField(typing, "pos", at[3]);
                actions.Push(typing);
                ((Stack)MonoField(undo, "redo_actions")).Clear();
            }
            if (lineBreak)
            {
                ((StringBuilder)MonoField(typing, "data")).Append('\n');
            }
        }

        /// <summary>
        /// Mono gives text put in over a selection the format of the character before it, or at the
        /// end of a line that of the run before a last run of one character, which it also gives
        /// that character; and it puts the last run of the line where the selection ends, where it
        /// is no longer than the text taken out, into the run before it. After replace puts text in
        /// its place, the font and colour of that last run are put back, and where the text is the
        /// same those of the selection and of the run after it, into which a run that ends a line
        /// is also given; otherwise the text put in gets those of the character before it. Also
        /// where Mono's caret, left past a line that the text put in wraps, throws after it.
        /// </summary>
        private void ReplaceKeepingFormat(string text, Action replace)
        {
            object document = MonoDocument;
            int start = SelectionStart, end = start + SelectionLength, shift = text.Length - SelectionLength;
            bool same = text == SelectedText;
            List<object[]> runs = new List<object[]>();
            foreach (object[] run in MonoRuns(start, end))
            {
                int index = (int)run[0], length = (int)run[1];
                if (same ? index <= end && index + length > start : index < start && index + length >= start)
                {
                    runs.Add(new[] { index, same ? length : start - index + text.Length, run[2], run[3] });
                }
                else if ((bool)run[4] && index >= end)
                {
                    runs.Add(new[] { index + shift, length, run[2], run[3] });
                }
            }
            try
            {
                BreakRunAtSelectionEnd();
                replace();
            }
            finally
            {
                TextMarker after = new TextMarker(SelectionStart, SelectionLength);
                LockWindowUpdate();
                // Mono lays out the lines again for each font and colour set, unless told to wait.
                document?.GetType().GetMethod("SuspendRecalc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, null);
                foreach (object[] run in runs.Where(run => (int)run[1] > 0))
                {
                    Select((int)run[0], (int)run[1]);
                    SelectionFont = (System.Drawing.Font)run[2];
                    SelectionColor = (System.Drawing.Color)run[3];
                }
                if (document != null)
                {
                    document.GetType().GetMethod("ResumeRecalc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new object[] { true });
                    DropEmptyTags(document);
                }
                Select(after);
                UnlockWindowUpdate(false);
            }
        }

        /// <summary>
        /// Mono's deletion of a selection over runs that ends where a run starts leaves that run
        /// where it was, past the text of its line, where it fails to draw it, and gives its text
        /// the format of the run before it. A run of no text is put in before it first, which Mono
        /// leaves there instead and takes off; and after it where it is the last of its line, as
        /// Mono takes off a last run that the deletion leaves with no text.
        /// </summary>
        private void BreakRunAtSelectionEnd()
        {
            object document = MonoDocument;
            if (document == null || base.SelectionLength == 0) return;
            object end = MonoField(document, "selection_end");
            int pos = (int)MonoField(end, "pos") + 1;
            object tag = MonoField(MonoField(end, "line"), "tags");
            PropertyInfo length = tag.GetType().GetProperty("Length");
            while (tag != null && ((int)MonoField(tag, "start") != pos || (int)length.GetValue(tag, null) == 0)) tag = MonoField(tag, "next");
            object before = tag == null ? null : MonoField(tag, "previous");
            if (before == null) return;
            MethodInfo split = tag.GetType().GetMethod("Break");
            if ((int)length.GetValue(before, null) > 0) split.Invoke(before, new object[] { pos });
            if (MonoField(tag, "next") == null) split.Invoke(tag, new object[] { pos + (int)length.GetValue(tag, null) });
        }

        /// <summary>
        /// The runs of text on Mono's lines from the one with the character at start to the one
        /// with the character at end: where each starts, its length short of the line's end, its
        /// font and colour, and whether it is the last of the line at end. None where the
        /// framework's control has no such lines.
        /// </summary>
        private List<object[]> MonoRuns(int start, int end)
        {
            object document = MonoDocument;
            List<object[]> runs = new List<object[]>();
            if (document != null)
            {
                object[] first = { start, null, null, 0 }, last = { end, null, null, 0 };
                MethodInfo lineOf = document.GetType().GetMethod("CharIndexToLineTag", BindingFlags.Instance | BindingFlags.NonPublic);
                lineOf.Invoke(document, first);
                lineOf.Invoke(document, last);
                for (int number = (int)MonoField(first[1], "line_no"); number <= (int)MonoField(last[1], "line_no"); number++)
                {
                    object line = document.GetType().GetMethod("GetLine", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new object[] { number });
                    int lineStart = MonoIndex(document, line, 0);
                    int lineEnd = lineStart + (int)line.GetType().GetMethod("TextLengthWithoutEnding", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(line, null);
                    for (object tag = MonoField(line, "tags"); tag != null; tag = MonoField(tag, "next"))
                    {
                        int tagStart = lineStart + (int)MonoField(tag, "start") - 1;
                        runs.Add(new object[] { tagStart, Math.Min((int)tag.GetType().GetProperty("Length").GetValue(tag, null), lineEnd - tagStart), MonoField(tag, "font"), MonoField(tag, "color"), line == last[1] && MonoField(tag, "next") == null });
                    }
                }
            }
            return runs;
        }

        /// <summary>
        /// Where in the text one of Mono's undo records stands.
        /// </summary>
        private static int MonoIndex(object document, object action)
        {
            object line = document.GetType().GetMethod("GetLine", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new[] { MonoField(action, "line_no") });
            return MonoIndex(document, line, MonoField(action, "pos"));
        }

        /// <summary>
        /// Where in the text a position on one of Mono's lines stands.
        /// </summary>
        private static int MonoIndex(object document, object line, object pos)
        {
            return (int)document.GetType().GetMethod("LineTagToCharIndex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new[] { line, pos });
        }

        /// <summary>
        /// Mono leaves a tag of no text where a replacement took all of a tag's text at the end of a
        /// line, and a later replacement there moves a tag past the line's end, which it then fails
        /// to draw: the tags of no text are taken off, as Mono's own tidying of a line does, here
        /// also at the end of the last line, so the caret is to be put again after it.
        /// </summary>
        private static void DropEmptyTags(object document)
        {
            MethodInfo getLine = document.GetType().GetMethod("GetLine", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo streamline = getLine.ReturnType.GetMethod("Streamline", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = (int)document.GetType().GetProperty("Lines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(document, null); i > 0; i--)
            {
                streamline.Invoke(getLine.Invoke(document, new object[] { i }), new object[] { 0 });
            }
        }

        /// <summary>
        /// The text of Mono's control, with its undo records, or null where the framework's control
        /// has none.
        /// </summary>
        private object MonoDocument
        {
            get { return typeof(TextBoxBase).GetField("document", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(this); }
        }

        private Stack MonoUndoActions
        {
            get { return MonoDocument == null ? null : (Stack)MonoField(MonoField(MonoDocument, "undo"), "undo_actions"); }
        }

        private static object MonoField(object owner, string name, object value = null)
        {
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (value != null)
            {
                field.SetValue(owner, value);
            }
            return field.GetValue(owner);
        }

        public new void Redo()
        {
            UndoStep(true);

            if (_hasStylizeSteps)
            {
                while (CanRedo && RedoActionName == PARAGRAPH_DELIMITERS)
                {
                    UndoStep(true);
                }
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            // While updates are locked the control sends no selection notifications (its event mask
            // is 0); Mono's control has no event mask, so they are dropped here. Otherwise the
            // selections made below would come back into this method without end.
            if (_lockReference > 0) return;

            TextMarker selectionInfo = new TextMarker(SelectionStart, SelectionLength);
            // Previous brace highlights are cleared before any new match is computed. Clearing
            // needs Select, which moves the caret, so the user's selection is captured first and
            // restored afterwards.
            if (_matchedBracePos >= 0 || _caretBracePos >= 0)
            {
                // Remove old highlights
                LockWindowUpdate();
                Select(_matchedBracePos, 1);
                ClearSelectionBackColor();
                Select(_caretBracePos, 1);
                ClearSelectionBackColor();

                // Restore user selection
                Select(selectionInfo);
                UnlockWindowUpdate(true);

                _caretBracePos = -1;
                _matchedBracePos = -1;
            }

            // AutoBraceMatching (Text brings the cached text read below up to date)
            if (_autoBraceMatching &&
                Focused &&
                _lockReference == 0 &&
                SelectionLength == 0 &&
                SelectionStart < Text.Length)
            {
                int iMatchPos = SelectionStart;
                int iBrackets = 0;
                char curChar = _text[iMatchPos];

                // Find matching brace / bracket
                char cMatchChar = '\0';
                bool searchBackward = false;
                switch (curChar)
                {
                    case '{':
                        cMatchChar = '}';
                        searchBackward = false;
                        break;
                    case '}':
                        cMatchChar = '{';
                        searchBackward = true;
                        break;
                    case '(':
                        cMatchChar = ')';
                        searchBackward = false;
                        break;
                    case ')':
                        cMatchChar = '(';
                        searchBackward = true;
                        break;
                    case '[':
                        cMatchChar = ']';
                        searchBackward = false;
                        break;
                    case ']':
                        cMatchChar = '[';
                        searchBackward = true;
                        break;
                }

                if (cMatchChar != '\0')
                {
                    int iDirection = (searchBackward == true) ? -1 : 1;

                    // Scans from the caret toward the partner brace and never crosses a line
                    // break. iBrackets starts at 0 and the caret's own brace bumps it to 1, so a
                    // partner is taken only at depth 1 or less. For "(a(b)c)" with the caret on
                    // the first '(', the inner pair raises the depth to 2 and back to 1, and the
                    // scan stops at the final ')'.
                    while ((searchBackward == false && iMatchPos < _text.Length) ||
                          (searchBackward == true && iMatchPos > 0))
                    {
                        if (_text[iMatchPos] == cMatchChar && iBrackets <= 1) break;
                        if (_text[iMatchPos] == '\r' || _text[iMatchPos] == '\n') break;

                        if (_text[iMatchPos] == curChar) iBrackets++;
                        else if (_text[iMatchPos] == cMatchChar) iBrackets--;

                        iMatchPos = iMatchPos + iDirection;
                    }

                    // Highlights only when the scan ended on the partner at depth exactly 1. Both
                    // positions are stored so the next selection change can clear the two
                    // highlighted characters.
                    if (iMatchPos < _text.Length && _text[iMatchPos] == cMatchChar && iBrackets == 1)
                    {
                        _matchedBracePos = iMatchPos;
                        _caretBracePos = SelectionStart;

                        LockWindowUpdate();
                        Select(_matchedBracePos, 1);
                        SelectionBackColor = BraceMatchHighlightColor;
                        Select(_caretBracePos, 1);
                        SelectionBackColor = BraceMatchHighlightColor;

                        // Restore user selection
                        Select(selectionInfo);
                        UnlockWindowUpdate(true);
                    }
                }

            }

            base.OnSelectionChanged(e);
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Enables automatic calculation of text statistics.")]
        public bool AutoTextStatistics
        {
            get { return _autoTextStatistics; }
            set
            {
                _autoTextStatistics = value;
                if (value) UpdateTextStatistics();
            }
        }

        [Browsable(false)]
        public bool TextStatisticsDirty
        {
            get
            {
                // With automatic statistics on, reading TextStatistics recalculates first, so the
                // values are never reported as stale.
                if (!_autoTextStatistics)
                {
                    return _statisticsDirty;
                }
                return false;
            }
            set { }
        }

        [Browsable(false)]
        public Statistics TextStatistics
        {
            get
            {
                if (_autoTextStatistics)
                {
                    UpdateTextStatistics();
                }
                return new Statistics(_statCharacters, _statWords, _statSentences, _statParagraphs);
            }
            set { }
        }

        public void UpdateTextStatistics()
        {
            if (_statisticsDirty)
            {
                CalculateStatistics();

                if (StatisticsUpdated != null)
                {
                    StatisticsUpdated(this, EventArgs.Empty);
                }
            }
        }

        private void CalculateStatistics()
        {
            // TEXT_TERMINATOR is appended so the final word or sentence meets a delimiter before
            // the end of the text. The character count therefore includes the terminator.
            string text = Text + TEXT_TERMINATOR;
            bool tagFlag = false;

            _statWords = 0;
            _statSentences = 0;
            _statParagraphs = 0;
            _statCharacters = text.Length;

            int i = 0;
            // Leading non-alphanumeric characters are skipped so that text starting with
            // punctuation or blank lines does not count an empty first word.
            while (i < _statCharacters && !Char.IsLetterOrDigit(text[i]))
            {
                i++;
            }

            while (i < _statCharacters)
            {
                // Skip to the end of the current word
                if (WORD_DELIMITERS.IndexOf(text[i]) < 0 && i < _statCharacters - 1)
                {
                    i++;
                    continue;
                }

                bool sentenceCounted = false;
                bool paragraphCounted = false;

                // Count Words
                if (!tagFlag)
                {
                    _statWords += 1;
                }

                // Runs at least once, so i always moves past the character the word scan stopped
                // on; a terminator ending in a letter or digit would otherwise never be passed.
                do
                {
                    //HTML START TAG
                    if (text[i] == '<')
                    {
                        tagFlag = true;
                    }
                    else if (tagFlag == true && text[i] == '>')
                    {
                        tagFlag = false;
                    }

                    // Each run of delimiters adds at most one sentence and one paragraph. For
                    // example, "Hi!\r\n" adds one sentence and one paragraph, not three.
                    if (!sentenceCounted && !tagFlag && SENTENCE_DELIMITERS.IndexOf(text[i]) >= 0)
                    {
                        _statSentences += 1;
                        sentenceCounted = true;
                    }

                    if (!paragraphCounted && PARAGRAPH_DELIMITERS.IndexOf(text[i]) >= 0)
                    {
                        _statParagraphs += 1;
                        paragraphCounted = true;
                        tagFlag = false;
                    }

                    i++;
                } while (i < _statCharacters && !Char.IsLetterOrDigit(text[i]));
            }

            _statisticsDirty = false;
        }


        /// <summary>
        ///Returns a substring of the text specified by the TextMarker structure.
        /// </summary>
        public string Substring(TextMarker textMarker)
        {
            return Substring(textMarker.StartPos, textMarker.Length);
        }

        /// <summary>
        /// Returns a substring of the text found in the specified direction from the TextMarker begin position until the delimiter described by the TextDelimiterType enumeration is found.
        /// </summary>
        public string Substring(TextMarker textMarker, TextDelimiterType TextDelimiterType)
        {
            return Substring(FindDelimitedText(textMarker, TextDelimiterType));
        }

        public string Substring(int startPos, TextDelimiterType TextDelimiterType)
        {
            return Substring(FindDelimitedText(startPos, TextDelimiterType));
        }


        public string Substring(int startPos, int length)
        {
            // Clamps the length to the end of the text, and returns "" for a negative start or a
            // non-positive length instead of throwing.
            if (startPos + length > Text.Length) length = Text.Length - startPos;
            if (length <= 0 || startPos < 0) return "";
            return Text.Substring(startPos, length);
        }

        /// <summary>
        /// The RTF the control starts with, as the designer sets it.
        /// </summary>
        public string InitialRtf
        {
            get { return Rtf; }
            set { Rtf = value; }
        }

        public TextMarker FindDelimitedText(int startPos, TextDelimiterType TextDelimiterType)
        {
            return FindDelimitedText(new TextMarker(startPos, 1), TextDelimiterType);
        }

        public TextMarker FindDelimitedText(TextMarker textMarker, TextDelimiterType textDelimiterType)
        {
            TextMarker returnTextMarker;

            switch (textDelimiterType)
            {
                case TextDelimiterType.Paragraph:
                    return FindDelimitedRange(textMarker, PARAGRAPH_DELIMITERS);

                case TextDelimiterType.Sentence:
                    return FindDelimitedRange(textMarker, SENTENCE_DELIMITERS);

                case TextDelimiterType.Word:
                    returnTextMarker = FindDelimitedRange(textMarker, WORD_DELIMITERS);
                    // A word match can end on its delimiter, so one trailing delimiter character
                    // is trimmed off the marker.
                    if (returnTextMarker.Length > 0 && 
                        returnTextMarker.StartPos + returnTextMarker.Length - 1 < Text.Length && 
                        WORD_DELIMITERS.IndexOf(Text[returnTextMarker.StartPos + returnTextMarker.Length - 1]) >= 0)
                    {
                        returnTextMarker.Length = returnTextMarker.Length - 1;
                    }
                    return returnTextMarker;

                default:
                    return textMarker;
            }
        }

        public IEnumerable<string> DelimitedText()
        {
            foreach (string text in DelimitedText(0, Text.Length, TextDelimiterType.Word))
            {
                yield return text;
            }
        }

        public IEnumerable<string> DelimitedText(TextMarker textMarker, TextDelimiterType textDelimiterType)
        {
            foreach (string text in DelimitedText(textMarker.StartPos, textMarker.Length, textDelimiterType))
            {
                yield return text;
            }
        }

        public IEnumerable<string> DelimitedText(int startPos, int length, TextDelimiterType textDelimiterType)
        {
            int localStartPos = startPos;
            int localEndPos = localStartPos + length;

            while (localStartPos < localEndPos)
            {
                TextMarker nextIndexInfo = FindDelimitedText(localStartPos, textDelimiterType);
                // Each step resumes one character past the returned marker, skipping the
                // delimiter. The loop ends once the next start passes startPos + length.
                localStartPos = nextIndexInfo.StartPos + nextIndexInfo.Length + 1;
                yield return Substring(nextIndexInfo);
            }
        }

        // desc:  Return a text marker of the begin and end indexes of the target string delimited
        //        by the meta characters defined in a character array
        private TextMarker FindDelimitedRange(TextMarker textMarker, string metaChars)
        {
            if (textMarker.StartPos < 0) return new TextMarker(0, 0);
            string text = Text + TEXT_TERMINATOR;

            int startPos = textMarker.StartPos;
            int endPos = textMarker.StartPos + textMarker.Length;
            // textLength excludes the appended terminator. This gives every scan below a
            // guaranteed stop character at text[textLength].
            int textLength = text.Length - 1;

            if (startPos < 0) startPos = 0;

            // Verify starting location
            while (startPos > 0 && startPos < textLength && metaChars.IndexOf(text[startPos]) < 0)
            {
                startPos--;
            }
            while (startPos < textLength && metaChars.IndexOf(text[startPos]) >= 0)
            {
                startPos++;
            }

            if (startPos > endPos) endPos = startPos;
            if (endPos > textLength) endPos = textLength;

            bool backSlash = false;
            bool angBrack = false;
            bool endFound = endPos >= textLength;

            // Skip over any html tags to locate the end of the text
            while (!endFound)
            {
                if (text[endPos] == '<')
                {
                    angBrack = true;
                }
                else if (angBrack && text[endPos] == '/' &&
                         ((endPos > 0 && text[endPos - 1] == '<') || (endPos < textLength && text[endPos + 1] == '>')))
                {
                    backSlash = true;
                }
                else if (angBrack && backSlash && text[endPos] == '>')
                {
                    backSlash = false;
                    angBrack = false;
                }

                if (endPos >= textLength)
                {
                    endFound = true;
                }
                else if (metaChars.IndexOf(text[endPos]) >= 0 && !angBrack)
                {
                    endFound = true;
                }
                else
                {
                    endFound = PARAGRAPH_DELIMITERS.IndexOf(text[endPos]) >= 0;
                }

                if (!endFound)
                {
                    endPos++;
                }
            }

            // Trims surrounding whitespace. The returned length is inclusive of endPos, hence the
            // +1.
            while (startPos < textLength && startPos < endPos && Char.IsWhiteSpace(text[startPos]))
            {
                startPos++;
            }
            while (endPos > startPos && Char.IsWhiteSpace(text[endPos]))
            {
                endPos--;
            }

            return new TextMarker(startPos, endPos - startPos + 1);
        }

        public void ReplaceAtPosition(string text, int startPos, int length)
        {
            TextMarker previousSelState = new TextMarker(SelectionStart, SelectionLength);

            // Get bounds of old text
            Select(startPos, length);

            // Replace old text with new text
            SelectedText = text;

            UpdateDirtyTextRange(FindDelimitedText(startPos, TextDelimiterType.Paragraph));

            // Adjust selection: it moves with text replaced before it, and grows or shrinks with
            // text replaced inside it.
            if (startPos < previousSelState.StartPos) previousSelState.StartPos -= length - text.Length;
            else if (startPos < previousSelState.StartPos + previousSelState.Length) previousSelState.Length -= length - text.Length;
            Select(previousSelState);
        }

        public void Select(TextMarker textMarker)
        {
            Select(textMarker.StartPos, textMarker.Length);
        }

        public StringBuilder StylizeBegin(string colorTable)
        {
            return StylizeBegin(colorTable, 0, Text.Length);
        }

        public StringBuilder StylizeBegin(string colorTable, TextMarker textMarker)
        {
            return StylizeBegin(colorTable, textMarker.StartPos, textMarker.Length);
        }

        /// <summary>
        /// Opens a batch edit that must be closed by StylizeCommit. It locks redraw, marks the
        /// control as stylizing and saves the user selection, then selects the range and returns
        /// its RTF for the caller to edit.
        /// </summary>
        public StringBuilder StylizeBegin(string colorTable, int startPos, int length)
        {
            // setup
            LockWindowUpdate();
            _isStylizing = true;
            _stylizeSelection = new TextMarker(SelectionStart, SelectionLength);
            _stylizeUndoCount = MonoUndoActions == null ? 0 : MonoUndoActions.Count;

            // Get bounds of old text
            Select(startPos, length);
            ClearSelectionBackColor();

            // Catch parsing string
            _stylizeRtf = new StringBuilder(SelectedRtf);

            if (colorTable != "")
            {
                // An empty colorTable leaves the selection's existing RTF color table unchanged.
                ReplaceColorTable(_stylizeRtf, colorTable);
            }
            return _stylizeRtf;
        }

        public int StylizeClearColors()
        {
            return StylizeClearColors(-1, -1);
        }

        public int StylizeClearColors(TextMarker textMarker)
        {
            return StylizeClearColors(textMarker.StartPos, textMarker.Length);
        }

        /// <summary>
        /// Removes \cf control words from the pending RTF and returns how many characters of them
        /// were deleted. Buffers of three characters or fewer are left alone. The startPos and length
        /// arguments are not used.
        /// </summary>
        public int StylizeClearColors(int startPos, int length)
        {
            if (_stylizeRtf == null || _stylizeRtf.Length <= 3)
            {
                return 0;
            }

            // Text with no \cf word takes entry 0 of the colour table, which Mono writes as the
            // colour of the first run, not empty (auto) as the framework's control does: it is
            // emptied, so that the text whose colour words go takes the control's ForeColor.
            Match entryZero = Regex.Match(_stylizeRtf.ToString(), @"(?<=\{\\colortbl )[^;}]*");
            _stylizeRtf.Remove(entryZero.Index, entryZero.Length);

            int parseStringLength = _stylizeRtf.Length;

            bool markupStart = false;
            bool backSlashStart = false;
            int tagStart = -1;

            for (int i = 0; i < _stylizeRtf.Length; i++)
            {
                char c = _stylizeRtf[i];

                // Check for start of color tags
                if (tagStart < 0 &&
                    i < _stylizeRtf.Length - 3 &&
                    _stylizeRtf[i] == '\\' &&
                    _stylizeRtf[i + 1] == 'c' &&
                    _stylizeRtf[i + 2] == 'f')
                {
                    tagStart = i;
                    // Markup closes at whitespace, so a \cf word after whitespace is not inside it.
                    backSlashStart = markupStart && !Char.IsWhiteSpace(_stylizeRtf[i - 1]);
                    continue;
                }

                // Remove color tag closed by the next control word or group
                if ((c == '\\' || c == '{') && tagStart >= 0)
                {
                    // A \cf word that ends at the next '\\' or '{' is removed up to that
                    // character. The index is moved back to before tagStart so scanning resumes on
                    // the delimiter.
                    _stylizeRtf.Remove(tagStart, i - tagStart);
                    i -= i - tagStart + 1;

                    backSlashStart = false;
                    tagStart = -1;
                    continue;
                }

                // Remove color tag closed by whitespace
                if (Char.IsWhiteSpace(c) && tagStart >= 0)
                {
                    // A \cf word that ends at whitespace also loses the following space, unless it
                    // began inside other markup, where the space may belong to the surrounding
                    // control word.
                    if (backSlashStart)
                    {
                        _stylizeRtf.Remove(tagStart, i - tagStart);
                        i -= i - tagStart;
                    }
                    else
                    {
                        _stylizeRtf.Remove(tagStart, i - tagStart + 1);
                        i -= i - tagStart + 1;
                    }

                    backSlashStart = false;
                    tagStart = -1;
                    continue;
                }

                // An escaped character is text: it ends markup and does not start any.
                if (c == '\\' && i < _stylizeRtf.Length - 1 && IsRtfSymbol(_stylizeRtf[i + 1]))
                {
                    markupStart = false;
                    i++;
                    continue;
                }

                // check for markup start
                if ((c == '\\' || c == '{') &&
                    markupStart == false &&
                    tagStart < 0 &&
                    i < _stylizeRtf.Length - 1 &&
                    !IsRtfSymbol(_stylizeRtf[i + 1]))
                {
                    markupStart = true;
                    continue;
                }

                // check for closures
                if (markupStart == true &&
                    (Char.IsWhiteSpace(_stylizeRtf[i - 1]) ||
                     (i > 2 && _stylizeRtf[i - 1] == '}' && _stylizeRtf[i - 1] != '\\')))
                {
                    markupStart = false;
                    continue;
                }

                if (markupStart == true &&
                    i > 0 &&
                    _stylizeRtf[i - 1] == '\\' &&
                    RTF_METACHARS.IndexOf(c) >= 0)
                {
                    markupStart = false;
                }
            }

            return parseStringLength - _stylizeRtf.Length;
        }

        /// <summary>
        /// Whether a backslash before c escapes it rather than starting markup: RTF's control
        /// symbols are a backslash and any character but a letter (\{ \} \\ \' ...).
        /// </summary>
        private static bool IsRtfSymbol(char c)
        {
            return RTF_METACHARS.IndexOf(c) >= 0 || !Char.IsLetter(c);
        }

        public void StylizeCommit()
        {
            StylizeCommit(false);
        }

        public void StylizeCommit(bool restoreScrollPosition)
        {
            if (_stylizeRtf == null)
            {
                return;
            }

            // Commit changes
            if (_stylizeRtf.ToString() != SelectedRtf)
            {
                SelectedRtf = _stylizeRtf.ToString();
                if (MonoDocument != null)
                {
                    DropEmptyTags(MonoDocument);
                }
            }
            // Mono records the rewriting of the text as edits, which Undo would replay over the
            // text: they are taken off its undo steps.
            Stack undoActions = MonoUndoActions;
            while (undoActions != null && undoActions.Count > _stylizeUndoCount)
            {
                undoActions.Pop();
            }

            // tear-down
            _stylizeRtf = null;

            Select(_stylizeSelection.StartPos, _stylizeSelection.Length);
            _isStylizing = false;
            // Marks the document as having stylize undo steps, which Undo and Redo skip.
            _hasStylizeSteps = true;

            // redraw control
            UnlockWindowUpdate(restoreScrollPosition);
        }

        private void ReplaceColorTable(StringBuilder rtf, string colorTable)
        {
            // If the RTF already has a color table entry starting at "\blue", the whole group up
            // to the next '}' is replaced. Otherwise the table is inserted at the anchor.
            int bPos = rtf.ToString().IndexOf(@"\blue");
            int fontTable = rtf.ToString().IndexOf(@"{\fonttbl");
            if (bPos < 0 && fontTable >= 0)
            {
                // Mono writes no color table while all the text has the default color: a table of
                // one entry is put after the font table, where RTF has it, for the branch below.
                int depth = 0;
                do
                {
                    depth += rtf[fontTable] == '{' ? 1 : rtf[fontTable] == '}' ? -1 : 0;
                    fontTable++;
                } while (depth > 0);
                rtf.Insert(fontTable, @"{\colortbl \red0\green0\blue0;}");
                bPos = rtf.ToString().IndexOf(@"\blue");
            }
            if (bPos >= 0)
            {
                int bPosEnd = rtf.ToString().IndexOf('}', bPos);
                string colorTag = rtf.ToString().Substring(bPos, bPosEnd - bPos + 1);

                if (colorTag != colorTable)
                {
                    rtf.Replace(colorTag, colorTable);
                }
                return;
            }

            int tablePos = rtf.ToString().IndexOf(COLOR_TABLE_ANCHOR);
            int insertPos = rtf.ToString().IndexOf('{', tablePos);
            if (insertPos == -1)
            {
                insertPos = rtf.ToString().IndexOf('}', tablePos);
            }
            rtf.Insert(insertPos, colorTable);
        }

        public void InsertUndoMarker()
        {
            if (Text.Length == 0) return;

            // The selection is shortened so it does not include the terminator text.
            if (SelectedText.EndsWith(TEXT_TERMINATOR))
            {
                SelectionLength = SelectionLength - 1;
            }

            IDataObject objData = Clipboard.GetDataObject();
            TextMarker textMarker = new TextMarker(SelectionStart, SelectionLength);

            // A caret with no selection is widened to one neighbouring character. Re-pasting that
            // character leaves the text as it was but adds one undo step.
            if (SelectionLength == 0 && SelectionStart > 0)
            {
                Select(SelectionStart - 1, 1);
            }
            else if (SelectionLength == 0 && SelectionStart == 0 && Text.Length > 0)
            {
                Select(0, 1);
            }

            // Re-paste the selection to create a Unit-of-Work
            try
            {
                Clipboard.SetText(SelectedText);
                ReplaceKeepingFormat(SelectedText, () => base.Paste());
            }
            catch { }

            // restore original selection
            Select(textMarker.StartPos, textMarker.Length);

            // restore the original clipboard text
            try
            {
                // Only plain text is put back on the clipboard, so any other formats it held
                // before are lost.
                if (objData.GetData(DataFormats.Text) != null)
                {
                    Clipboard.SetText(objData.GetData(DataFormats.Text).ToString());
                }
            }
            catch { }
        }


        public FormatStyle GetFormatAtCursor()
        {
            CHARFORMAT charFormat = CharFormat;
            ParaFormatData paragraphFormat = ParaFormat;
            FormatStyle returnStyle = FormatStyle.None;

            if ((charFormat.dwEffects & CFM_BOLD) == CFM_BOLD)
            {
                returnStyle = returnStyle | FormatStyle.Bold;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Bold;
            }

            if ((charFormat.dwEffects & CFM_ITALIC) == CFM_ITALIC)
            {
                returnStyle = returnStyle | FormatStyle.Italic;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Italic;
            }

            if ((charFormat.dwEffects & CFM_UNDERLINE) == CFM_UNDERLINE)
            {
                returnStyle = returnStyle | FormatStyle.Underline;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Underline;
            }

            if (paragraphFormat.ParaAlignment == PFA_CENTER)
            {
                returnStyle = returnStyle | FormatStyle.AlignCenter;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.AlignCenter;
            }

            if (paragraphFormat.ParaAlignment == PFA_LEFT)
            {
                returnStyle = returnStyle | FormatStyle.AlignLeft;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.AlignLeft;
            }

            if (paragraphFormat.ParaAlignment == PFA_RIGHT)
            {
                returnStyle = returnStyle | FormatStyle.AlignRight;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.AlignRight;
            }

            if (paragraphFormat.ParaAlignment == PFA_JUSTIFY)
            {
                returnStyle = returnStyle | FormatStyle.AlignJustify;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.AlignJustify;
            }

            if (paragraphFormat.ParaNumbering == PFN_BULLET)
            {
                returnStyle = returnStyle | FormatStyle.Bullet;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Bullet;
            }

            if (paragraphFormat.ParaNumbering == PFN_NUMBERING)
            {
                returnStyle = returnStyle | FormatStyle.Numbering;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Numbering;
            }

            // Indent is reported only for paragraphs that are not bulleted or numbered, since list
            // items are indented anyway.
            if (SelectionIndent > 0 &&
                paragraphFormat.ParaNumbering != PFN_NUMBERING &&
                paragraphFormat.ParaNumbering != PFN_BULLET)
            {
                returnStyle = returnStyle | FormatStyle.Indent;
            }
            else
            {
                returnStyle = returnStyle & ~FormatStyle.Indent;
            }

            return returnStyle;
        }

        public string HTML
        {
            get
            {
                if (_htmlCacheDirty == true)
                {
                    _html = GetHtml();
                    _htmlCacheDirty = false;
                }
                return _html;
            }
            set
            {
            }
        }

        private string GetHtml()
        {
            // The control must be read on its UI thread, so calls from other threads are
            // marshalled with Invoke.
            if (InvokeRequired)
            {
                return (string)Invoke(new HtmlBuilderDelegate(GetHtml));
            }

            StringBuilder sbHtml = new StringBuilder((int)(Text.Length * 1.1));
            FormatStyle currentStyle = FormatStyle.None;

            Stack<FormatStyle> stateStack = new Stack<FormatStyle>();
            // The work is done on a private copy so that stepping the selection one character at a
            // time does not disturb the visible control or its selection.
            RichTextBoxX copy = new RichTextBoxX();

            try
            {
                copy.Rtf = Rtf;
                copy.LockWindowUpdate();

                string text = copy.Text;
                int size = text.Length;
                for (int i = 0; i < size; i++)
                {
                    copy.Select(i, 1);

                    // The character is read from the text: Mono selects nothing of an empty line.
                    char selectedChar = text[i];

                    FormatStyle sampleStyle = copy.GetFormatAtCursor();

                    // Line breaks carry no character styling. This keeps <B>, <I> and <U> from
                    // closing and reopening around each break, while the P flag drops at the break
                    // and so closes the paragraph there.
                    if (selectedChar == '\n' || selectedChar == '\r')
                    {
                        sampleStyle = sampleStyle & ~FormatStyle.Bold & ~FormatStyle.Underline
                                      & ~FormatStyle.Italic;
                    }
                    else
                    {
                        sampleStyle = sampleStyle | FormatStyle.Paragraph;
                    }

                    if (sampleStyle != currentStyle)
                    {
                        FormatStyle diffStart = sampleStyle & ~currentStyle;
                        FormatStyle diffEnd = currentStyle & ~sampleStyle;
                        // Closing a paragraph also closes its list state, so a list item's <LI> is
                        // ended together with it.
                        if ((diffEnd & FormatStyle.Paragraph) == FormatStyle.Paragraph)
                        {
                            diffEnd = diffEnd | (currentStyle & (FormatStyle.Numbering | FormatStyle.Bullet));
                        }
                        // Tags are popped until every ending style is closed. Styles popped only
                        // to reach a deeper tag are added back to diffStart to be reopened, which
                        // keeps the tags properly nested.
                        while (stateStack.Count > 0 && diffEnd != FormatStyle.None)
                        {
                            FormatStyle popped = stateStack.Pop();
                            sbHtml.Append(_HTMLEndTags[popped]);
                            if ((popped & diffEnd) == popped)
                            {
                                diffEnd = diffEnd & ~popped;
                            }
                            else
                            {
                                diffStart |= popped;
                            }
                        }
                        // New tags open in ascending enum value order, so paragraph-level flags
                        // open before character styles.
                        foreach (FormatStyle style in Enum.GetValues(typeof(FormatStyle)))
                        {
                            if (style != FormatStyle.None && (style & diffStart) == style)
                            {
                                FormatStyle tagStyle = style;
                                // Paragraph combined with Numbering or Bullet is looked up as a
                                // single key, which maps to <LI>.
                                if (tagStyle == FormatStyle.Paragraph)
                                {
                                    tagStyle = tagStyle | (sampleStyle & (FormatStyle.Numbering |
                                                                          FormatStyle.Bullet));
                                }
                                stateStack.Push(tagStyle);
                                sbHtml.Append(_HTMLStartTags[tagStyle]);
                            }
                        }
                        currentStyle = sampleStyle;
                    }

                    // Characters above 127 are written as numeric entities. For example, 'é' (233)
                    // becomes "&#233", with no trailing ';'.
                    if (selectedChar > 127)
                    {
                        sbHtml.Append(String.Format("&#{0}", System.Convert.ToInt32(selectedChar)));
                    }
                    else
                    {
                        sbHtml.Append(selectedChar);
                    }
                }
                // Any tags still open at the end of the text are closed.
                while (stateStack.Count > 0)
                {
                    sbHtml.Append(_HTMLEndTags[stateStack.Pop()]);
                }
            }
            finally
            {
                // The temporary control is always disposed, even if reading a character's format
                // fails.
                if (copy != null) copy.Dispose();
            }

            return sbHtml.ToString();
        }
        #endregion Public Properties
    }
}
