/*
 * Hosts one spin document as an MDI child of frmMain. SpinEditor holds the editable text with its
 * {a|b} groups, while originalEditor, spunEditor and htmlEditor are read-only renderings that
 * ShowView rebuilds from it on each switch. Commands run here and act on SpinEditor when it has
 * focus; the clipboard, select-all and undo commands are otherwise handed to
 * frmMain.ExecuteEditorCommand. Edits mark a dirty range on SpinEditor, and a 220 ms timer rotates
 * through a status-bar refresh, recolouring of that range and a rebuild of frmMain's spinners.
 * Recolouring runs SpinEngine.AnalyseDocumentContent between StylizeBegin and StylizeCommit, and
 * the engine calls back into the Process methods, which insert colour markup into the RTF text.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using TalvoDex.Controls;
using TalvoDex.Spinning;
using TalvoDex.Spelling;
using TalvoDex.Support;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    public sealed class frmDocument : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Caps the synonym buttons in the context menu. The button index starts at 1, so with 5 at
        /// most five synonyms are inserted, at menu positions 1 to 5, however many the thesaurus
        /// returns.
        /// </summary>
        private const int MaxSuggestions = 5;
        /// <summary>
        /// Number of characters from a word's start that ProcessSpinWord reads when it matches
        /// protected words and keywords. A match must be strictly shorter than this fragment,
        /// because the character after it must be read, so a protected phrase can be at most 99
        /// characters long.
        /// </summary>
        private const int ProtectedScanLength = 100;

        /// <summary>
        /// An empty name means the document has never been saved; FormClosing tests for "" to
        /// choose Save As instead of SaveFile.
        /// </summary>
        private string _fileName = "";
        private frmMain parentForm;
        private Random random;
        /// <summary>
        /// The last spin figure, shown as a percentage. CalculateSpin writes it from a
        /// first-synonym rendering, and ShowView writes it from the random rendering it has just
        /// shown.
        /// </summary>
        private float spin = 0;

        /// <summary>
        /// Selects which of the three timer jobs runs next: 0 refreshes the status bar, 1
        /// recolours, and 2 rebuilds the spinners. It wraps back to 0 after 2.
        /// </summary>
        private int timerJob;
        /// <summary>
        /// The range of the word or group under the context menu, as set by
        /// SpinEngine.GetCurrentWord. ShowContextMenu selects it again before the menu opens, so
        /// the menu actions work on that range.
        /// </summary>
        private int selCharPos;
        private int selCharLen;
        /// <summary>
        /// Counts timer ticks between spin recalculations.
        /// </summary>
        private int spinTick;

        /// <summary>
        /// The dirty flag, mirrored by a trailing "*" in the title. It is changed only through
        /// UpdateDocumentChanged.
        /// </summary>
        private bool docChanged;
        /// <summary>
        /// Set by DropData when files are dropped. The next TextChanged clears undo and consumes
        /// the flag without marking the document dirty.
        /// </summary>
        private bool fileDropped;
        /// <summary>
        /// These two flags are true only for the length of a HighlightText call. ProcessSpinWord
        /// reads them so a manual check colours words even when the matching automatic option is
        /// off.
        /// </summary>
        private bool forceSpelling;
        private bool forceNoSynonyms;
        /// <summary>
        /// Set when the Ctrl key goes down and cleared on the next key-up of any key. MouseDown
        /// reads it to turn a Ctrl+left-click into a spin-group selection.
        /// </summary>
        private bool ctrlDown;

        /// <summary>
        /// The commands are public, so frmMain, which receives this form through
        /// BindDocumentCommands and UpdateButtonEnables, can reach them; their Enabled and Checked
        /// states are set in this form.
        /// </summary>
        public global::DevComponents.DotNetBar.Command docCommandCut;
        public global::DevComponents.DotNetBar.Command docCommandCopy;
        public global::DevComponents.DotNetBar.Command docCommandPaste;
        public global::DevComponents.DotNetBar.Command docCommandDelete;
        public global::DevComponents.DotNetBar.Command docCommandSelectAll;
        public global::DevComponents.DotNetBar.Command docCommandUndo;
        public global::DevComponents.DotNetBar.Command docCommandRedo;
        public global::DevComponents.DotNetBar.Command docCommandFontBold;
        public global::DevComponents.DotNetBar.Command docCommandFontItalic;
        public global::DevComponents.DotNetBar.Command docCommandFontUnderline;
        public global::DevComponents.DotNetBar.Command docCommandAlignLeft;
        public global::DevComponents.DotNetBar.Command docCommandAlignCenter;
        public global::DevComponents.DotNetBar.Command docCommandAlignRight;
        public global::DevComponents.DotNetBar.Command docCommandParaBullet;
        public global::DevComponents.DotNetBar.Command docCommandParaIndent;
        public global::DevComponents.DotNetBar.Command docCommandParaUnindent;
        public global::DevComponents.DotNetBar.Command docCommandParaNumberList;
        public global::DevComponents.DotNetBar.Command docCommandAlignJustify;
        public global::DevComponents.DotNetBar.Command docCommandSpelling;
        /// <summary>
        /// The only editable view, and the source from which ShowView derives every other view.
        /// </summary>
        public global::TalvoDex.Controls.RichTextBoxX SpinEditor;
        public global::DevComponents.DotNetBar.Command docCommandHyperlink;
        public global::DevComponents.DotNetBar.Command docCommandSynonyms;
        public global::DevComponents.DotNetBar.Command docCommandPopupSelect;
        public global::DevComponents.DotNetBar.Command docCommandManualSpell;
        public global::DevComponents.DotNetBar.Command docCommandManualSynonym;
        /// <summary>
        /// Runs the rotating background jobs. It starts enabled, so it ticks from construction on.
        /// </summary>
        private global::System.Windows.Forms.Timer suggestionTimer;
        public global::DevComponents.DotNetBar.Command docCommandNext;
        public global::DevComponents.DotNetBar.Command docCommandPrevious;
        /// <summary>
        /// Read-only view of the text with the groups reduced back to the original wording.
        /// ShowView fills it and clears it whenever another view is chosen.
        /// </summary>
        private global::TalvoDex.Controls.RichTextBoxX originalEditor;
        /// <summary>
        /// Read-only view of one random spun version. It is regenerated each time SpinView is
        /// chosen, so two visits show different text.
        /// </summary>
        private global::TalvoDex.Controls.RichTextBoxX spunEditor;
        public global::DevComponents.DotNetBar.Command docCommandEditor;
        public global::DevComponents.DotNetBar.Command docCommandZoom;
        public global::DevComponents.DotNetBar.BalloonTip BalloonTips;
        /// <summary>
        /// Shown in place of the read-only editors when frmMain's view format is WebBrowser.
        /// </summary>
        private global::System.Windows.Forms.WebBrowser htmlEditor;
        private global::System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the controls. Commands and the timer are created with the components container,
        /// so Dispose releases them with it. The three editors and the browser all dock to fill the
        /// client area, and only SpinEditor starts visible; ShowView decides which of them is shown
        /// afterwards.
        /// </summary>
        private void InitializeComponent() {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(frmDocument));
            this.docCommandCut = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandCopy = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandPaste = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandDelete = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandSelectAll = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandUndo = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandRedo = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandFontBold = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandFontItalic = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandFontUnderline = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandAlignLeft = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandAlignCenter = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandAlignRight = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandParaBullet = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandParaIndent = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandParaUnindent = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandParaNumberList = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandAlignJustify = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandSpelling = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandHyperlink = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandSynonyms = new global::DevComponents.DotNetBar.Command(this.components);
            this.suggestionTimer = new global::System.Windows.Forms.Timer(this.components);
            this.docCommandPopupSelect = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandManualSpell = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandManualSynonym = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandNext = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandPrevious = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandEditor = new global::DevComponents.DotNetBar.Command(this.components);
            this.docCommandZoom = new global::DevComponents.DotNetBar.Command(this.components);
            this.BalloonTips = new global::DevComponents.DotNetBar.BalloonTip();
            this.SpinEditor = new global::TalvoDex.Controls.RichTextBoxX();
            this.htmlEditor = new global::System.Windows.Forms.WebBrowser();
            this.spunEditor = new global::TalvoDex.Controls.RichTextBoxX();
            this.originalEditor = new global::TalvoDex.Controls.RichTextBoxX();
            this.SuspendLayout();
            this.docCommandCut.Name = "docCommandCut";
            this.docCommandCut.Executed += new global::System.EventHandler(this.docCommandCut_Executed);
            this.docCommandCopy.Name = "docCommandCopy";
            this.docCommandCopy.Executed += new global::System.EventHandler(this.docCommandCopy_Executed);
            this.docCommandPaste.Name = "docCommandPaste";
            this.docCommandPaste.Executed += new global::System.EventHandler(this.docCommandPaste_Executed);
            this.docCommandDelete.Name = "docCommandDelete";
            this.docCommandDelete.Executed += new global::System.EventHandler(this.docCommandDelete_Executed);
            this.docCommandSelectAll.Name = "docCommandSelectAll";
            this.docCommandSelectAll.Executed += new global::System.EventHandler(this.docCommandSelectAll_Executed);
            this.docCommandUndo.Name = "docCommandUndo";
            this.docCommandUndo.Executed += new global::System.EventHandler(this.docCommandUndo_Executed);
            this.docCommandRedo.Name = "docCommandRedo";
            this.docCommandRedo.Executed += new global::System.EventHandler(this.docCommandRedo_Executed);
            this.docCommandFontBold.Name = "docCommandFontBold";
            this.docCommandFontBold.Executed += new global::System.EventHandler(this.docCommandFontBold_Executed);
            this.docCommandFontItalic.Name = "docCommandFontItalic";
            this.docCommandFontItalic.Executed += new global::System.EventHandler(this.docCommandFontItalic_Executed);
            this.docCommandFontUnderline.Name = "docCommandFontUnderline";
            this.docCommandFontUnderline.Executed += new global::System.EventHandler(this.docCommandFontUnderline_Executed);
            this.docCommandAlignLeft.Name = "docCommandAlignLeft";
            this.docCommandAlignLeft.Executed += new global::System.EventHandler(this.docCommandAlignLeft_Executed);
            this.docCommandAlignCenter.Name = "docCommandAlignCenter";
            this.docCommandAlignCenter.Executed += new global::System.EventHandler(this.docCommandAlignCenter_Executed);
            this.docCommandAlignRight.Name = "docCommandAlignRight";
            this.docCommandAlignRight.Executed += new global::System.EventHandler(this.docCommandAlignRight_Executed);
            this.docCommandParaBullet.Name = "docCommandParaBullet";
            this.docCommandParaBullet.Executed += new global::System.EventHandler(this.docCommandParaBullet_Executed);
            this.docCommandParaIndent.Name = "docCommandParaIndent";
            this.docCommandParaIndent.Executed += new global::System.EventHandler(this.docCommandParaIndent_Executed);
            this.docCommandParaUnindent.Name = "docCommandParaUnindent";
            this.docCommandParaUnindent.Executed += new global::System.EventHandler(this.docCommandParaUnindent_Executed);
            this.docCommandParaNumberList.Name = "docCommandParaNumberList";
            this.docCommandParaNumberList.Executed += new global::System.EventHandler(this.docCommandParaNumberList_Executed);
            this.docCommandAlignJustify.Name = "docCommandAlignJustify";
            this.docCommandAlignJustify.Executed += new global::System.EventHandler(this.docCommandAlignJustify_Executed);
            this.docCommandSpelling.Name = "docCommandSpelling";
            this.docCommandSpelling.Executed += new global::System.EventHandler(this.docCommandSpelling_Executed);
            this.docCommandHyperlink.Name = "docCommandHyperlink";
            this.docCommandHyperlink.Executed += new global::System.EventHandler(this.docCommandHyperlink_Executed);
            this.docCommandSynonyms.Name = "docCommandSynonyms";
            this.docCommandSynonyms.Executed += new global::System.EventHandler(this.docCommandSynonyms_Executed);
            this.suggestionTimer.Enabled = true;
            this.suggestionTimer.Interval = 220;
            this.suggestionTimer.Tick += new global::System.EventHandler(this.suggestionTimer_Tick);
            this.docCommandPopupSelect.Name = "docCommandPopupSelect";
            this.docCommandPopupSelect.Executed += new global::System.EventHandler(this.docCommandPopupSelect_Executed);
            this.docCommandManualSpell.Name = "docCommandManualSpell";
            this.docCommandManualSpell.Executed += new global::System.EventHandler(this.docCommandManualSpell_Executed);
            this.docCommandManualSynonym.Name = "docCommandManualSynonym";
            this.docCommandManualSynonym.Executed += new global::System.EventHandler(this.docCommandManualSynonym_Executed);
            this.docCommandNext.Name = "docCommandNext";
            this.docCommandNext.Executed += new global::System.EventHandler(this.docCommandNext_Executed);
            this.docCommandPrevious.Name = "docCommandPrevious";
            this.docCommandPrevious.Executed += new global::System.EventHandler(this.docCommandPrevious_Executed);
            this.docCommandEditor.Name = "docCommandEditor";
            this.docCommandEditor.Executed += new global::System.EventHandler(this.docCommandEditor_Executed);
            this.docCommandZoom.Name = "docCommandZoom";
            this.docCommandZoom.Executed += new global::System.EventHandler(this.docCommandZoom_Executed);
            this.BalloonTips.AutoCloseTimeOut = 7;
            this.BalloonTips.InitialDelay = 400;
            this.BalloonTips.ShowBalloonOnFocus = false;
            this.SpinEditor.AcceptsTab = true;
            this.SpinEditor.AutoWordSelection = true;
            this.BalloonTips.SetBalloonCaption(this.SpinEditor, ResourceStrings.GetLocalizedString(45595));
            this.BalloonTips.SetBalloonText(this.SpinEditor, ResourceStrings.GetLocalizedString(72006));
            this.SpinEditor.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.SpinEditor.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.SpinEditor.DetectUrls = false;
            this.SpinEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.SpinEditor.EnableAutoDragDrop = true;
            this.SpinEditor.Font = new global::System.Drawing.Font("Arial Unicode MS", 9f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SpinEditor.HideSelection = false;
            this.SpinEditor.Location = new global::System.Drawing.Point(1, 1);
            this.SpinEditor.Name = "SpinEditor";
            this.SpinEditor.SelectionBulletNumberStart = 1;
            this.SpinEditor.RightMargin = 200;
            this.SpinEditor.SelectionUnderlineColor = global::TalvoDex.Controls.RichTextBoxX.UnderlineColor.Black;
            this.SpinEditor.SelectionUnderlineStyle = global::TalvoDex.Controls.RichTextBoxX.UnderlineStyle.Normal;
            this.SpinEditor.ShowSelectionMargin = false;
            this.SpinEditor.Size = new global::System.Drawing.Size(114, 0);
            this.SpinEditor.TabIndex = 0;
            this.SpinEditor.Text = "";
            this.SpinEditor.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.SpinEditor_KeyDown);
            this.SpinEditor.SelectionChanged += new global::System.EventHandler(this.SpinEditor_SelectionChanged);
            this.SpinEditor.PasteEvent += new global::TalvoDex.Controls.RichTextBoxX.PasteEventHandler(this.SpinEditor_Paste);
            this.SpinEditor.Enter += new global::System.EventHandler(this.SpinEditor_Enter);
            this.SpinEditor.Click += new global::System.EventHandler(this.SpinEditor_Click);
            this.SpinEditor.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.SpinEditor_MouseDown);
            this.SpinEditor.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.SpinEditor_KeyUp);
            this.SpinEditor.TextChanged += new global::System.EventHandler(this.SpinEditor_TextChanged);
            this.htmlEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.Location = new global::System.Drawing.Point(1, 1);
            this.htmlEditor.MinimumSize = new global::System.Drawing.Size(20, 20);
            this.htmlEditor.Name = "htmlEditor";
            this.htmlEditor.Size = new global::System.Drawing.Size(114, 20);
            this.htmlEditor.TabIndex = 3;
            this.htmlEditor.Visible = false;
            // The views are docked: Mono does not lay out a hidden anchored control again when the
            // window grows.
            this.spunEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.spunEditor.AcceptsTab = true;
            this.spunEditor.AutoWordSelection = true;
            this.spunEditor.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.spunEditor.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.spunEditor.Font = new global::System.Drawing.Font("Arial Unicode MS", 9f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spunEditor.HideSelection = false;
            this.spunEditor.Location = new global::System.Drawing.Point(1, 1);
            this.spunEditor.Name = "seEditor";
            this.spunEditor.ReadOnly = true;
            this.spunEditor.SelectionBulletNumberStart = 1;
            this.spunEditor.RightMargin = 200;
            this.spunEditor.SelectionUnderlineColor = global::TalvoDex.Controls.RichTextBoxX.UnderlineColor.Black;
            this.spunEditor.SelectionUnderlineStyle = global::TalvoDex.Controls.RichTextBoxX.UnderlineStyle.Normal;
            this.spunEditor.Size = new global::System.Drawing.Size(113, 0);
            this.spunEditor.TabIndex = 2;
            this.spunEditor.Text = "";
            this.spunEditor.Visible = false;
            this.originalEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.originalEditor.AcceptsTab = true;
            this.originalEditor.AutoWordSelection = true;
            this.originalEditor.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.originalEditor.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.originalEditor.Font = new global::System.Drawing.Font("Arial Unicode MS", 9f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.originalEditor.HideSelection = false;
            this.originalEditor.Location = new global::System.Drawing.Point(1, 1);
            this.originalEditor.Name = "suEditor";
            this.originalEditor.ReadOnly = true;
            this.originalEditor.SelectionBulletNumberStart = 1;
            this.originalEditor.RightMargin = 200;
            this.originalEditor.SelectionUnderlineColor = global::TalvoDex.Controls.RichTextBoxX.UnderlineColor.Black;
            this.originalEditor.SelectionUnderlineStyle = global::TalvoDex.Controls.RichTextBoxX.UnderlineStyle.Normal;
            this.originalEditor.Size = new global::System.Drawing.Size(113, 0);
            this.originalEditor.TabIndex = 1;
            this.originalEditor.Text = "";
            this.originalEditor.Visible = false;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(5F, 13F);
            this.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.ClientSize = new global::System.Drawing.Size(116, 0);
            this.ControlBox = false;
            this.Controls.Add(this.htmlEditor);
            this.Controls.Add(this.SpinEditor);
            this.Controls.Add(this.spunEditor);
            this.Controls.Add(this.originalEditor);
            this.DoubleBuffered = true;
            this.Icon = ((global::System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.Name = "frmDocument";
            this.Margin = new global::System.Windows.Forms.Padding(1);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "frmDocument";
            this.WindowState = global::System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new global::System.EventHandler(this.frmDocument_Activated);
            this.FormClosed += new global::System.Windows.Forms.FormClosedEventHandler(this.frmDocument_FormClosed);
            this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.frmDocument_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposing the container releases every Command and the timer. The editors and the
        /// browser belong to Controls, so base.Dispose handles them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The form needs a frmMain parent: ShowView, RefreshStatus and the timer handler use
        /// parentForm without a null check.
        /// </summary>
        public frmDocument(Form mdiParent, Random rand) {
            this.InitializeComponent();
            this.MdiParent = mdiParent;
            this.parentForm = mdiParent as frmMain;
            this.random = rand;
            // Loads an empty page so the browser holds a document before any HTML is assigned to
            // it.
            this.htmlEditor.Navigate("about:blank");
            // DragDrop is wired here rather than in InitializeComponent, and it routes every drop
            // on SpinEditor through DropData.
            this.SpinEditor.DragDrop += new DragEventHandler(this.SpinEditor_DragDrop);
        }

        /// <summary>
        /// Sets the title, random source and parent again before showing, so a form built earlier
        /// can be shown under a new parent.
        /// </summary>
        public void Show(Form mdiParent, Random rand, string title) {
            this.Text = title;
            this.random = rand;
            this.MdiParent = mdiParent;
            this.parentForm = mdiParent as frmMain;
            this.Show();
        }

        /// <summary>
        /// Hides Form.Show, so only calls made through a frmDocument reference reach it. It hooks
        /// option changes and applies fonts and colours before the first ShowView, so the first
        /// view is drawn with the configured settings.
        /// </summary>
        public new void Show() {
            this.WindowState = FormWindowState.Maximized;
            Options.Instance.DocOptionsChanged += new EventHandler(this.Config_Changed);
            this.Config_Changed(this, EventArgs.Empty);
            this.ShowView(DocumentViewModes.SpinEditor);
            base.Show();
            this.Activate();
        }

        /// <summary>
        /// Reads the dirty flag. Setting the property has no effect; changes go through
        /// UpdateDocumentChanged.
        /// </summary>
        public bool DocumentChanged {
            get {
                return this.docChanged;
            }
            set {
            }
        }

        public string FileName {
            get {
                return _fileName;
            }
            set {
                _fileName = value;
            }
        }

        public float Spin {
            get {
                return this.spin;
            }
            set {
                this.spin = value;
            }
        }

        /// <summary>
        /// Sets all three editors to the zoom stored in the options. It returns without any change
        /// when there is no frmMain parent.
        /// </summary>
        public void SetZoomFactor() {
            if (this.parentForm == null) { return; }
            this.SpinEditor.ZoomFactor = 1.0f;
            this.originalEditor.ZoomFactor = 1.0f;
            this.spunEditor.ZoomFactor = 1.0f;
            this.SpinEditor.ZoomFactor = Options.Instance.GUI.ZoomFactor;
            this.originalEditor.ZoomFactor = Options.Instance.GUI.ZoomFactor;
            this.spunEditor.ZoomFactor = Options.Instance.GUI.ZoomFactor;
        }

        /// <summary>
        /// Loads a file by exact extension match: ".rtf" as rich text and ".txt" as plain text. Any
        /// other case, ".RTF" included, throws inside the try, so the user sees the localized error
        /// box and the method returns false.
        /// </summary>
        public bool OpenFile(string fileName) {
            if (string.IsNullOrEmpty(fileName))
                return false;

            // A FileInfo constructor never returns null, so the null test below never stops the
            // method.
            FileInfo file = new FileInfo(fileName);
            if (file == null)
                return false;

            // Switches to the editable view first, so LoadFile fills the editor that is on show.
            this.ShowView(DocumentViewModes.SpinEditor);

            try {
                if (file.Extension == ".rtf") {
                    SpinEditor.LoadFile(fileName, RichTextBoxStreamType.RichText);
                } else if (file.Extension == ".txt") {
                    SpinEditor.LoadFile(fileName, RichTextBoxStreamType.PlainText);
                    // Plain text has one localized string swapped for another, then a second
                    // string is replaced repeatedly. Replace does not rescan its own output, so
                    // one pass can leave new occurrences; the loop runs while another pass would
                    // still change the length.
                    this.SpinEditor.Text = this.SpinEditor.Text.Replace(ResourceStrings.GetLocalizedString(54297), ResourceStrings.GetLocalizedString(54245));
                    while (this.SpinEditor.Text.Length != this.SpinEditor.Text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245)).Length) {
                        this.SpinEditor.Text = this.SpinEditor.Text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245));
                    }
                } else {
                    throw new ApplicationException(".SCE99,.COM99 : File type found was not supported");
                }

                _fileName = fileName;
                this.Text = file.Name;
                // The full highlight runs before the dirty flag is cleared, because loading and
                // colouring both raise TextChanged and set the flag. ClearUndo then stops the load
                // and the colouring from being undoable.
                this.HighlightText(Options.Instance.Miscellaneous.AutoSynonym, Options.Instance.Miscellaneous.AutoSpell, true, true);
                this.UpdateDocumentChanged(false);
                this.SpinEditor.ClearUndo();
                this.SetZoomFactor();
                this.CalculateSpin();

                return true;
            } catch {
                // On any failure the title becomes a localized prefix plus the count of open MDI
                // children. With three children open, the prefix is followed by "3".
                this.Text = ResourceStrings.GetLocalizedString(52953) + this.parentForm.MdiChildren.Length.ToString();
                this.UpdateDocumentChanged(false);
                MessageBox.Show(ResourceStrings.GetLocalizedString(72341) + fileName + ResourceStrings.GetLocalizedString(72432), ResourceStrings.GetLocalizedString(72576), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        /// <summary>
        /// Compares the original wording (groups collapsed to their original text) with a rendering
        /// that picks the first synonym of every group. Both are taken from the plain Text rather
        /// than the RTF, and CalcSpin turns the pair into the figure.
        /// </summary>
        public void CalculateSpin() {
            this.spin = SpinEngine.CalcSpin(SpinEngine.GetOriginalFromSpin(this.SpinEditor.Text, false), SpinEngine.GenerateSpunContent(this.SpinEditor.Text, false, random, null, SpinType.FirstSynonym));
        }

        public void SaveFile() {
            this.SaveFile(false);
        }

        /// <summary>
        /// RTF is saved from a scratch copy whose colours are cleared, so highlight colours never
        /// reach disk and the editor keeps its colouring. RichNoOleObjs leaves embedded objects
        /// out. Every extension other than ".rtf" is saved as plain text, which drops formatting.
        /// </summary>
        public void SaveFile(bool updateTitle) {
            FileInfo file = new FileInfo(_fileName);
            if (file == null)
                return;

            if (file.Extension == ".rtf") {
                RichTextBoxX copy = new RichTextBoxX();
                try {
                    copy.Rtf = this.SpinEditor.Rtf;
                    copy.StylizeBegin("");
                    copy.StylizeClearColors();
                    copy.StylizeCommit();
                    copy.SaveFile(_fileName, RichTextBoxStreamType.RichNoOleObjs);
                } finally {
                    if (copy != null) {
                        copy.Dispose();
                    }
                }
            } else {
                this.SpinEditor.SaveFile(_fileName, RichTextBoxStreamType.PlainText);
            }

            // The title is refreshed only when asked; UpdateDocumentChanged then removes any "*".
            if (updateTitle) {
                this.Text = file.Name;
            }

            this.UpdateDocumentChanged(false);
        }

        /// <summary>
        /// Previews the view on show as printed pages, with the stored printer settings; any change
        /// made from the preview (page setup) is stored again.
        /// </summary>
        public void PrintPreview() {
            // The preview uses the active view, so it prints the original or spun text when one of
            // those views is on show.
            RichTextPrintDocument printDocument = new RichTextPrintDocument(this.ActiveEditor);
            try {
                PrinterOptions printer = Options.Instance.Printer;
                // The stored printer settings are copied in before the dialog opens.
                printDocument.CopyPageSettings(printer.MarginTop, printer.MarginBottom, printer.MarginLeft, printer.MarginRight, printer.PaperSize, printer.PaperSource, printer.Landscape);
                printDocument.DocumentName = this.Text;
                printDocument.HeaderText = string.Format(ResourceStrings.GetLocalizedString(53212), this.Text);
                // The footer holds the date and time at which the preview was opened, not the time
                // of printing.
                printDocument.FooterText = string.Format(ResourceStrings.GetLocalizedString(53245), DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
                PrintPreviewForm preview = new PrintPreviewForm(this);
                try {
                    preview.Document = printDocument;
                    preview.ShowDialog(this.parentForm);
                } finally {
                    preview.Dispose();
                }
                // The out arguments write straight into the fields of the shared PrinterOptions,
                // so page setup changed in the preview becomes the new stored setting.
                printDocument.CopyPageSettings(out printer.MarginTop, out printer.MarginBottom, out printer.MarginLeft, out printer.MarginRight, out printer.PaperSize, out printer.PaperSource, out printer.Landscape);
            } finally {
                printDocument.Dispose();
            }
        }

        /// <summary>
        /// The document's file: its name, folder, format, size and dates. A document never saved
        /// has only its title.
        /// </summary>
        public void ShowProperties() {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Title: " + this.Text);
            if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName)) {
                FileInfo file = new FileInfo(_fileName);
                text.AppendLine("File: " + file.Name);
                text.AppendLine("Folder: " + file.DirectoryName);
                // The format label says rich text only for an exact ".rtf" extension; every other
                // extension reports plain text.
                text.AppendLine("Format: " + (file.Extension == ".rtf" ? "Rich text" : "Plain text"));
                text.AppendLine("Size: " + file.Length.ToString() + " bytes");
                text.AppendLine("Created: " + file.CreationTime.ToString());
                text.AppendLine("Modified: " + file.LastWriteTime.ToString());
            } else {
                text.AppendLine("File: (not saved)");
            }

            text.AppendLine("Unsaved changes: " + (this.docChanged ? "yes" : "no"));
            MessageBox.Show(this, text.ToString(), "Document Properties", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The counts of the view on show and the spin figure of the document.
        /// </summary>
        public void ShowInfo() {
            RichTextBoxX editor = this.ActiveEditor;
            // The statistics must be recomputed before they are read, or TextStatistics would hold
            // the counts of an earlier call.
            editor.UpdateTextStatistics();
            RichTextBoxX.Statistics stats = editor.TextStatistics;
            StringBuilder text = new StringBuilder();
            text.AppendLine("Characters: " + stats.Characters.ToString());
            text.AppendLine("Words: " + stats.Words.ToString());
            text.AppendLine("Sentences: " + stats.Sentences.ToString());
            text.AppendLine("Paragraphs: " + stats.Paragraphs.ToString());
            // Uses the invariant culture and at most two decimals: 12.5 shows as "12.5%" and 40
            // shows as "40%".
            text.AppendLine("Spin: " + this.spin.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo) + "%");
            MessageBox.Show(this, text.ToString(), "Document Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void FormActivated() {
            if (this.parentForm == null)
                return;

            // Applies the view that frmMain has selected for all documents, so switching between
            // windows keeps the same view.
            this.ShowView(this.parentForm.SelectedViewMode);

            // Formatting commands stay enabled only when the editable view is on show. Zoom is
            // enabled in every view.
            bool enabled = this.SpinEditor.Visible;
            this.docCommandFontBold.Enabled = enabled;
            this.docCommandFontItalic.Enabled = enabled;
            this.docCommandFontUnderline.Enabled = enabled;
            this.docCommandAlignLeft.Enabled = enabled;
            this.docCommandAlignCenter.Enabled = enabled;
            this.docCommandAlignRight.Enabled = enabled;
            this.docCommandAlignJustify.Enabled = enabled;
            this.docCommandParaBullet.Enabled = enabled;
            this.docCommandParaNumberList.Enabled = enabled;
            this.docCommandParaIndent.Enabled = enabled;
            this.docCommandParaUnindent.Enabled = enabled;
            this.docCommandZoom.Enabled = true;

            FormOrViewChanged();
            this.SetZoomFactor();
        }

        public void RefreshView() {
            this.ShowView(this.parentForm.SelectedViewMode);
        }

        /// <summary>
        /// Marks the whole text dirty, so the next recolouring job (timer job 1) colours it all
        /// again. The popup handler calls it on every open document after the protected words
        /// change.
        /// </summary>
        public void SetDirty() {
            SpinEditor.UpdateDirtyTextRange(0, SpinEditor.Text.Length);
        }

        /// <summary>
        /// Opens the spelling dialog modally over SpinEditor and disposes it once the dialog
        /// closes.
        /// </summary>
        public void SuggestSpelling() {
            frmSpellCheck spellCheck = new frmSpellCheck();
            spellCheck.ShowDialog(this.SpinEditor);
            spellCheck.Dispose();
        }

        /// <summary>
        /// Opens the synonym dialog the same way, modally over SpinEditor and disposed afterwards.
        /// </summary>
        public void CheckSynonyms() {
            frmSynCheck synonymCheck = new frmSynCheck();
            synonymCheck.ShowDialog(this.SpinEditor);
            synonymCheck.Dispose();
        }

        /// <summary>
        /// Checks the views in order: originalEditor, then spunEditor, then SpinEditor. The browser
        /// is not among them, so while it is on show neither read-only editor is visible and this
        /// returns SpinEditor. Setting the property has no effect.
        /// </summary>
        public RichTextBoxX ActiveEditor {
            get {
                if (originalEditor.Visible) {
                    return this.originalEditor;
                } else if (this.spunEditor.Visible) {
                    return this.spunEditor;
                } else {
                    return this.SpinEditor;
                }
            }
            set {
            }
        }

        /// <summary>
        /// Searches from the end of the current selection. If nothing is found and the selection
        /// did not start at 0, it searches once more from 0. With a selection at 50 of length 4,
        /// the search starts at 54 and, on a miss, wraps to 0.
        /// </summary>
        public bool FindText(string searchText, bool matchCase, bool wholeWords) {
            RichTextBoxFinds findOptions = RichTextBoxFinds.None;
            if (matchCase) { findOptions |= RichTextBoxFinds.MatchCase; }
            if (wholeWords) { findOptions |= RichTextBoxFinds.WholeWord; }

            int position = this.FindAndSelect(searchText, this.ActiveEditor.SelectionStart + this.ActiveEditor.SelectionLength, findOptions);
            if (position < 0)
                if (this.ActiveEditor.SelectionStart > 0)
                    return (this.FindAndSelect(searchText, 0, findOptions) >= 0);

            return position >= 0;
        }

        /// <summary>
        /// Finds in the view on show and selects the match, as the framework's RichTextBox.Find
        /// does; Mono's Find only returns the position.
        /// </summary>
        private int FindAndSelect(string searchText, int start, RichTextBoxFinds findOptions) {
            int position = this.ActiveEditor.Find(searchText, start, findOptions);
            if (position >= 0) {
                this.ActiveEditor.Select(position, searchText.Length);
            }

            return position;
        }

        public bool ReplaceText(string searchText, string replaceText, bool replaceAll, bool matchCase, bool wholeWords) {
            // Replacing works only in the editable view; in the other views it returns false.
            if (this.ActiveEditor != this.SpinEditor) { return false; }
            // With nothing selected, it first finds a match. A single replace then returns after
            // selecting it, so the user sees the match and the next call replaces it.
            if (this.SpinEditor.SelectionLength == 0) {
                bool found = this.FindText(searchText, matchCase, wholeWords);
                if (!replaceAll) { return found; }
            }
            if (this.SpinEditor.SelectionLength == 0) { return false; }

            // One undo marker goes in before the whole batch of replacements.
            this.SpinEditor.InsertUndoMarker();

            int startPosition = this.SpinEditor.SelectionStart;
            bool isWrapped = false;
            while (this.SpinEditor.SelectionLength != 0) {
                // The replacement takes the letter case of the text it replaces, through
                // SpinEngine.MatchCase.
                this.SpinEditor.SelectedText = SpinEngine.MatchCase(replaceText, this.SpinEditor.SelectedText);
                // Marks the replaced span dirty so the next recolouring job covers it.
                this.SpinEditor.UpdateDirtyTextRange(this.SpinEditor.SelectionStart, this.SpinEditor.SelectionLength);

                RichTextBoxFinds findOptions = RichTextBoxFinds.None;
                if (matchCase) { findOptions |= RichTextBoxFinds.MatchCase; }
                if (wholeWords) { findOptions |= RichTextBoxFinds.WholeWord; }
                int position = this.FindAndSelect(searchText, this.SpinEditor.SelectionStart + this.SpinEditor.SelectionLength, findOptions);
                // A miss wraps to the start once; isWrapped stops a second wrap.
                if (position < 0) {
                    if (!isWrapped) {
                        isWrapped = true;
                        position = this.FindAndSelect(searchText, 0, findOptions);
                    }
                }

                // Replace-all keeps going until the search has wrapped and lands on a match at or
                // after startPosition. With startPosition 10 and matches at 10, 30 and 5, it
                // replaces 10 and 30, wraps, and replaces 5 because 5 < 10.
                if (replaceAll && (!isWrapped || (this.SpinEditor.SelectionStart < startPosition))) {
                    continue;
                }

                // A single replace stops after one replacement, with the next match already
                // selected.
                this.CalculateSpin();
                return true;
            }

            this.CalculateSpin();
            return true;
        }

        /// <summary>
        /// Builds and shows the right-click menu for the word or group at charPos. The menu has a
        /// synonym section or a spelling section, plus a custom-text box, and each item carries a
        /// command parameter of code, separator, word, separator and replacement, which
        /// docCommandPopupSelect_Executed splits again.
        /// </summary>
        public void ShowContextMenu(int charPos) {
            // The caret moves to charPos only when the click falls outside the selection; the end
            // of the selection counts as inside. A right-click inside a selection keeps it.
            if (charPos < this.SpinEditor.SelectionStart || charPos > this.SpinEditor.SelectionStart + this.SpinEditor.SelectionLength) {
                this.SpinEditor.Select(charPos, 0);
            }

            this.parentForm.ClearContextMenu();

            List<string> groupOptions;
            // GetCurrentWord returns the word at the caret and the range of its word or group,
            // plus the options of an enclosing group.
            string word = SpinEngine.GetCurrentWord(this.SpinEditor.Text, this.SpinEditor.SelectionStart, this.SpinEditor.SelectionLength, out selCharPos, out selCharLen, out groupOptions);
            // If that range is at least two characters shorter than the selection, the user's
            // selection is used instead and the word and its options are dropped. A 10-character
            // selection over a 6-character word gives 6 <= 8, so the 10 characters are used.
            if (selCharLen <= this.SpinEditor.SelectionLength - 2) { selCharLen = this.SpinEditor.SelectionLength; groupOptions = null; word = null; }

            // Create reference to controls
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(ResourceStrings.GetLocalizedString(53960), this.GetType().Assembly);

            ButtonItem menuButton = null;
            string title = null;
            int index = 1;
            // Becomes false once a synonym or spelling section has been built; it is passed to
            // frmMain.ShowContextMenu.
            bool showMore = true;
            // The synonym section appears when the thesaurus knows the word or when the word sits
            // in a group that already has options.
            if (word != null && (SCThesaurus.HasSynonym(word) || (groupOptions != null && groupOptions.Count > 0))) {
                title = ResourceStrings.GetLocalizedString(4301);
                List<string> suggestions = SCThesaurus.GetSynonyms(word, true);
                if (suggestions != null) {
                    foreach (string synonym in suggestions) {
                        // continue rather than break: the loop still runs through the whole list
                        // but adds nothing after MaxSuggestions.
                        if (index > MaxSuggestions) { continue; }
                        // Synonyms already in the group are not offered again.
                        if (groupOptions != null && groupOptions.Contains(synonym)) { continue; }
                        menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72607) + index.ToString(), SpinEngine.MatchCase(synonym, word));
                        // Code 0 means "add this synonym to the group"; the third field holds the
                        // synonym in the word's case.
                        menuButton.CommandParameter = string.Concat(new string[] { "0", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626), SpinEngine.MatchCase(synonym, word) });
                        menuButton.Command = this.docCommandPopupSelect;
                        this.parentForm.popupDocsMenu.SubItems.Insert(index, menuButton);

                        index++;
                    }
                }

                // When no synonym button was added, a disabled placeholder item goes in at
                // position 1.
                if (index == 1) {
                    menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72629), ResourceStrings.GetLocalizedString(72650));
                    menuButton.Enabled = false;
                    this.parentForm.popupDocsMenu.SubItems.Insert(1, menuButton);
                    index++;
                }

                string protectText;
                // The label of the protect item depends on whether the word is already protected;
                // code 5 toggles it either way.
                if (Options.Instance.Miscellaneous.ProtectedWords.Contains(word)) {
                    protectText = ResourceStrings.GetLocalizedString(72677);
                } else {
                    protectText = ResourceStrings.GetLocalizedString(72708);
                }

                menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72735), protectText);
                menuButton.Command = this.docCommandPopupSelect;
                menuButton.CommandParameter = string.Concat("5", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626));
                menuButton.Image = (Image)resources.GetObject("mnuSpecialProtectWord.Image");
                this.parentForm.popupDocsMenu.SubItems.Insert(index, menuButton);
                showMore = false;
            } else if (word != null && word.Length < 30 && !SCSpelling.IsValid(word)) {
                title = ResourceStrings.GetLocalizedString(60160);
                List<string> suggestions = SCSpelling.SuggestSpelling(word);
                // An empty or missing suggestion list gives the same disabled placeholder at
                // position 1.
                if (suggestions == null || suggestions.Count == 0) {
                    menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72629), ResourceStrings.GetLocalizedString(72650));
                    menuButton.Enabled = false;
                    this.parentForm.popupDocsMenu.SubItems.Insert(1, menuButton);
                    index++;
                } else {
                    foreach (string suggestion in suggestions) {
                        menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72607) + index.ToString(), suggestion);
                        menuButton.CommandParameter = string.Concat(new string[] { "1", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626), suggestion });
                        menuButton.Command = this.docCommandPopupSelect;
                        this.parentForm.popupDocsMenu.SubItems.Insert(index, menuButton);
                        index++;
                    }
                }

                // Two fixed items follow the suggestions: code 2 starts a new menu group, and code
                // 3 goes in right after it at index + 1.
                menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72795), ResourceStrings.GetLocalizedString(59594));
                menuButton.Command = this.docCommandPopupSelect;
                menuButton.CommandParameter = string.Concat("2", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626));
                menuButton.BeginGroup = true;
                this.parentForm.popupDocsMenu.SubItems.Insert(index, menuButton);
                menuButton = new ButtonItem(ResourceStrings.GetLocalizedString(72828), ResourceStrings.GetLocalizedString(72865));
                menuButton.Command = this.docCommandPopupSelect;
                menuButton.CommandParameter = string.Concat("3", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626));
                this.parentForm.popupDocsMenu.SubItems.Insert(index + 1, menuButton);

                showMore = false;
            }

            // The custom-text box appears whenever a range was found. It goes in at index, so in
            // the spelling section it lands before the code 2 and code 3 items just placed at
            // index and index + 1.
            if (selCharLen > 0) {
                TextBoxItem customText = new TextBoxItem(ResourceStrings.GetLocalizedString(72888));
                customText.WatermarkText = ResourceStrings.GetLocalizedString(72921);
                customText.WatermarkBehavior = eWatermarkBehavior.HideNonEmpty;
                customText.BeginGroup = true;
                // Both a click and the Enter key (see customText_KeyDown) run the popup handler
                // with code 4.
                customText.Click += new EventHandler(this.docCommandPopupSelect_Executed);
                customText.CommandParameter = string.Concat("4", ResourceStrings.GetLocalizedString(72626), word, ResourceStrings.GetLocalizedString(72626));
                customText.KeyDown += new KeyEventHandler(customText_KeyDown);
                this.parentForm.popupDocsMenu.SubItems.Insert(index, customText);
            }

            // Selects the target range again, because the popup actions work on SelectedText: code
            // 1 replaces it, and codes 0 and 4 wrap it into a group.
            this.SpinEditor.Select(this.selCharPos, this.selCharLen);

            this.parentForm.ShowContextMenu(title, showMore);
        }

        /// <summary>
        /// Enter runs the same handler as a click, and SuppressKeyPress stops the key from reaching
        /// the text box.
        /// </summary>
        private void customText_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                this.docCommandPopupSelect_Executed(sender, EventArgs.Empty);
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Keeps the title in step with the flag. A "*" is added only once, and it is removed only
        /// when the title is longer than one character, so a title of "*" alone is kept. Both
        /// changes end with RefreshStatus, so frmMain updates its buttons.
        /// </summary>
        public void UpdateDocumentChanged(bool isDirty) {
            docChanged = isDirty;
            if (docChanged) {
                if (!this.Text.EndsWith("*")) {
                    this.Text = this.Text + "*";
                }
            }

            if (!docChanged) {
                if (this.Text.Length > 1)
                    if (this.Text.EndsWith("*")) {
                        this.Text = this.Text.Substring(0, this.Text.Length - 1);
                    }
            }

            RefreshStatus();
        }

        public void DropData(DragEventArgs drgevent) {
            // Dropped files are opened one by one through frmMain.LoadFile, and fileDropped makes
            // the next TextChanged clear undo instead of marking the document dirty.
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] files = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
                foreach (string fileName in files) {
                    this.parentForm.LoadFile(fileName);
                }

                fileDropped = true;
            } else if (drgevent.Data.GetDataPresent(DataFormats.StringFormat)) {
                string text = (string)drgevent.Data.GetData(DataFormats.StringFormat);
                // Dropped text gets the same string normalisation as a plain-text file load.
                text = text.Replace(ResourceStrings.GetLocalizedString(54297), ResourceStrings.GetLocalizedString(54245));
                while (text.Length != text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245)).Length) {
                    text = text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245));
                }

                // The dirty range covers the inserted text, starting at the selection start and
                // running for the normalised length.
                this.SpinEditor.UpdateDirtyTextRange(this.SpinEditor.SelectionStart, text.Length);
                this.SpinEditor.SelectedText = text;
            }
            drgevent.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Gives every character of the selection in the active view a wavy underline whose colour
        /// deepens on each call. No colour or any other colour becomes Blue, Blue becomes DarkCyan,
        /// and DarkCyan becomes Brown, which stays Brown. A character under three overlapping
        /// phrases therefore ends up Brown. Characters with a normal underline are left alone.
        /// </summary>
        public void AddSpecialUnderlineToSelection() {
            RichTextBoxX editor = this.ActiveEditor;
            // Window updates are locked, because each character is selected on its own and would
            // otherwise repaint.
            editor.LockWindowUpdate();
            TextMarker textMarker = new TextMarker(editor.SelectionStart, editor.SelectionLength);
            if (textMarker.Length > 0) {
                RichTextBoxX.UnderlineStyle underlineStyle = RichTextBoxX.UnderlineStyle.Wave;
                for (int i = textMarker.StartPos; i < textMarker.StartPos + textMarker.Length; i++) {
                    editor.Select(i, 1);
                    // The normal-underline test reads the font from SpinEditor, whatever view is
                    // active.
                    if (this.SpinEditor.SelectionFont.Underline && editor.SelectionUnderlineStyle == RichTextBoxX.UnderlineStyle.Normal) {
                        continue;
                    }

                    RichTextBoxX.UnderlineColor underlineColor = RichTextBoxX.UnderlineColor.Blue;
                    switch (editor.SelectionUnderlineColor) {
                        case (RichTextBoxX.UnderlineColor.Blue):
                            underlineColor = RichTextBoxX.UnderlineColor.DarkCyan;
                            break;
                        case (RichTextBoxX.UnderlineColor.DarkCyan):
                            underlineColor = RichTextBoxX.UnderlineColor.Brown;
                            break;
                        case (RichTextBoxX.UnderlineColor.Brown):
                            underlineColor = RichTextBoxX.UnderlineColor.Brown;
                            break;
                    }

                    editor.SelectionUnderlineStyle = underlineStyle;
                    editor.SelectionUnderlineColor = underlineColor;
                }
            }

            // The user's selection is restored from the marker before the window is unlocked.
            editor.Select(textMarker);
            editor.UnlockWindowUpdate(true);
        }

        /// <summary>
        /// Underlines every phrase of two to five words that has a thesaurus entry and starts in
        /// the given range. Phrases start at each word; a phrase may run past the end of the range,
        /// but not past the end of the text.
        /// </summary>
        public void AddMultiSynUnderlines(int selStart, int selLength) {
            // Runs only in the editable view and only when there is text.
            if (this.ActiveEditor != this.SpinEditor || string.IsNullOrEmpty(this.SpinEditor.Text))
                return;

            TextMarker textMarker = new TextMarker(this.SpinEditor.SelectionStart, this.SpinEditor.SelectionLength);
            this.SpinEditor.LockWindowUpdate();

            if (selStart < 0)
                selStart = 0;

            // The range is clamped to the text, and its end is the exclusive end bound of the
            // outer scan.
            if (selStart + selLength > this.SpinEditor.Text.Length)
                selLength = this.SpinEditor.Text.Length - selStart;

            int i = selStart;
            while (i < selStart + selLength) {
                int nextWordStart = -1;
                // A phrase can start only at a letter or digit; other characters just advance i.
                if (char.IsLetterOrDigit(this.SpinEditor.Text[i])) {
                    StringBuilder phrase = new StringBuilder();
                    int phraseStart = i;
                    int boundaries = 0;
                    bool phraseEnds = false;
                    // Letters, digits, apostrophes, hyphens and spaces extend the phrase; any
                    // other character ends it. Each space, and the ending character, counts as a
                    // boundary, and the fifth boundary stops the scan.
                    while (boundaries < 5 && i < this.SpinEditor.Text.Length && !phraseEnds) {
                        char c = this.SpinEditor.Text[i];
                        if (!(char.IsLetterOrDigit(c) || ('\'' == c) || ('-' == c) || (' ' == c))) {
                            phraseEnds = true;
                        }

                        if (' ' == c || phraseEnds) {
                            boundaries++;
                            // The first boundary only records where to resume, so a single word is
                            // never tested. Later boundaries test the phrase read so far, without
                            // the boundary character. In "big red car." the test runs on "big red"
                            // at the second space and on "big red car" at the full stop.
                            if (nextWordStart < 0) {
                                nextWordStart = i;
                            } else if (SCThesaurus.HasSynonym(phrase.ToString())) {
                                this.SpinEditor.Select(phraseStart, i - phraseStart);
                                this.AddSpecialUnderlineToSelection();
                            }
                        }

                        phrase.Append(this.SpinEditor.Text[i]);
                        i++;
                    }
                }

                // The scan resumes at the first boundary after the phrase start, the space after
                // "big", which the next pass steps over. A phrase start with no boundary before
                // the end of the text just moves on by one.
                if (nextWordStart >= 0) {
                    i = nextWordStart;
                } else {
                    i++;
                }
            }

            this.SpinEditor.Select(textMarker);
            this.SpinEditor.UnlockWindowUpdate(true);
        }

        /// <summary>
        /// Removes every special underline in the active view and keeps normal underlines. It
        /// selects each character in turn, so the cost grows with the length of the text.
        /// </summary>
        public void ClearAllSpecialUnderlines() {
            RichTextBoxX editor = this.ActiveEditor;
            editor.LockWindowUpdate();
            TextMarker textMarker = new TextMarker(editor.SelectionStart, editor.SelectionLength);

            // turn off special underline first
            for (int i = 0; i < editor.Text.Length; i++) {
                editor.Select(i, 1);
                if (RichTextBoxX.UnderlineStyle.Normal != editor.SelectionUnderlineStyle) {
                    editor.SelectionUnderlineStyle = RichTextBoxX.UnderlineStyle.None;
                }
            }

            editor.Select(textMarker);
            editor.UnlockWindowUpdate(true);
        }

        // UI Events

        private void SpinEditor_SelectionChanged(object sender, EventArgs e) {
            // Selection changes, clicks and activation all refresh the command states through
            // FormOrViewChanged.
            this.FormOrViewChanged();
        }

        private void SpinEditor_Click(object sender, EventArgs e) {
            this.FormOrViewChanged();
        }

        private void frmDocument_Activated(object sender, EventArgs e) {
            this.FormOrViewChanged();
        }

        /// <summary>
        /// Called after each edit made by a command: it sets the dirty flag and refreshes the
        /// command states.
        /// </summary>
        private void SpinEditor_DocumentChanged() {
            this.UpdateDocumentChanged(true);
            this.FormOrViewChanged();
        }

        /// <summary>
        /// Recomputes command states from SpinEditor. Each editing command is gated on SpinEditor
        /// being visible, so in any other view they are all off or unchecked, apart from the bold,
        /// italic and underline checks, which keep their last state there.
        /// </summary>
        private void FormOrViewChanged() {
            bool canPaste;
            try {
                // Reading the clipboard can throw when another program holds it; paste is then
                // simply turned off.
                canPaste = Clipboard.ContainsText() ? this.SpinEditor.Visible : false;
            } catch {
                canPaste = false;
            }

            bool hasText = this.SpinEditor.Text.Trim().Length > 0 ? this.SpinEditor.Visible : false;
            bool hasSelection = this.SpinEditor.SelectionLength > 0 ? this.SpinEditor.Visible : false;

            this.docCommandPaste.Enabled = canPaste;
            this.docCommandCut.Enabled = hasSelection;
            this.docCommandCopy.Enabled = hasSelection;
            this.docCommandDelete.Enabled = hasSelection;
            this.docCommandHyperlink.Enabled = hasSelection;
            this.docCommandSelectAll.Enabled = hasText;
            this.docCommandManualSpell.Enabled = hasText;
            this.docCommandManualSynonym.Enabled = hasText;
            this.docCommandSpelling.Enabled = hasText;
            this.docCommandSynonyms.Enabled = hasText;
            this.docCommandNext.Enabled = hasText;
            this.docCommandPrevious.Enabled = hasText;
            this.docCommandUndo.Enabled = this.SpinEditor.CanUndo && this.SpinEditor.Visible;
            this.docCommandRedo.Enabled = this.SpinEditor.CanRedo && this.SpinEditor.Visible;
            // SelectionFont can be null when the selection spans fonts; the bold, italic and
            // underline checks then keep their previous state.
            Font font = this.SpinEditor.SelectionFont;
            if (font != null && this.SpinEditor.Visible) {
                this.docCommandFontBold.Checked = font.Bold;
                this.docCommandFontItalic.Checked = font.Italic;
                // Underline shows as checked only for a normal underline, so a special wavy
                // underline does not count.
                this.docCommandFontUnderline.Checked = font.Underline && (this.SpinEditor.SelectionUnderlineStyle == RichTextBoxX.UnderlineStyle.Normal);
            }

            #region Toggle Buttons - Left/Right/Center/Bullets

            this.docCommandAlignLeft.Checked = (this.SpinEditor.SelectionAlignment == RichTextBoxX.TextAlign.Left) && this.SpinEditor.Visible;
            this.docCommandAlignRight.Checked = (this.SpinEditor.SelectionAlignment == RichTextBoxX.TextAlign.Right) && this.SpinEditor.Visible;
            this.docCommandAlignCenter.Checked = (this.SpinEditor.SelectionAlignment == RichTextBoxX.TextAlign.Center) && this.SpinEditor.Visible;
            this.docCommandAlignJustify.Checked = (this.SpinEditor.SelectionAlignment == RichTextBoxX.TextAlign.Justify) && this.SpinEditor.Visible;

            this.docCommandParaBullet.Checked = (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Bullet) && this.SpinEditor.Visible;
            this.docCommandParaNumberList.Checked = (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Number) && this.SpinEditor.Visible;

            #endregion Toggle Buttons - Left/Right/Center/Bullets

            this.docCommandEditor.Enabled = true;

            // Ends by asking frmMain to update its buttons for this document.
            RefreshStatus();
        }

        private void RefreshStatus() {
            this.parentForm.UpdateButtonEnables(this);
        }

        /// <summary>
        /// Turns off the commands that SpinEditor_Enter gives to frmMain through
        /// BindDocumentCommands, so controls still tied to them cannot act on a closed document.
        /// </summary>
        private void frmDocument_FormClosed(object sender, FormClosedEventArgs e) {
            this.docCommandCut.Enabled = false;
            this.docCommandCopy.Enabled = false;
            this.docCommandPaste.Enabled = false;
            this.docCommandDelete.Enabled = false;
            this.docCommandSelectAll.Enabled = false;
            this.docCommandUndo.Enabled = false;
            this.docCommandRedo.Enabled = false;
            this.docCommandFontBold.Enabled = false;
            this.docCommandFontItalic.Enabled = false;
            this.docCommandFontUnderline.Enabled = false;
            this.docCommandAlignLeft.Enabled = false;
            this.docCommandAlignCenter.Enabled = false;
            this.docCommandAlignRight.Enabled = false;
            this.docCommandAlignJustify.Enabled = false;
            this.docCommandParaBullet.Enabled = false;
            this.docCommandParaNumberList.Enabled = false;
            this.docCommandParaIndent.Enabled = false;
            this.docCommandParaUnindent.Enabled = false;
            this.docCommandHyperlink.Enabled = false;
            this.docCommandManualSpell.Enabled = false;
            this.docCommandManualSynonym.Enabled = false;
            this.docCommandSpelling.Enabled = false;
            this.docCommandSynonyms.Enabled = false;
            this.docCommandNext.Enabled = false;
            this.docCommandPrevious.Enabled = false;
            this.docCommandZoom.Enabled = false;
        }

        private void frmDocument_FormClosing(object sender, FormClosingEventArgs e) {
            // A clean document closes without a prompt.
            if (!docChanged)
                return;

            // Switches to the editable view before asking, and strips the "*" so the prompt shows
            // the plain title.
            this.ShowView(DocumentViewModes.SpinEditor);
            string title = this.Text;
            if (title.Length > 1 && title.EndsWith("*")) {
                title = title.Substring(0, title.Length - 1);
            }

            DialogResult result = MessageBox.Show(this, ResourceStrings.GetLocalizedString(72950) + title + ResourceStrings.GetLocalizedString(72971), ResourceStrings.GetLocalizedString(73028), MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Cancel) {
                e.Cancel = true;
                return;
            }

            if (result == DialogResult.Yes) {
                // A document with no file name needs Save As. If frmMain is missing or the dialog
                // reports failure, closing is cancelled. Answering No closes without saving.
                if (_fileName == "") {
                    if (this.parentForm != null && this.parentForm.SaveFileAs(this)) {
                        return;
                    }

                    e.Cancel = true;
                    return;
                }

                this.SaveFile();
            }
        }

        private void SpinEditor_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.ControlKey) {
                ctrlDown = true;
            }
        }

        private void SpinEditor_KeyUp(object sender, KeyEventArgs e) {
            if (ctrlDown) {
                ctrlDown = false;
            }
        }

        /// <summary>
        /// The command handlers follow one pattern. They act on SpinEditor when it has focus.
        /// Select-all, cut, copy, paste, undo and redo otherwise go to
        /// frmMain.ExecuteEditorCommand; delete and the formatting commands do nothing.
        /// </summary>
        private void docCommandSelectAll_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.SelectAll();
                FormOrViewChanged();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.SelectAll);
        }

        private void docCommandCut_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.Cut();
                // One character at the caret is marked dirty, and HighlightText widens that to the
                // surrounding paragraph, so the text around the cut is coloured again.
                this.SpinEditor.UpdateDirtyTextRange(this.SpinEditor.SelectionStart, 1);
                this.SpinEditor_DocumentChanged();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.Cut);
        }

        private void docCommandCopy_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.Copy();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.Copy);
        }

        private void docCommandPaste_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                try {
                    // Plain text; Mono's control pastes only the Rtf and text formats by name.
                    this.SpinEditor.Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
                } catch {
                }

                this.SpinEditor_DocumentChanged();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.Paste);
        }

        /// <summary>
        /// Deletes by swapping the clipboard. It saves the current data object, puts a localized
        /// string on the clipboard, pastes it over the selection and then puts the saved data back.
        /// Any exception skips the rest of the swap, and the document is marked changed either way.
        /// </summary>
        private void docCommandDelete_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                try {
                    IDataObject clipboardData = Clipboard.GetDataObject();
                    Clipboard.SetText(ResourceStrings.GetLocalizedString(73049));
                    this.SpinEditor.Paste(DataFormats.GetFormat(DataFormats.StringFormat));
                    Clipboard.SetDataObject(clipboardData);
                    this.SpinEditor.UpdateDirtyTextRange(this.SpinEditor.SelectionStart, 1);
                } catch {
                }

                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandUndo_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                // Undo can change groups, so the spin figure is recomputed and the spinners are
                // rebuilt with their refresh forced.
                this.SpinEditor.Undo();
                this.CalculateSpin();
                this.parentForm.BuildSpinners(true);
                this.SpinEditor_DocumentChanged();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.Undo);
        }

        private void docCommandRedo_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.Redo();
                this.CalculateSpin();
                this.parentForm.BuildSpinners(true);
                this.SpinEditor_DocumentChanged();
                return;
            }

            this.parentForm.ExecuteEditorCommand(EditorCommands.Redo);
        }

        private void docCommandFontBold_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                // An undo marker is inserted only when a range is selected; with a bare caret the
                // style applies to the text that is typed next.
                if (this.SpinEditor.SelectionLength > 0) {
                    this.SpinEditor.InsertUndoMarker();
                }

                // A selection in fonts of other names has none: it takes the editor's.
                Font font = this.SpinEditor.SelectionFont ?? this.SpinEditor.Font;
                if (font.Bold) {
                    // Clearing the Bold bit leaves the other styles: Bold|Italic becomes Italic,
                    // and Italic|Bold becomes Italic|Bold again on the next toggle.
                    this.SpinEditor.SelectionFont = new Font(font, font.Style & ~(font.Style & FontStyle.Bold));
                } else {
                    this.SpinEditor.SelectionFont = new Font(font, font.Style | FontStyle.Bold);
                }

                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandFontItalic_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                if (this.SpinEditor.SelectionLength > 0) {
                    this.SpinEditor.InsertUndoMarker();
                }

                // A selection in fonts of other names has none: it takes the editor's.
                Font font = this.SpinEditor.SelectionFont ?? this.SpinEditor.Font;
                if (font.Italic) {
                    // Same toggle as bold, for the Italic bit.
                    this.SpinEditor.SelectionFont = new Font(font, font.Style & ~(font.Style & FontStyle.Italic));
                } else {
                    this.SpinEditor.SelectionFont = new Font(font, font.Style | FontStyle.Italic);
                }

                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandFontUnderline_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                if (this.SpinEditor.SelectionLength > 0) {
                    this.SpinEditor.InsertUndoMarker();
                }

                // Only a normal underline counts as "on". A special wavy highlight underline is
                // replaced with a normal black one instead of being toggled off.
                // A selection in fonts of other names has none: it takes the editor's.
                Font font = this.SpinEditor.SelectionFont ?? this.SpinEditor.Font;
                if (font.Underline && this.SpinEditor.SelectionUnderlineStyle == RichTextBoxX.UnderlineStyle.Normal) {
                    this.SpinEditor.SelectionFont = new Font(font, font.Style & ~(font.Style & FontStyle.Underline));
                } else {
                    // This path does not set the font's Underline bit; the underline comes from
                    // the style and the colour.
                    this.SpinEditor.SelectionUnderlineStyle = RichTextBoxX.UnderlineStyle.Normal;
                    this.SpinEditor.SelectionUnderlineColor = RichTextBoxX.UnderlineColor.Black;
                }

                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandAlignLeft_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                this.SpinEditor.SelectionAlignment = RichTextBoxX.TextAlign.Left;
                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandAlignCenter_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                this.SpinEditor.SelectionAlignment = RichTextBoxX.TextAlign.Center;
                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandAlignRight_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                this.SpinEditor.SelectionAlignment = RichTextBoxX.TextAlign.Right;
                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandAlignJustify_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                this.SpinEditor.SelectionAlignment = RichTextBoxX.TextAlign.Justify;
                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandParaIndent_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                // Indent moves in steps of 20 units.
                this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent + 20;
                this.SpinEditor_DocumentChanged();
            }
        }

        private void docCommandParaUnindent_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                // Unindent stops at zero: 45 becomes 25, and 15 becomes 0.
                this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent >= 20 ? this.SpinEditor.SelectionIndent - 20 : 0;
                this.SpinEditor_DocumentChanged();
            }
        }

        /// <summary>
        /// Toggles bullets. Going from no list to bullets adds 20 to the indent and 30 to the
        /// hanging indent; turning bullets off removes them, with neither going below zero. A
        /// numbered paragraph becomes bulleted with its indents unchanged.
        /// </summary>
        private void docCommandParaBullet_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                if (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Bullet) {
                    this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent >= 20 ? this.SpinEditor.SelectionIndent - 20 : 0;
                    this.SpinEditor.SelectionHangingIndent = this.SpinEditor.SelectionHangingIndent >= 30 ? this.SpinEditor.SelectionHangingIndent - 30 : 0;
                } else if (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.None) {
                    this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent + 20;
                    this.SpinEditor.SelectionHangingIndent = this.SpinEditor.SelectionHangingIndent + 30;
                }

                this.SpinEditor.SelectionBulletStyle = RichTextBoxX.BulletStyle.None;
                // The type is read again here, after the indents have changed; anything that is
                // not Bullet becomes Bullet.
                this.SpinEditor.SelectionBulletType = this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Bullet ? RichTextBoxX.BulletType.None : RichTextBoxX.BulletType.Bullet;
                this.SpinEditor_DocumentChanged();
            }
        }

        /// <summary>
        /// The same toggle as bullets, for numbered lists with a period after the number and
        /// numbering from 1.
        /// </summary>
        private void docCommandParaNumberList_Executed(object sender, EventArgs e) {
            if (this.SpinEditor.Focused) {
                this.SpinEditor.InsertUndoMarker();
                if (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Number) {
                    this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent >= 20 ? this.SpinEditor.SelectionIndent - 20 : 0;
                    this.SpinEditor.SelectionHangingIndent = this.SpinEditor.SelectionHangingIndent >= 30 ? this.SpinEditor.SelectionHangingIndent - 30 : 0;
                } else if (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.None) {
                    this.SpinEditor.SelectionIndent = this.SpinEditor.SelectionIndent + 20;
                    this.SpinEditor.SelectionHangingIndent = this.SpinEditor.SelectionHangingIndent + 30;
                }

                this.SpinEditor.SelectionBulletNumberStart = 1;
                this.SpinEditor.SelectionBulletStyle = RichTextBoxX.BulletStyle.Period;
                this.SpinEditor.SelectionBulletType = (this.SpinEditor.SelectionBulletType == RichTextBoxX.BulletType.Number ? RichTextBoxX.BulletType.None : RichTextBoxX.BulletType.Number);
                this.SpinEditor_DocumentChanged();
            }
        }

        /// <summary>
        /// Opens the hyperlink dialog modally. On OK, leading and trailing occurrences of two
        /// localized strings are trimmed from the selection, and the selection is replaced with the
        /// link text the dialog builds from it. Failures are ignored, and the document is marked
        /// changed even when the dialog is cancelled.
        /// </summary>
        private void docCommandHyperlink_Executed(object sender, EventArgs e) {
            frmHyperLink hyperlink = new frmHyperLink();
            hyperlink.ShowDialog();
            if (hyperlink.DialogResult == DialogResult.OK) {
                while (this.SpinEditor.SelectedText.StartsWith(ResourceStrings.GetLocalizedString(38721)) || this.SpinEditor.SelectedText.StartsWith(ResourceStrings.GetLocalizedString(54245))) {
                    this.SpinEditor.SelectionStart = this.SpinEditor.SelectionStart + 1;
                }
                while (this.SpinEditor.SelectedText.EndsWith(ResourceStrings.GetLocalizedString(38721)) || this.SpinEditor.SelectedText.EndsWith(ResourceStrings.GetLocalizedString(54245))) {
                    this.SpinEditor.SelectionLength = this.SpinEditor.SelectionLength - 1;
                }
                try {
                    this.SpinEditor.InsertUndoMarker();
                    this.SpinEditor.SelectedText = hyperlink.GetHyperlinkText(this.SpinEditor.SelectedText);
                } catch {
                }
            }

            hyperlink.Dispose();
            this.SpinEditor_DocumentChanged();
        }

        private void docCommandSpelling_Executed(object sender, EventArgs e) {
            // The dialogs edit SpinEditor directly, so the document is marked changed when they
            // return.
            this.SuggestSpelling();
            this.SpinEditor_DocumentChanged();
        }

        private void docCommandSynonyms_Executed(object sender, EventArgs e) {
            this.CheckSynonyms();
            this.SpinEditor_DocumentChanged();
        }

        private void docCommandManualSpell_Executed(object sender, EventArgs e) {
            // A manual check scans the whole document with spelling colouring forced on; synonym
            // colouring follows the automatic option.
            HighlightText(Options.Instance.Miscellaneous.AutoSynonym, true, true, false);
        }

        private void docCommandManualSynonym_Executed(object sender, EventArgs e) {
            // A manual check scans the whole document with no-synonym colouring forced on;
            // spelling follows the automatic option.
            HighlightText(true, Options.Instance.Miscellaneous.AutoSpell, true, false);
        }

        private void suggestionTimer_Tick(object sender, EventArgs e) {
            // The timer is stopped while a job runs and started again at the end, so the 220 ms
            // interval counts from the end of each tick and slow jobs never stack up.
            this.suggestionTimer.Stop();
            if (timerJob > 2)
                timerJob = 0;

            // Each job runs on every third tick, about every 660 ms. The status bar and the
            // spinners are updated only while this is the active MDI child.
            switch (timerJob) {
                case (0):
                    if (this.parentForm.ActiveMdiChild == this) {
                        UpdateStatsBar();
                    }

                    break;

                case (1):
                    if (this.SpinEditor.Visible) {
                        // An incremental pass: HighlightText returns at once when nothing is
                        // dirty.
                        HighlightText(Options.Instance.Miscellaneous.AutoSynonym, Options.Instance.Miscellaneous.AutoSpell, false, true);
                    }

                    break;

                case (2):
                    if (this.parentForm.ActiveMdiChild == this) {
                        this.parentForm.BuildSpinners(false);
                    }

                    break;

                default:
                    timerJob = 0;
                    break;
            }

            // spinTick runs 0..20 and is reset on the tick after it reaches 21. The spin figure
            // is therefore recalculated on the first tick and then every 21 ticks, about every 4.6
            // s.
            if (this.spinTick > 20)
                this.spinTick = 0;

            if (0 == this.spinTick) {
                this.CalculateSpin();
            }

            timerJob++;
            spinTick++;
            suggestionTimer.Start();
        }

        private void UpdateStatsBar() {
            // If the user has zoomed the active view, the new factor is stored in the options and
            // applied to all three editors.
            if (this.ActiveEditor.ZoomFactor != Options.Instance.GUI.ZoomFactor) {
                Options.Instance.GUI.ZoomFactor = this.ActiveEditor.ZoomFactor;
                this.SetZoomFactor();
            }

            RichTextBoxX editor = this.ActiveEditor;
            editor.UpdateTextStatistics();
            int lineCount = editor.GetLineFromCharIndex(editor.SelectionStart) + 1;
            int charCount = editor.SelectionStart;
            RichTextBoxX.Statistics stats = editor.TextStatistics;
            int wordCount = stats.Words;
            int sentenceCount = stats.Sentences;
            int paragraphCount = stats.Paragraphs;
            this.parentForm.UpdateStatusBar(lineCount, charCount, wordCount, sentenceCount, paragraphCount, this.spin);
        }

        private void docCommandZoom_Executed(object sender, EventArgs e) {
            this.parentForm.SetZoomFromSlider();
        }

        private void SpinEditor_DragDrop(object sender, DragEventArgs e) {
            this.DropData(e);
        }

        private void SpinEditor_TextChanged(object sender, EventArgs e) {
            // The first text change after a file drop clears undo and leaves the document clean.
            if (fileDropped) {
                fileDropped = false;
                this.SpinEditor.ClearUndo();
                return;
            }

            this.UpdateDocumentChanged(true);
        }

        private void SpinEditor_Paste(object sender, RichTextBoxX.PasteArgs e) {
            // Convert.ToString turns null into an empty string, so pastes without plain text pass
            // through untouched.
            string pasted = Convert.ToString(e.Data.GetData(DataFormats.StringFormat));
            if (pasted != null) {
                if (pasted.Length > 0) {
                    string text = pasted.Replace(ResourceStrings.GetLocalizedString(54297), ResourceStrings.GetLocalizedString(54245));
                    while (text.Length != text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245)).Length) {
                        text = text.Replace(ResourceStrings.GetLocalizedString(72295), ResourceStrings.GetLocalizedString(54245));
                    }

                    // The paste data is replaced only when normalisation changed the length, and
                    // Modified tells the control to use the new data.
                    if (text.Length != pasted.Length) {
                        e.Data = new DataObject(DataFormats.StringFormat, text);
                        e.Modified = true;
                    }
                }
            }
        }

        private void SpinEditor_MouseDown(object sender, MouseEventArgs e) {
            // Ctrl+left-click selects the spin group under the pointer; a right-click opens the
            // context menu for the character under it.
            if (e.Button == MouseButtons.Left) {
                if (ctrlDown) {
                    SelectSpinGroup(this.SpinEditor.GetCharIndexFromPosition(e.Location));
                    return;
                }
            }

            if (e.Button == MouseButtons.Right) {
                ShowContextMenu(this.SpinEditor.GetCharIndexFromPosition(e.Location));
            }
        }

        /// <summary>
        /// Handles every context-menu pick. The parameter is split on the separator it was joined
        /// with in ShowContextMenu into [code, word, replacement]. The codes are: 0 = add synonym to group, 1 = spelling fix, 2 = show
        /// synonyms, 3 = add to dictionary, 4 = custom text, 5 = toggle protection.
        /// </summary>
        private void docCommandPopupSelect_Executed(object sender, EventArgs e) {
            ICommandSource cmd = sender as ICommandSource;
            string[] fields = null;
            if (cmd != null)
                if (cmd.CommandParameter != null)
                    fields = Convert.ToString(cmd.CommandParameter).Split(new string[] { ResourceStrings.GetLocalizedString(72626) }, StringSplitOptions.None);

            if (fields == null)
                return;

            if (fields.Length < 2)
                return;

            // Every action needs a non-empty word in the second field.
            if (fields[1].Length <= 0)
                return;

            if (this.parentForm == null)
                return;

            try {
                // A code that does not parse as a number throws, and the catch below turns that
                // into no action.
                switch (int.Parse(fields[0])) {
                    case (2):
                        this.parentForm.buildQuickSpin(true);
                        break;

                    case (4):
                        string customText = Convert.ToString(cmd);
                        if (string.IsNullOrEmpty(customText)) {
                            break;
                        }

                        // The typed text joins the selected group and is stored as a local synonym
                        // of the word, and then the box is emptied.
                        this.AddToSpinGroup(customText);
                        SCThesaurus.AddLocalSynonym(fields[1], customText);
                        ((TextBoxItem)sender).Text = "";
                        break;

                    case (0):
                        this.AddToSpinGroup(fields[2]);
                        // The menu is rebuilt, and since the chosen synonym is now one of the
                        // group's options it is no longer offered.
                        this.ShowContextMenu(this.SpinEditor.SelectionStart);
                        break;

                    case (3):
                        SCSpelling.AddToUserDictionary(fields[1]);
                        break;

                    case (1):
                        this.SpinEditor.InsertUndoMarker();
                        // The dirty range covers the suggestion's length from the selection start,
                        // so the new word is coloured again.
                        this.SpinEditor.UpdateDirtyTextRange(this.SpinEditor.SelectionStart, fields[2].Length);
                        this.SpinEditor.SelectedText = fields[2];
                        break;

                    case (5):
                        if (Options.Instance.Miscellaneous.ProtectedWords.Contains(fields[1])) {
                            Options.Instance.Miscellaneous.ProtectedWords.Remove(fields[1]);
                        } else {
                            Options.Instance.Miscellaneous.ProtectedWords.Add(new ProtectedWordDataOptions(Options.Instance.Project.ActiveProject, fields[1]));
                        }

                        // Protection affects colouring in every open document, so each one is
                        // marked fully dirty for its next recolouring job.
                        foreach (Form form in this.parentForm.MdiChildren) {
                            frmDocument doc = form as frmDocument;
                            if (doc != null) {
                                doc.SetDirty();
                            }
                        }
                        break;
                }
            } catch {
            }
        }

        /// <summary>
        /// Wraps the selection into a group, or extends the group, with one more option. "big" plus
        /// "large" gives "{big|large}"; "{big|large}" plus "huge" gives "{big|large|huge}", and so
        /// does "{big|large" without a closing brace.
        /// </summary>
        private void AddToSpinGroup(string synonym) {
            int selectionStart = this.SpinEditor.SelectionStart;
            if (string.IsNullOrEmpty(this.SpinEditor.SelectedText))
                return;

            string text = this.SpinEditor.SelectedText;
            if (!text.StartsWith("{")) {
                text = "{" + text;
            }

            if (text.EndsWith("}")) {
                text = text.Substring(0, text.Length - 1);
            }

            text = string.Concat(new object[] { text, '|', synonym, '}' });
            this.SpinEditor.InsertUndoMarker();
            this.SpinEditor.SelectedText = text;
            // The new group is selected, so the next add extends it instead of nesting it.
            this.SpinEditor.Select(selectionStart, text.Length);
            this.CalculateSpin();
        }

        private void Config_Changed(object sender, EventArgs e) {
            Font configFont = Options.Instance.Fonts.EditorFont;
            // Fonts are compared by their text form, so an identical font is not assigned again.
            // The two read-only editors always copy SpinEditor's font.
            if (configFont != null && this.SpinEditor.Font.ToString() != configFont.ToString()) {
                this.SpinEditor.Font = Options.Instance.Fonts.EditorFont;
                this.originalEditor.Font = this.SpinEditor.Font;
                this.spunEditor.Font = this.SpinEditor.Font;
            }

            Color editorColor = Options.Instance.Colors.BackgroundColor;
            // An empty colour in the options leaves the editors' background as it is.
            if (!editorColor.IsEmpty) {
                this.SpinEditor.BackColor = Options.Instance.Colors.BackgroundColor;
                this.originalEditor.BackColor = Options.Instance.Colors.BackgroundColor;
                this.spunEditor.BackColor = Options.Instance.Colors.BackgroundColor;
            }

            // A font or colour change calls for recolouring, so the whole text is marked dirty.
            this.SpinEditor.UpdateDirtyTextRange(0, this.SpinEditor.Text.Length);
            this.parentForm.UpdateProjectAndQualityRating();
        }

        /// <summary>
        /// Moves to the previous spin group. With SpinSkipNonSyn on, plain words that have one
        /// option and no synonym are skipped, and the search continues from the start of each
        /// skipped group.
        /// </summary>
        private void docCommandPrevious_Executed(object sender, EventArgs e) {
            List<string> options;
            TextMarker spinGroup;
            int position = this.SpinEditor.SelectionStart;
            bool found = false;
            while (true) {
                spinGroup = SpinEngine.FindPrevWordPosition(this.SpinEditor.Text, position, 2, out options);
                // The search ends without moving when the engine finds nothing.
                if (spinGroup.Length <= 0 || options == null)
                    return;

                if (Options.Instance.Miscellaneous.SpinSkipNonSyn && options.Count <= 1) {
                    found = SCThesaurus.HasSynonym(options[0]);
                } else {
                    found = true;
                }

                position = spinGroup.StartPos;
                if (found)
                    break;
            }

            // The caret goes to the group start before the spinners are rebuilt. When the editor
            // lacks focus the whole group is selected, so HideSelection = false keeps it visible.
            this.SpinEditor.Select(spinGroup.StartPos, 0);
            this.parentForm.BuildSpinners(true);
            if (!this.SpinEditor.Focused) {
                this.SpinEditor.Select(spinGroup);
            }
        }

        /// <summary>
        /// The same walk as docCommandPrevious_Executed, forward through the text.
        /// </summary>
        private void docCommandNext_Executed(object sender, EventArgs e) {
            List<string> options;
            TextMarker spinGroup;
            int position = this.SpinEditor.SelectionStart;
            bool found = false;
            while (true) {
                spinGroup = SpinEngine.FindNextWordPosition(this.SpinEditor.Text, position, 2, out options);
                if (spinGroup.Length <= 0 || options == null)
                    return;

                if (Options.Instance.Miscellaneous.SpinSkipNonSyn && options.Count <= 1) {
                    found = SCThesaurus.HasSynonym(options[0]);
                } else {
                    found = true;
                }

                position = spinGroup.StartPos;
                if (found)
                    break;
            }

            this.SpinEditor.Select(spinGroup.StartPos, 0);
            this.parentForm.BuildSpinners(true);
            if (!this.SpinEditor.Focused) {
                this.SpinEditor.Select(spinGroup);
            }
        }

        private void SpinEditor_Enter(object sender, EventArgs e) {
            // Entering the editable view hides the read-only views, and the commands are handed to
            // frmMain.
            if (this.SpinEditor.Visible) {
                this.originalEditor.Visible = false;
                this.spunEditor.Visible = false;
            }

            this.parentForm.BindDocumentCommands(this);
        }

        private void docCommandEditor_Executed(object sender, EventArgs e) {
            ICommandSource cmd = sender as ICommandSource;
            if (cmd == null || cmd.CommandParameter == null || string.IsNullOrEmpty(Convert.ToString(cmd.CommandParameter)))
                return;

            try {
                // The parameter is parsed as a view name with case ignored, so "spinview" selects
                // SpinView; unknown names fall to the catch and nothing changes.
                this.ShowView((DocumentViewModes)Enum.Parse(typeof(DocumentViewModes), Convert.ToString(cmd.CommandParameter), true));
            } catch {
            }
        }

        private void ShowView(DocumentViewModes viewMode) {
            // frmMain is told first, so its view selector matches the mode being shown.
            this.parentForm.SetDocumentView(viewMode);
            if (viewMode == DocumentViewModes.SpinEditor) {
                this.SetZoomFactor();
                this.SpinEditor.Visible = true;
                this.originalEditor.Visible = false;
                this.spunEditor.Visible = false;
                this.htmlEditor.Visible = false;
                // The derived views are cleared when leaving them; they are rebuilt from
                // SpinEditor each time they are shown.
                this.originalEditor.Clear();
                this.spunEditor.Clear();
                this.CalculateSpin();
                return;
            }

            if (viewMode == DocumentViewModes.OriginalView) {
                this.originalEditor.LockWindowUpdate();
                this.originalEditor.Rtf = SpinEngine.GetOriginalFromSpin(this.SpinEditor.Rtf, true);
                this.originalEditor.SelectAll();
                // All text gets the editor's background colour, so no background colour carried
                // over from the source shows through.
                this.originalEditor.SelectionBackColor = Options.Instance.Colors.BackgroundColor;
                this.originalEditor.DeselectAll();
                // Three formats: WebBrowser sends the HTML to the browser and leaves the editor
                // hidden; RawHtml shows the HTML source as plain text; any other format shows the
                // rich text.
                if (this.parentForm.SelectedViewFormat == DocumentFormats.WebBrowser) {
                    this.htmlEditor.DocumentText = this.originalEditor.HTML;
                    this.htmlEditor.Visible = true;
                } else {
                    if (this.parentForm.SelectedViewFormat == DocumentFormats.RawHtml) {
                        string html = this.originalEditor.HTML;
                        this.originalEditor.Clear();
                        this.originalEditor.Text = html;
                    }

                    this.originalEditor.Select(0, 0);
                    this.SetZoomFactor();
                    this.originalEditor.Visible = true;
                    this.htmlEditor.Visible = false;
                }

                this.originalEditor.UnlockWindowUpdate(true);
                this.SpinEditor.Visible = false;
                this.spunEditor.Visible = false;
                this.spunEditor.Clear();
                return;
            }

            if (viewMode == DocumentViewModes.SpinView) {
                this.spunEditor.LockWindowUpdate();
                Dictionary<string, string> tagValues = null;
                // For each tag set that belongs to the active project, or to all projects, one
                // random row index is drawn and used for every tag in the set, so values from the
                // same row go together. With tags A and B and index 2, A takes its Values[2] and B
                // takes its Values[2].
                if (Options.Instance.Export.Tags.Count > 0) {
                    tagValues = new Dictionary<string, string>();
                    foreach (ExportProjectTagOptions projectTags in Options.Instance.Export.Tags) {
                        if (projectTags.ProjectGuid == Options.Instance.Project.ActiveProject
                            || Options.Instance.Project.ActiveProject == Options.Instance.Project.AllProjectGuid
                            || projectTags.ProjectGuid == Options.Instance.Project.AllProjectGuid) {
                            if (projectTags.TagValues.Count > 0 && projectTags.TagValues[0].Values.Count > 0) {
                                int valueIndex = random.Next(0, projectTags.TagValues[0].Values.Count);
                                foreach (ExportTagOptions tag in projectTags.TagValues) {
                                    if (tagValues.ContainsKey(tag.TagName)) {
                                        // A tag name that appears in more than one set keeps the
                                        // value from the last matching set.
                                        tagValues[tag.TagName] = tag.Values[valueIndex];
                                    } else {
                                        tagValues.Add(tag.TagName, tag.Values[valueIndex]);
                                    }
                                }
                            }
                        }
                    }
                }

                // SpinType.Random makes a fresh random rendering each time the view is shown.
                this.spunEditor.Rtf = SpinEngine.GenerateSpunContent(this.SpinEditor.Rtf, true, random, tagValues, SpinType.Random);
                this.spunEditor.SelectAll();
                this.spunEditor.SelectionBackColor = Options.Instance.Colors.BackgroundColor;
                this.spunEditor.DeselectAll();
                if (this.parentForm.SelectedViewFormat == DocumentFormats.WebBrowser) {
                    this.htmlEditor.DocumentText = this.spunEditor.HTML;
                    this.htmlEditor.Visible = true;
                } else {
                    if (this.parentForm.SelectedViewFormat == DocumentFormats.RawHtml) {
                        string html = this.spunEditor.HTML;
                        this.spunEditor.Clear();
                        this.spunEditor.Text = html;
                    }

                    this.spunEditor.Select(0, 0);
                    this.SetZoomFactor();
                    this.spunEditor.Visible = true;
                    this.htmlEditor.Visible = false;
                }

                // The spin figure here is measured on the rendering just shown, so it can differ
                // from the first-synonym figure that CalculateSpin produces.
                this.spin = SpinEngine.CalcSpin(SpinEngine.GetOriginalFromSpin(this.SpinEditor.Text, false), this.spunEditor.Text);
                this.spunEditor.UnlockWindowUpdate(true);
                this.SpinEditor.Visible = false;
                this.originalEditor.Visible = false;
                this.originalEditor.Clear();
            }
        }

        /// <summary>
        /// Recolours the editor. noSynonyms turns on no-synonym highlighting (via forceNoSynonyms) and spelling turns on
        /// spelling highlighting (via forceSpelling). fullScan forces a scan of the whole document; otherwise
        /// only the dirty range, widened to whole paragraphs, is scanned. Nothing happens when
        /// nothing is dirty and no full scan is asked for, or when colouring is turned off.
        /// </summary>
        private void HighlightText(bool noSynonyms, bool spelling, bool fullScan, bool zoomStatus) {
            TextMarker textMarker;
            // Returns at once when nothing is dirty and no full scan is asked for, or when
            // colouring is turned off.
            if (!this.SpinEditor.HasDirtyTextRange() && !fullScan) { return; }
            if (Options.Instance.Colors.DisableColoring) { return; }

            forceSpelling = spelling;
            forceNoSynonyms = noSynonyms;

            if (fullScan) {
                // The entire doc text, you are not sure what the user has typed in so you have to go through entire doc
                textMarker = new TextMarker(0, SpinEditor.Text.Length);
                SpinEditor.UpdateDirtyTextRange(textMarker);
            } else {
                // The dirty range is widened to whole paragraphs; a change in the middle of a
                // paragraph recolours all of it.
                textMarker = SpinEditor.FindDelimitedText(SpinEditor.GetDirtyTextRange(), RichTextBoxX.TextDelimiterType.Paragraph);
            }

            // If there was nothing to undo beforehand, undo is cleared after colouring, so the
            // colour changes do not become the first undo step.
            bool clearUndo = !SpinEditor.CanUndo;
            StringBuilder rtf = SpinEditor.StylizeBegin(Utilities.GetRtfColor(), textMarker);
            SpinEditor.StylizeClearColors();

            SpinEngine.WordContentFound wordFound = null;
            // Without spelling or no-synonym colouring no word callback is passed, so words are
            // not inspected at all.
            if (spelling || noSynonyms) {
                wordFound = new SpinEngine.WordContentFound(ProcessSpinWord);
            }

            rtf = SpinEngine.AnalyseDocumentContent(rtf, true, false, -1, random, new SpinEngine.SpinContentFound(ProcessSpinContent), new SpinEngine.HTMLContentFound(ProcessHtml), wordFound, new SpinEngine.TagContentFound(ProcessTag));

            // The dirty range is cleared before the commit writes the coloured RTF back.
            SpinEditor.ClearDirtyTextRange();
            SpinEditor.StylizeCommit(true);
            // Multi-word underlines are added over the same range, and only when frmMain has that
            // mode on.
            if (this.parentForm.isIdentifyMultiSyn) {
                this.AddMultiSynUnderlines(textMarker.StartPos, textMarker.Length);
            }

            forceSpelling = false;
            forceNoSynonyms = false;
            if (clearUndo) {
                SpinEditor.ClearUndo();
            }
        }

        /// <summary>
        /// The suffix goes in at endPos first and the prefix at startPos second, so inserting the
        /// prefix does not shift endPos. With start 10, end 20 and a 5-character prefix, the suffix
        /// lands at 20 and ends up at 25. insLen gives the engine the total growth, so it can shift
        /// its later positions.
        /// </summary>
        private void ProcessSpinContent(StringBuilder text, bool isRtf, int startPos, int endPos, out int insLen, int level, bool isFormatEscaped, Random rand, bool nested) {
            string prefix = SyntaxHighlights.GetLevelColor(level);
            string suffix = Utilities.GetColor(level, nested);
            text.Insert(endPos, suffix);
            text.Insert(startPos, prefix);
            insLen = prefix.Length + suffix.Length;
        }

        /// <summary>
        /// HTML uses a fixed colour and the same end-then-start insertion.
        /// </summary>
        private void ProcessHtml(StringBuilder text, bool isRtf, int startPos, int endPos, out int insLen, int level, bool isHttp) {
            string prefix = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.HTML);
            string suffix = Utilities.GetColor(level, false);
            text.Insert(endPos, suffix);
            text.Insert(startPos, prefix);
            insLen = prefix.Length + suffix.Length;
        }

        /// <summary>
        /// Colours one word. Priority runs protected, then misspelled (when automatic spelling is
        /// on or forced), then no synonym (when automatic synonyms are on or forced); a word that
        /// has synonyms and is not protected stays uncoloured.
        /// </summary>
        private void ProcessSpinWord(StringBuilder text, bool isRtf, int startPos, int endPos, out int insLen, int level) {
            bool protectWord = false;
            insLen = 0;

            if (Options.Instance.Miscellaneous.ProtectedWords.Count > 0 || this.parentForm.ProtectedKeywords != null) {
                // The fragment is up to 100 characters from the word's start, cut short near the
                // end of the text.
                int scanLength = ProtectedScanLength;
                if (startPos + scanLength > text.ToString().Length) {
                    scanLength = text.ToString().Length - startPos;
                }

                string fragment = text.ToString(startPos, scanLength);
                foreach (ProtectedWordDataOptions protectedWord in Options.Instance.Miscellaneous.ProtectedWords) {
                    if (protectedWord.ProjectGuid == Options.Instance.Project.ActiveProject
                        || protectedWord.ProjectGuid == Options.Instance.Project.AllProjectGuid
                        || Options.Instance.Project.ActiveProject == Options.Instance.Project.AllProjectGuid) {
                        // A protected entry matches when the fragment starts with it, ignoring
                        // case, and whitespace or punctuation follows it. Entries are compared
                        // against the active project and the all-projects marker.
                        if (protectedWord.Word.Length < fragment.Length
                            && fragment.ToLower().StartsWith(protectedWord.Word.ToLower())
                            && (char.IsWhiteSpace(fragment, protectedWord.Word.Length) || char.IsPunctuation(fragment, protectedWord.Word.Length))) {
                            protectWord = true;
                            // A match may cover more than the word: for "new" at 40 to 43 and the
                            // entry "New York", endPos moves to 48 and insLen becomes 8 - 3 = 5.
                            // The loop does not break, so the last matching entry wins.
                            insLen = protectedWord.Word.Length - (endPos - startPos);
                            endPos = startPos + protectedWord.Word.Length;
                        }
                    }
                }

                // frmMain's protected keywords are checked only when no protected word matched.
                if (!protectWord && this.parentForm.ProtectedKeywords != null) {
                    foreach (string phrase in this.parentForm.ProtectedKeywords) {
                        if (phrase.Length < fragment.Length
                            && fragment.ToLower().StartsWith(phrase.ToLower())
                            && (char.IsWhiteSpace(fragment, phrase.Length) || char.IsPunctuation(fragment, phrase.Length))) {
                            protectWord = true;
                            insLen = phrase.Length - (endPos - startPos);
                            endPos = startPos + phrase.Length;
                        }
                    }
                }
            }

            // The word is lowercased with the invariant culture before the thesaurus and spelling
            // lookups.
            string word = text.ToString(startPos, endPos - startPos).ToLowerInvariant();
            string color = null;
            if (protectWord || !SCThesaurus.HasSynonym(word)) {
                if (protectWord) {
                    color = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.Protect);
                } else if ((Options.Instance.Miscellaneous.AutoSpell || forceSpelling) && !SCSpelling.IsValid(word)) {
                    color = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.Spelling);
                } else if (Options.Instance.Miscellaneous.AutoSynonym || forceNoSynonyms) {
                    color = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.Nosyn);
                }
            }

            if (!string.IsNullOrEmpty(color)) {
                string normal = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.Normal);
                text.Insert(endPos, normal);
                text.Insert(startPos, color);
                // insLen adds the markup lengths to any stretch made by a protected match, so the
                // engine skips the whole protected phrase.
                insLen = insLen + (color.Length + normal.Length);
                return;
            }

            // With no colour, nothing was inserted and the engine moves on by the word alone.
            insLen = 0;
        }

        /// <summary>
        /// Tag markup follows the same end-then-start insertion rule. The closing colour is for
        /// level + 1, so text after the tag goes back to its enclosing group's colour.
        /// </summary>
        private void ProcessTag(StringBuilder text, bool isRtf, int startPos, int endPos, out int insLen, int level) {
            string prefix = SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.Tag);
            string suffix = Utilities.GetColor(level + 1, false);
            text.Insert(endPos, suffix);
            text.Insert(startPos, prefix);
            insLen = prefix.Length + suffix.Length;
        }

        /// <summary>
        /// Selects the option under charPos inside its spin group. Walking left, nested groups are
        /// skipped whole: a '}' lowers the depth, so the inner '|' and '{' do not stop the walk
        /// until the depth is back at 0. The walk stops at a delimiter, or at a '{' or '|' of the
        /// current level.
        /// </summary>
        private void SelectSpinGroup(int charPos) {
            if (this.ActiveEditor != this.SpinEditor || string.IsNullOrEmpty(this.SpinEditor.Text))
                return;

            string text = this.SpinEditor.Text;
            if (charPos < 0 || charPos >= text.Length)
                return;

            string delimiters = ResourceStrings.GetLocalizedString(73052);

            int start = charPos;
            int depth = 0;
            while (start > 0 && delimiters.IndexOf(text[start]) < 0 && !((text[start] == '{' || text[start] == '|') && depth >= 0)) {
                if (text[start] == '{') depth++;
                if (text[start] == '}') depth--;
                start--;
            }

            // Steps off the character that stopped the walk, then past a '}' and one whitespace
            // character.
            if (start > 0 && start < text.Length - 1)
                start++;

            if (start < text.Length - 1 && text[start] == '}')
                start++;

            if (char.IsWhiteSpace(text[start]) && start < text.Length - 1)
                start++;

            int end = start;
            depth = 0;
            // The mirror walk to the right stops at a delimiter, or at a '}' or '|' of the current
            // level.
            while (end < text.Length - 1 && delimiters.IndexOf(text[end]) < 0 && !((text[end] == '}' || text[end] == '|') && depth <= 0)) {
                if (text[end] == '{') depth++;
                if (text[end] == '}') depth--;
                end++;
            }

            // A closing '}' or '|' is left out. If no delimiter appears inside the group, a click
            // on the "o" of "love" in "I {like|love} it" starts at 8, stops at 12 and selects 8 to
            // 11, which is "love".
            if (end < text.Length - 1 && (text[end] == '}' || text[end] == '|') && depth <= 0)
                end--;

            // One trailing whitespace character is left out as well.
            if (char.IsWhiteSpace(text[end]) && end > 0)
                end--;

            this.SpinEditor.Select(start, end - start + 1);
        }
    }
}
