/*
 * A modal spell-check dialog that walks a caller's rich text box word by word. ShowDialog stores
 * the target box. Loading the form syncs the two option checkboxes with the shared SCSpelling
 * settings and finds the first word that gets suggestions. startPos is the scan position in the
 * target text. Each action handler works on the current word and then calls
 * GetSuggestionsAndPopulate, which moves past words that get no suggestions, shows the next
 * flagged word in a paragraph preview, selects it in the target box and fills the list. Undo steps
 * the scan back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Controls;
using TalvoDex.Spelling;
using TalvoDex.Support;

namespace TalvoDex
{
    public sealed class frmSpellCheck : DevComponents.DotNetBar.Office2007Form
    {
        #region Constants
        const string completeString = "[Spell Check Complete]";
        const string noSuggestionsString = "[No Spelling Suggestions]";
        /// <summary>
        /// Form heights with the options panel cut off below the bottom edge and with it in view;
        /// btnMore switches between them.
        /// </summary>
        const int shortHeight = 315;
        const int tallHeight = 390;
        #endregion

        #region Private members
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.LabelX lblText;
        private DevComponents.DotNetBar.ButtonX btnIgnore;
        private DevComponents.DotNetBar.ButtonX btnAddToDict;
        private DevComponents.DotNetBar.ButtonX btnChangeAll;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private DevComponents.DotNetBar.LabelX lblSuggestions;
        private DevComponents.DotNetBar.ButtonX btnMore;
        private DevComponents.DotNetBar.ButtonX btnUndo;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.Controls.GroupPanel grpOptions;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIgnoreUpper;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIgnoreDigits;
        private ListBoxX lstSuggestions;
        private RichTextBox rtbEditText;
        private DevComponents.DotNetBar.ButtonX btnIgnoreAll;
        private RichTextBoxX rtbMain;

        /// <summary>
        /// The word now offered for correction, read from the target text by
        /// GetSuggestionsAndPopulate.
        /// </summary>
        private string wordToCheck = "";
        /// <summary>
        /// Index in the target text where the next word search starts; after each populate it sits
        /// one past the end of the current word plus one, and replacements shift it by their change
        /// in length.
        /// </summary>
        private int startPos;
        /// <summary>
        /// True while the options panel is shown; it starts false with the form collapsed.
        /// </summary>
        private bool optionsShown;
        #endregion

        #region Initialization
        public frmSpellCheck()
        {
            InitializeComponent();
            // Starts collapsed, to match optionsShown being false.
            this.Height = shortHeight;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.btnIgnore = new DevComponents.DotNetBar.ButtonX();
            this.btnAddToDict = new DevComponents.DotNetBar.ButtonX();
            this.btnChangeAll = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.lblSuggestions = new DevComponents.DotNetBar.LabelX();
            this.btnMore = new DevComponents.DotNetBar.ButtonX();
            this.btnUndo = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.grpOptions = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.chkIgnoreUpper = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkIgnoreDigits = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.rtbEditText = new System.Windows.Forms.RichTextBox();
            this.btnIgnoreAll = new DevComponents.DotNetBar.ButtonX();
            this.lstSuggestions = new TalvoDex.Controls.ListBoxX();
            this.grpOptions.SuspendLayout();
            this.SuspendLayout();

            this.lblText.BackgroundStyle.Class = "";
            this.lblText.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblText.Location = new Point(2, 4);
            this.lblText.Name = ResourceStrings.GetLocalizedString(1476);
            this.lblText.Size = new Size(286, 19);
            this.lblText.TabIndex = 0;
            this.lblText.Text = ResourceStrings.GetLocalizedString(59488);

            this.btnIgnore.AccessibleRole = AccessibleRole.PushButton;
            this.btnIgnore.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnIgnore.Location = new Point(343, 23);
            this.btnIgnore.Name = ResourceStrings.GetLocalizedString(59525);
            this.btnIgnore.Size = new Size(95, 26);
            this.btnIgnore.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnIgnore.TabIndex = 1;
            this.btnIgnore.Text = ResourceStrings.GetLocalizedString(59550);
            this.btnIgnore.Click += new EventHandler(this.btnIgnore_Click);

            this.btnAddToDict.AccessibleRole = AccessibleRole.PushButton;
            this.btnAddToDict.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnAddToDict.Location = new Point(343, 87);
            this.btnAddToDict.Name = ResourceStrings.GetLocalizedString(59575);
            this.btnAddToDict.Size = new Size(95, 26);
            this.btnAddToDict.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnAddToDict.TabIndex = 3;
            this.btnAddToDict.Text = ResourceStrings.GetLocalizedString(59594);
            this.btnAddToDict.Click += new EventHandler(this.btnAddToDict_Click);

            this.btnChangeAll.AccessibleRole = AccessibleRole.PushButton;
            this.btnChangeAll.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnChangeAll.Location = new Point(344, 174);
            this.btnChangeAll.Name = ResourceStrings.GetLocalizedString(59631);
            this.btnChangeAll.Size = new Size(95, 26);
            this.btnChangeAll.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnChangeAll.TabIndex = 6;
            this.btnChangeAll.Text = ResourceStrings.GetLocalizedString(59662);
            this.btnChangeAll.Click += new EventHandler(this.btnChangeAll_Click);

            this.btnChange.AccessibleRole = AccessibleRole.PushButton;
            this.btnChange.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnChange.Location = new Point(344, 142);
            this.btnChange.Name = ResourceStrings.GetLocalizedString(59685);
            this.btnChange.Size = new Size(95, 26);
            this.btnChange.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnChange.TabIndex = 5;
            this.btnChange.Text = ResourceStrings.GetLocalizedString(59710);
            this.btnChange.Click += new EventHandler(this.btnChange_Click);

            this.lblSuggestions.BackgroundStyle.Class = "";
            this.lblSuggestions.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblSuggestions.Location = new Point(3, 123);
            this.lblSuggestions.Name = ResourceStrings.GetLocalizedString(3071);
            this.lblSuggestions.Size = new Size(286, 19);
            this.lblSuggestions.TabIndex = 5;
            this.lblSuggestions.Text = ResourceStrings.GetLocalizedString(59725);

            this.btnMore.AccessibleRole = AccessibleRole.PushButton;
            this.btnMore.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnMore.Location = new Point(1, 253);
            this.btnMore.Name = ResourceStrings.GetLocalizedString(59750);
            this.btnMore.Size = new Size(95, 26);
            this.btnMore.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnMore.TabIndex = 7;
            this.btnMore.Text = ResourceStrings.GetLocalizedString(59777);
            this.btnMore.Click += new EventHandler(this.btnMore_Click);

            this.btnUndo.AccessibleRole = AccessibleRole.PushButton;
            this.btnUndo.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnUndo.Enabled = false;
            this.btnUndo.Location = new Point(104, 253);
            this.btnUndo.Name = ResourceStrings.GetLocalizedString(59798);
            this.btnUndo.Size = new Size(95, 26);
            this.btnUndo.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnUndo.TabIndex = 8;
            this.btnUndo.Text = ResourceStrings.GetLocalizedString(12452);
            this.btnUndo.Click += new EventHandler(this.btnUndo_Click);

            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(344, 253);
            this.btnCancel.Name = ResourceStrings.GetLocalizedString(1154);
            this.btnCancel.Size = new Size(95, 26);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = ResourceStrings.GetLocalizedString(5087);

            this.grpOptions.CanvasColor = SystemColors.Control;
            this.grpOptions.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.grpOptions.Controls.Add(this.chkIgnoreUpper);
            this.grpOptions.Controls.Add(this.chkIgnoreDigits);
            this.grpOptions.Location = new Point(1, 285);
            this.grpOptions.Name = ResourceStrings.GetLocalizedString(56355);
            this.grpOptions.Size = new Size(437, 68);
            this.grpOptions.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
            this.grpOptions.Style.BackColorGradientAngle = 90;
            this.grpOptions.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
            this.grpOptions.Style.BorderBottom = eStyleBorderType.Solid;
            this.grpOptions.Style.BorderBottomWidth = 1;
            this.grpOptions.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            this.grpOptions.Style.BorderLeft = eStyleBorderType.Solid;
            this.grpOptions.Style.BorderLeftWidth = 1;
            this.grpOptions.Style.BorderRight = eStyleBorderType.Solid;
            this.grpOptions.Style.BorderRightWidth = 1;
            this.grpOptions.Style.BorderTop = eStyleBorderType.Solid;
            this.grpOptions.Style.BorderTopWidth = 1;
            this.grpOptions.Style.Class = "";
            this.grpOptions.Style.CornerDiameter = 4;
            this.grpOptions.Style.CornerType = eCornerType.Rounded;
            this.grpOptions.Style.TextAlignment = eStyleTextAlignment.Center;
            this.grpOptions.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.grpOptions.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.grpOptions.StyleMouseDown.Class = "";
            this.grpOptions.StyleMouseDown.CornerType = eCornerType.Square;
            this.grpOptions.StyleMouseOver.Class = "";
            this.grpOptions.StyleMouseOver.CornerType = eCornerType.Square;
            this.grpOptions.TabIndex = 17;

            this.chkIgnoreUpper.BackColor = Color.Transparent;
            this.chkIgnoreUpper.BackgroundStyle.Class = "";
            this.chkIgnoreUpper.BackgroundStyle.CornerType = eCornerType.Square;
            this.chkIgnoreUpper.Location = new Point(4, 3);
            this.chkIgnoreUpper.Name = ResourceStrings.GetLocalizedString(59819);
            this.chkIgnoreUpper.Size = new Size(152, 23);
            this.chkIgnoreUpper.Style = eDotNetBarStyle.StyleManagerControlled;
            this.chkIgnoreUpper.TabIndex = 10;
            this.chkIgnoreUpper.TabStop = false;
            this.chkIgnoreUpper.Text = ResourceStrings.GetLocalizedString(59866);
            this.chkIgnoreUpper.CheckedChanged += new EventHandler(this.chkIgnoreUpper_CheckedChanged);

            this.chkIgnoreDigits.BackColor = Color.Transparent;
            this.chkIgnoreDigits.BackgroundStyle.Class = "";
            this.chkIgnoreDigits.BackgroundStyle.CornerType = eCornerType.Square;
            this.chkIgnoreDigits.Location = new Point(4, 32);
            this.chkIgnoreDigits.Name = ResourceStrings.GetLocalizedString(59915);
            this.chkIgnoreDigits.Size = new Size(173, 23);
            this.chkIgnoreDigits.Style = eDotNetBarStyle.StyleManagerControlled;
            this.chkIgnoreDigits.TabIndex = 11;
            this.chkIgnoreDigits.TabStop = false;
            this.chkIgnoreDigits.Text = ResourceStrings.GetLocalizedString(59962);
            this.chkIgnoreDigits.CheckedChanged += new EventHandler(this.chkIgnoreDigits_CheckedChanged);

            this.rtbEditText.BackColor = SystemColors.Window;
            this.rtbEditText.BorderStyle = BorderStyle.FixedSingle;
            this.rtbEditText.DetectUrls = false;
            this.rtbEditText.Location = new Point(1, 27);
            this.rtbEditText.Name = ResourceStrings.GetLocalizedString(60013);
            this.rtbEditText.ReadOnly = true;
            this.rtbEditText.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            this.rtbEditText.Size = new Size(335, 96);
            this.rtbEditText.TabIndex = 20;
            this.rtbEditText.TabStop = false;
            this.rtbEditText.Text = "";

            this.btnIgnoreAll.AccessibleRole = AccessibleRole.PushButton;
            this.btnIgnoreAll.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnIgnoreAll.Location = new Point(343, 55);
            this.btnIgnoreAll.Name = ResourceStrings.GetLocalizedString(60042);
            this.btnIgnoreAll.Size = new Size(95, 26);
            this.btnIgnoreAll.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnIgnoreAll.TabIndex = 2;
            this.btnIgnoreAll.Text = ResourceStrings.GetLocalizedString(60073);
            this.btnIgnoreAll.Click += new EventHandler(this.btnIgnoreAll_Click);

            this.lstSuggestions.CurrentIndex = -1;
            this.lstSuggestions.DrawMode = DrawMode.OwnerDrawVariable;
            this.lstSuggestions.FormattingEnabled = true;
            this.lstSuggestions.ImageSize = new Size(16, 16);
            this.lstSuggestions.Location = new Point(1, 142);
            this.lstSuggestions.Name = ResourceStrings.GetLocalizedString(60096);
            this.lstSuggestions.ScrollAlwaysVisible = true;
            this.lstSuggestions.Size = new Size(335, 108);
            this.lstSuggestions.TabIndex = 4;
            this.lstSuggestions.DoubleClick += new EventHandler(this.lstSuggestions_DoubleClick);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(442, 358);
            this.Controls.Add(this.rtbEditText);
            this.Controls.Add(this.lstSuggestions);
            this.Controls.Add(this.grpOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUndo);
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.btnChangeAll);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.lblSuggestions);
            this.Controls.Add(this.btnAddToDict);
            this.Controls.Add(this.btnIgnoreAll);
            this.Controls.Add(this.btnIgnore);
            this.Controls.Add(this.lblText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceStrings.GetLocalizedString(60133);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceStrings.GetLocalizedString(60160);
            this.Load += new EventHandler(this.frmSpellCheck_Load);
            this.grpOptions.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The target box has to be stored before the dialog is shown, because the Load handler
        /// already searches it.
        /// </summary>
        public DialogResult ShowDialog(RichTextBoxX richTextBox)
        {
            rtbMain = richTextBox;
            return base.ShowDialog();

        }
        #endregion

        #region Event Handlers
        private void frmSpellCheck_Load(object sender, System.EventArgs e)
        {
            chkIgnoreDigits.Checked = SCSpelling.IgnoreWordsWithDigits;
            chkIgnoreUpper.Checked = SCSpelling.IgnoreWordsInUppercase;
            // Finds and shows the first flagged word as soon as the form opens.
            GetSuggestionsAndPopulate();
        }

        private void btnMore_Click(object sender, System.EventArgs e)
        {
            optionsShown = !optionsShown;
            if (optionsShown)
            {
                this.Height = tallHeight;
            }
            else
            {
                this.Height = shortHeight;
            }
            // The checkboxes take tab focus only while the panel is visible, so tabbing never
            // lands on hidden controls.
            chkIgnoreUpper.TabStop = optionsShown;
            chkIgnoreDigits.TabStop = optionsShown;
        }

        private void chkIgnoreDigits_CheckedChanged(object sender, System.EventArgs e)
        {
            // Changes the shared setting at once, so the next populate already checks words under
            // it.
            SCSpelling.IgnoreWordsWithDigits = chkIgnoreDigits.Checked;
        }

        private void chkIgnoreUpper_CheckedChanged(object sender, System.EventArgs e)
        {
            SCSpelling.IgnoreWordsInUppercase = chkIgnoreUpper.Checked;
        }

        private void btnIgnore_Click(object sender, System.EventArgs e)
        {
            // Nothing else is needed, because startPos already points past the current word and
            // the populate moves on.
            GetSuggestionsAndPopulate();
        }

        private void btnIgnoreAll_Click(object sender, System.EventArgs e)
        {
            // The word goes onto the ignore list before the search moves on to the next word.
            SCSpelling.AddToIgnoreList(wordToCheck);
            GetSuggestionsAndPopulate();
        }

        private void btnAddToDict_Click(object sender, System.EventArgs e)
        {
            SCSpelling.AddToUserDictionary(wordToCheck);
            GetSuggestionsAndPopulate();
        }

        private void lstSuggestions_DoubleClick(object sender, EventArgs e)
        {
            // A double-click applies the clicked suggestion just as the Change button does.
            btnChange_Click(sender, e);
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            object item = lstSuggestions.SelectedItem;
            if (item != null)
            {
                string replacement = lstSuggestions.SelectedItem.ToString();

                // Shifts the scan position by the change in length. For example, a 3-letter word
                // at 10 leaves startPos at 14; replacing it with a 5-letter word gives 14 - (3 -
                // 5) = 16, one past the new word.
                startPos -= rtbMain.SelectionLength - replacement.Length;
                // Copy data to clipboard and replace
                IDataObject clipboardData = Clipboard.GetDataObject();
                // The clipboard's data object reads what the clipboard holds when it is asked, so
                // the user's data is copied out of it before the replacement goes onto the clipboard.
                DataObject savedData = new DataObject();
                // Copies every format while the user's data is still on the clipboard.
                if (clipboardData != null)
                {
                    foreach (string format in clipboardData.GetFormats())
                    {
                        savedData.SetData(format, clipboardData.GetData(format));
                    }
                }
                Clipboard.SetText(replacement);
                // Paste replaces the current word, which the last populate left selected in the
                // target box.
                rtbMain.Paste();
                // An empty clipboard gives no data object under Mono, and SetDataObject refuses null.
                if (clipboardData != null)
                {
                    Clipboard.SetDataObject(savedData);
                }

                // Each replacement can be reverted through the target box's own undo.
                btnUndo.Enabled = true;
                GetSuggestionsAndPopulate();

            }

        }

        private void btnChangeAll_Click(object sender, EventArgs e)
        {
            object item = lstSuggestions.SelectedItem;
            if (item != null)
            {
                string replacement = lstSuggestions.SelectedItem.ToString();
                // Adjusts startPos for the current word here; each replacement before it moves
                // startPos in the loop below.
                startPos -= rtbMain.SelectionLength - replacement.Length;

                rtbMain.DeselectAll();
                // The search is case-sensitive and starts at the beginning of the text, so matches
                // before the current word are replaced too.
                int posOfFirstMatch = rtbMain.Find(wordToCheck, 0, RichTextBoxFinds.MatchCase);

                //loop thru all the matches for the selected misspelled word and replace with selected suggestion
                while (posOfFirstMatch >= 0) //if there is a match
                {
                    // Only a match that is a whole word, as the check splits the text into words,
                    // is the misspelled word; a match inside a longer word is left alone.
                    TextMarker matchWord = rtbMain.FindDelimitedText(posOfFirstMatch, RichTextBoxX.TextDelimiterType.Word);
                    // The match counts only if the word found around it starts at the match and is
                    // exactly as long as the misspelled word.
                    bool wholeWord = matchWord.StartPos == posOfFirstMatch && matchWord.Length == wordToCheck.Length;
                    if (wholeWord)
                    {
                        //select the match from the rtb
                        rtbMain.Select(posOfFirstMatch, wordToCheck.Length);

                        //then replace that match w/ the new word
                        rtbMain.SelectedText = replacement;

                        // A match before the current word moves the scan position by its change
                        // in length too.
                        if (posOfFirstMatch + replacement.Length + 1 < startPos)
                        {
                            // The match lay before the scan position, so startPos moves by the
                            // same length change to stay on the same text.
                            startPos += replacement.Length - wordToCheck.Length;
                        }
                    }

                    //then start checking again to find any other same misspelled word & continued
                    int nextStart = posOfFirstMatch + (wholeWord ? replacement.Length : wordToCheck.Length) + 1;
                    // Keeps the next Find start within the text length; a match at the very end
                    // can push it past the end.
                    if (nextStart > rtbMain.TextLength)
                    {
                        break;
                    }
                    posOfFirstMatch = rtbMain.Find(wordToCheck, nextStart, RichTextBoxFinds.MatchCase);

                }
                btnUndo.Enabled = true;
                GetSuggestionsAndPopulate();
            }
        }

        private void btnUndo_Click(object sender, System.EventArgs e)
        {
            if (rtbMain.CanUndo)
            {
                rtbMain.Undo();
                rtbMain.SelectionLength = 0;
                // Resumes one character before where the undo left the caret, clamped to zero, so
                // the scan restarts at the restored text.
                this.startPos = rtbMain.SelectionStart - 1;
                if (startPos < 0)
                {
                    this.startPos = 0;
                }
                GetSuggestionsAndPopulate();
            }
        }
        #endregion

        #region Methods
        private void GetSuggestionsAndPopulate()
        {
            // Swaps the cancel button's caption between two localized strings on every call; any
            // other caption is left unchanged.
            if (btnCancel.Text == ResourceStrings.GetLocalizedString(5087))
            {
                btnCancel.Text = ResourceStrings.GetLocalizedString(2124);
            }
            else if (btnCancel.Text == ResourceStrings.GetLocalizedString(2124))
            {
                btnCancel.Text = ResourceStrings.GetLocalizedString(5087);
            }
            lstSuggestions.Items.Clear();

            // Takes the whole word that contains or follows startPos as the candidate.
            TextMarker range = rtbMain.FindDelimitedText(startPos, RichTextBoxX.TextDelimiterType.Word);
            wordToCheck = rtbMain.Substring(range);

            List<string> suggestions = null;
            // A null result means the word needs no correction, so the scan skips one past that
            // word and tries again until the text runs out.
            while (startPos < rtbMain.Text.Length)
            {
                suggestions = SCSpelling.SuggestSpelling(wordToCheck);
                if (suggestions != null)
                {
                    break;
                }
                startPos = range.StartPos + range.Length + 1;
                range = rtbMain.FindDelimitedText(startPos, RichTextBoxX.TextDelimiterType.Word);
                wordToCheck = rtbMain.Substring(range);
            }
            // At the end of the text, the list is disabled with a message, and the preview and
            // selection keep showing the previous word.
            if (suggestions == null || startPos >= rtbMain.Text.Length)
            {
                lstSuggestions.Enabled = false;
                lstSuggestions.Items.Add(ResourceStrings.GetLocalizedString(60177));
                return;
            }
            // The preview shows the whole paragraph around the word, not just the word.
            TextMarker textSurrounding = rtbMain.FindDelimitedText(range, RichTextBoxX.TextDelimiterType.Paragraph);
            rtbEditText.Text = rtbMain.Substring(textSurrounding);

            // Resets the preview's background before the new word is marked.
            rtbEditText.Select(0, rtbEditText.Text.Length - 1);
            rtbEditText.SelectionBackColor = SystemColors.Window;
            // Converts the word's position into preview coordinates; for example, a word at 120 in
            // a paragraph that starts at 100 is marked at 20.
            rtbEditText.Select(range.StartPos - textSurrounding.StartPos, range.Length);
            rtbEditText.SelectionBackColor = Color.Red;
            rtbEditText.DeselectAll();
            // The change handlers depend on this selection, both for the length adjustment and for
            // the paste or replace.
            rtbMain.SelectionStart = range.StartPos;
            rtbMain.SelectionLength = range.Length;
            // An empty list, unlike null, means the word is flagged but has no suggestions, so it
            // is still shown and can be ignored or added.
            if (suggestions.Count == 0)
            {
                lstSuggestions.Enabled = false;
                lstSuggestions.Items.Add(ResourceStrings.GetLocalizedString(60222));
            }
            else
            {
                lstSuggestions.Enabled = true;
                foreach (string s in suggestions)
                {
                    lstSuggestions.Items.Add(s);
                }
                // The first suggestion is preselected, so Change works without a click in the
                // list.
                lstSuggestions.SelectedIndex = 0;
            }

            // Moves the scan position past this word for the next call; the change handlers adjust
            // it first if the word's length changes.
            startPos = range.StartPos + range.Length + 1;
        }

        #endregion
    }
}
