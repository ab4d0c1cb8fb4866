/*
 * Keeps the main window passed to the constructor and also makes it the Owner. Find Next sends the
 * text and both flags to that window's FindText. The check boxes load from the shared find options
 * and write every change back, just as in the Replace dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// The Find dialog: each Find Next asks the main window to find the text in the active document,
    /// from the end of its selection on. The two check boxes follow the saved find options.
    /// </summary>
    public sealed class frmSearch : Office2007Form
    {
        private frmMain mainForm;
        private Label lblSearch;
        private TextBox txtSearch;
        private CheckBox chkMatchCase;
        private CheckBox chkWholeWords;
        private Button btnFind;
        private Button btnClose;

        public frmSearch(frmMain mainForm)
        {
            this.mainForm = mainForm;
            this.InitializeComponent();
            // Owner is set after InitializeComponent; an owned form stays above its owner and
            // closes with it.
            this.Owner = mainForm;
            this.chkMatchCase.Checked = Options.Instance.Miscellaneous.FindMatchCase;
            this.chkWholeWords.Checked = Options.Instance.Miscellaneous.FindWholeWords;
        }

        private void InitializeComponent()
        {
            this.lblSearch = new Label();
            this.txtSearch = new TextBox();
            this.chkMatchCase = new CheckBox();
            this.chkWholeWords = new CheckBox();
            this.btnFind = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new Point(12, 15);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Text = "Find what:";
            this.txtSearch.Location = new Point(80, 12);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(220, 20);
            this.txtSearch.TabIndex = 0;
            this.chkMatchCase.AutoSize = true;
            this.chkMatchCase.Location = new Point(80, 40);
            this.chkMatchCase.Name = "chkMatchCase";
            this.chkMatchCase.TabIndex = 1;
            this.chkMatchCase.Text = "Match case";
            this.chkMatchCase.CheckedChanged += new EventHandler(this.chkMatchCase_CheckedChanged);
            this.chkWholeWords.AutoSize = true;
            this.chkWholeWords.Location = new Point(80, 63);
            this.chkWholeWords.Name = "chkWholeWords";
            this.chkWholeWords.TabIndex = 2;
            this.chkWholeWords.Text = "Whole words only";
            this.chkWholeWords.CheckedChanged += new EventHandler(this.chkWholeWords_CheckedChanged);
            this.btnFind.Location = new Point(310, 10);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new Size(85, 23);
            this.btnFind.TabIndex = 3;
            this.btnFind.Text = "Find Next";
            this.btnFind.Click += new EventHandler(this.btnFind_Click);
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(310, 39);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(85, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.AcceptButton = this.btnFind;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(407, 92);
            this.Controls.Add(this.lblSearch);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.chkMatchCase);
            this.Controls.Add(this.chkWholeWords);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "frmSearch";
            this.Text = "Find";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            // This uses the stored main window reference, while the Replace dialog reads Owner
            // instead.
            this.mainForm.FindText(this.txtSearch.Text, this.chkMatchCase.Checked, this.chkWholeWords.Checked);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void chkMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            // The setting goes to the shared options at once, so the Replace dialog opens with the
            // same state.
            Options.Instance.Miscellaneous.FindMatchCase = this.chkMatchCase.Checked;
        }

        private void chkWholeWords_CheckedChanged(object sender, EventArgs e)
        {
            Options.Instance.Miscellaneous.FindWholeWords = this.chkWholeWords.Checked;
        }
    }
}
