/*
 * Lists the user's local synonyms from SCThesaurus, one row per entry, with each row's Tag holding
 * its SynonymDetails. Every action calls SCThesaurus first and then rebuilds the whole list with
 * RefreshList, so the shown ratings always come from the thesaurus. Remove, Favourite and Hate act
 * on every selected row and are enabled only while something is selected. Add takes the two text
 * boxes, and Import opens frmSynImport as a modal dialog with the main window it was given. The
 * first fill happens when the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// The synonym manager (frmMain.OnSynonymManageClicked): lists the user's own synonyms of every
    /// project (SCThesaurus.GetLocalSynonymDetails) and adds, removes, favours and hates them, or
    /// imports them from a file (frmSynImport).
    /// </summary>
    public sealed class frmSynManage : Office2007Form
    {
        private IContainer components;
        private ListView lvSynonyms;
        private ColumnHeader colWord;
        private ColumnHeader colSynonym;
        private ColumnHeader colProject;
        private ColumnHeader colRating;
        private LabelX lblWord;
        private TextBox tbWord;
        private LabelX lblSynonym;
        private TextBox tbSynonym;
        private ButtonX btnAdd;
        private ButtonX btnRemove;
        private ButtonX btnFavourite;
        private ButtonX btnHate;
        private ButtonX btnImport;
        private ButtonX btnClose;

        /// <summary>
        /// This is only handed on to frmSynImport.
        /// </summary>
        private frmMain _caller;

        public frmSynManage(frmMain caller)
        {
            InitializeComponent();
            _caller = caller;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lvSynonyms = new ListView();
            colWord = new ColumnHeader();
            colSynonym = new ColumnHeader();
            colProject = new ColumnHeader();
            colRating = new ColumnHeader();
            lblWord = new LabelX();
            tbWord = new TextBox();
            lblSynonym = new LabelX();
            tbSynonym = new TextBox();
            btnAdd = new ButtonX();
            btnRemove = new ButtonX();
            btnFavourite = new ButtonX();
            btnHate = new ButtonX();
            btnImport = new ButtonX();
            btnClose = new ButtonX();
            SuspendLayout();
            colWord.Text = "Word";
            colWord.Width = 130;
            colSynonym.Text = "Synonym";
            colSynonym.Width = 130;
            colProject.Text = "Project";
            colProject.Width = 120;
            colRating.Text = "Rating";
            colRating.Width = 110;
            lvSynonyms.Columns.AddRange(new ColumnHeader[] { colWord, colSynonym, colProject, colRating });
            lvSynonyms.FullRowSelect = true;
            lvSynonyms.HideSelection = false;
            lvSynonyms.Location = new Point(12, 12);
            lvSynonyms.Name = "lvSynonyms";
            lvSynonyms.Size = new Size(510, 280);
            lvSynonyms.View = View.Details;
            lvSynonyms.SelectedIndexChanged += lvSynonyms_SelectedIndexChanged;
            lblWord.Location = new Point(12, 302);
            lblWord.Name = "lblWord";
            lblWord.Size = new Size(60, 20);
            lblWord.Text = "Word";
            tbWord.Location = new Point(72, 302);
            tbWord.Name = "tbWord";
            tbWord.Size = new Size(150, 20);
            lblSynonym.Location = new Point(232, 302);
            lblSynonym.Name = "lblSynonym";
            lblSynonym.Size = new Size(60, 20);
            lblSynonym.Text = "Synonym";
            tbSynonym.Location = new Point(292, 302);
            tbSynonym.Name = "tbSynonym";
            tbSynonym.Size = new Size(150, 20);
            btnAdd.Location = new Point(447, 300);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(75, 23);
            btnAdd.Text = "Add";
            btnAdd.Click += btnAdd_Click;
            btnRemove.Location = new Point(12, 336);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(75, 23);
            btnRemove.Text = "Remove";
            btnRemove.Click += btnRemove_Click;
            btnFavourite.Location = new Point(93, 336);
            btnFavourite.Name = "btnFavourite";
            btnFavourite.Size = new Size(75, 23);
            btnFavourite.Text = "Favourite";
            btnFavourite.Click += btnFavourite_Click;
            btnHate.Location = new Point(174, 336);
            btnHate.Name = "btnHate";
            btnHate.Size = new Size(75, 23);
            btnHate.Text = "Hate";
            btnHate.Click += btnHate_Click;
            btnImport.Location = new Point(255, 336);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(75, 23);
            btnImport.Text = "Import...";
            btnImport.Click += btnImport_Click;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(447, 336);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Text = "Close";
            AcceptButton = btnAdd;
            CancelButton = btnClose;
            ClientSize = new Size(534, 371);
            Controls.Add(lvSynonyms);
            Controls.Add(lblWord);
            Controls.Add(tbWord);
            Controls.Add(lblSynonym);
            Controls.Add(tbSynonym);
            Controls.Add(btnAdd);
            Controls.Add(btnRemove);
            Controls.Add(btnFavourite);
            Controls.Add(btnHate);
            Controls.Add(btnImport);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSynManage";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Synonym Manager";
            Load += frmSynManage_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private void frmSynManage_Load(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Fills the list again from the user thesaurus; each row keeps its SynonymDetails.
        /// </summary>
        private void RefreshList()
        {
            lvSynonyms.BeginUpdate();
            // Clearing the list also drops the selection, so after every action UpdateButtons
            // disables the row buttons.
            lvSynonyms.Items.Clear();
            foreach (SynonymDetails details in SCThesaurus.GetLocalSynonymDetails())
            {
                ListViewItem item = new ListViewItem(new string[] { details.Word, details.Synonym, ProjectName(details.Project), details.QR.ToString() });
                // Actions read the thesaurus's own word, synonym and project key from the Tag, not
                // the displayed project name.
                item.Tag = details;
                lvSynonyms.Items.Add(item);
            }
            lvSynonyms.EndUpdate();
            UpdateButtons();
        }

        /// <summary>
        /// The name of the project the thesaurus keys by its guid; the key itself when no project
        /// has that guid.
        /// </summary>
        private static string ProjectName(string project)
        {
            try
            {
                // A key that is not a guid makes the constructor throw FormatException, which is
                // caught so the key is shown as it is.
                ProjectDataOptions data = Options.Instance.Project.GetProjectData(new Guid(project));
                if (data != null)
                    return data.Name;
            }
            catch (FormatException)
            {
            }
            return project;
        }

        private List<SynonymDetails> SelectedDetails()
        {
            List<SynonymDetails> selected = new List<SynonymDetails>();
            foreach (ListViewItem item in lvSynonyms.SelectedItems)
                selected.Add((SynonymDetails)item.Tag);
            return selected;
        }

        private void UpdateButtons()
        {
            bool any = lvSynonyms.SelectedItems.Count > 0;
            btnRemove.Enabled = any;
            btnFavourite.Enabled = any;
            btnHate.Enabled = any;
        }

        private void lvSynonyms_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string word = tbWord.Text.Trim();
            string synonym = tbSynonym.Text.Trim();
            // If either box is blank after trimming, nothing is added.
            if (word.Length == 0 || synonym.Length == 0)
                return;
            SCThesaurus.AddLocalSynonym(word, synonym);
            // Only the synonym box is cleared, so several synonyms of one word can be entered in a
            // row.
            tbSynonym.Text = "";
            RefreshList();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            foreach (SynonymDetails details in SelectedDetails())
                SCThesaurus.RemoveLocalSynonym(details.Word, details.Synonym, details.Project);
            RefreshList();
        }

        private void btnFavourite_Click(object sender, EventArgs e)
        {
            foreach (SynonymDetails details in SelectedDetails())
                SCThesaurus.ToggleFav(details.Word, details.Synonym, details.Project);
            RefreshList();
        }

        /// <summary>
        /// Hates the selected synonyms; one already hated is un-hated.
        /// </summary>
        private void btnHate_Click(object sender, EventArgs e)
        {
            foreach (SynonymDetails details in SelectedDetails())
                SCThesaurus.MarkHated(details.Word, details.Synonym, details.Project, (details.QR & QualityRating.Hated) == 0);
            RefreshList();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (frmSynImport import = new frmSynImport(_caller))
            {
                import.ShowDialog(this);
            }
            // The list is rebuilt after the import dialog closes, whatever its result.
            RefreshList();
        }
    }
}
