/*
 * Reads the match-case and whole-words states from the saved find options and writes every change
 * straight back, so the Find dialog and later dialogs start from the same settings. Each button
 * reads the current search text, replacement text and flags and hands them to the owning main
 * window. Replace and Replace All differ only in the boolean they pass to ReplaceText. Enter runs
 * Find Next and Escape closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// The Replace dialog of the main window (its Owner): Find Next, Replace and Replace All go to the
    /// main window, which works on the active document. The check boxes follow the saved find
    /// options.
    /// </summary>
    public sealed class frmReplace : Office2007Form
    {
        private Label lblSearch;
        private Label lblReplace;
        private TextBox txtSearch;
        private TextBox txtReplace;
        private CheckBox chkMatchCase;
        private CheckBox chkWholeWords;
        private Button btnFind;
        private Button btnReplace;
        private Button btnReplaceAll;
        private Button btnClose;

        public frmReplace()
        {
            this.InitializeComponent();
            // Setting Checked here can fire CheckedChanged, which only writes the same value back
            // into the options.
            this.chkMatchCase.Checked = Options.Instance.Miscellaneous.FindMatchCase;
            this.chkWholeWords.Checked = Options.Instance.Miscellaneous.FindWholeWords;
        }

        private void InitializeComponent()
        {
            this.lblSearch = new Label();
            this.lblReplace = new Label();
            this.txtSearch = new TextBox();
            this.txtReplace = new TextBox();
            this.chkMatchCase = new CheckBox();
            this.chkWholeWords = new CheckBox();
            this.btnFind = new Button();
            this.btnReplace = new Button();
            this.btnReplaceAll = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new Point(12, 15);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Text = "Find what:";
            this.lblReplace.AutoSize = true;
            this.lblReplace.Location = new Point(12, 42);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Text = "Replace with:";
            this.txtSearch.Location = new Point(90, 12);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(210, 20);
            this.txtSearch.TabIndex = 0;
            this.txtReplace.Location = new Point(90, 39);
            this.txtReplace.Name = "txtReplace";
            this.txtReplace.Size = new Size(210, 20);
            this.txtReplace.TabIndex = 1;
            this.chkMatchCase.AutoSize = true;
            this.chkMatchCase.Location = new Point(90, 67);
            this.chkMatchCase.Name = "chkMatchCase";
            this.chkMatchCase.TabIndex = 2;
            this.chkMatchCase.Text = "Match case";
            this.chkMatchCase.CheckedChanged += new EventHandler(this.chkMatchCase_CheckedChanged);
            this.chkWholeWords.AutoSize = true;
            this.chkWholeWords.Location = new Point(90, 90);
            this.chkWholeWords.Name = "chkWholeWords";
            this.chkWholeWords.TabIndex = 3;
            this.chkWholeWords.Text = "Whole words only";
            this.chkWholeWords.CheckedChanged += new EventHandler(this.chkWholeWords_CheckedChanged);
            this.btnFind.Location = new Point(310, 10);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new Size(85, 23);
            this.btnFind.TabIndex = 4;
            this.btnFind.Text = "Find Next";
            this.btnFind.Click += new EventHandler(this.btnFind_Click);
            this.btnReplace.Location = new Point(310, 37);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new Size(85, 23);
            this.btnReplace.TabIndex = 5;
            this.btnReplace.Text = "Replace";
            this.btnReplace.Click += new EventHandler(this.btnReplace_Click);
            this.btnReplaceAll.Location = new Point(310, 64);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new Size(85, 23);
            this.btnReplaceAll.TabIndex = 6;
            this.btnReplaceAll.Text = "Replace All";
            this.btnReplaceAll.Click += new EventHandler(this.btnReplaceAll_Click);
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(310, 91);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(85, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.AcceptButton = this.btnFind;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(407, 124);
            this.Controls.Add(this.lblSearch);
            this.Controls.Add(this.lblReplace);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.txtReplace);
            this.Controls.Add(this.chkMatchCase);
            this.Controls.Add(this.chkWholeWords);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnReplaceAll);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "frmReplace";
            this.Text = "Replace";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Puts the text to look for into the dialog, as when a word of the density report is
        /// picked.
        /// </summary>
        public void SetSearchText(string text)
        {
            this.txtSearch.Text = text;
            // Focus goes to the replacement box because the search text has just been filled in.
            this.txtReplace.Focus();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            // The dialog must be shown with a frmMain as Owner; with any other owner, or none, the
            // buttons do nothing.
            frmMain mainForm = this.Owner as frmMain;
            if (mainForm != null)
            {
                mainForm.FindText(this.txtSearch.Text, this.chkMatchCase.Checked, this.chkWholeWords.Checked);
            }
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            frmMain mainForm = this.Owner as frmMain;
            if (mainForm != null)
            {
                // Passing false asks for a single replacement, while Replace All passes true.
                mainForm.ReplaceText(this.txtSearch.Text, this.txtReplace.Text, false, this.chkMatchCase.Checked, this.chkWholeWords.Checked);
            }
        }

        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            frmMain mainForm = this.Owner as frmMain;
            if (mainForm != null)
            {
                mainForm.ReplaceText(this.txtSearch.Text, this.txtReplace.Text, true, this.chkMatchCase.Checked, this.chkWholeWords.Checked);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void chkMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            // This is written to the shared options at once, not on close, so the setting is kept
            // even if the dialog is closed without searching.
            Options.Instance.Miscellaneous.FindMatchCase = this.chkMatchCase.Checked;
        }

        private void chkWholeWords_CheckedChanged(object sender, EventArgs e)
        {
            Options.Instance.Miscellaneous.FindWholeWords = this.chkWholeWords.Checked;
        }
    }
}
