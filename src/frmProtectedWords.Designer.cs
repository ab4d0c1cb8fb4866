#nullable disable

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace TalvoDex
{
    public sealed class frmProtectedWords : DevComponents.DotNetBar.Office2007Form
    {
        #region Constructors

        public frmProtectedWords()
        {
            InitializeComponent();

            var options = Options.Instance;
            ProtectedWordList protectedWords = options.Miscellaneous.ProtectedWords;

            if (protectedWords != null)
            {
                foreach (ProtectedWordDataOptions word in protectedWords)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    ProjectDataOptions project = options.Project.GetProjectData(word.ProjectGuid);

                    if (project == null) {continue;}

                    row.CreateCells(grd, word.ProjectGuid.ToString(), project.Name, word.Word);
                    row.Visible = word.ProjectGuid == options.Project.ActiveProject ||
                        word.ProjectGuid == options.Project.AllProjectGuid ||
                        options.Project.ActiveProject == options.Project.AllProjectGuid;

                    if (project.ProjectGuid != options.Project.ActiveProject)
                    {
                        row.ReadOnly = true;
                        row.DefaultCellStyle.ForeColor = SystemColors.GrayText;
                        row.DefaultCellStyle.SelectionForeColor = SystemColors.GrayText;
                    }

                    grd.Rows.Add(row);
                }

                grd.Sort(colWord, ListSortDirection.Ascending);
            }

            colProjectName.Visible = options.Miscellaneous.ShowProjectOnForms;
        }

        #endregion

        private void InitializeComponent()
        {
            DataGridViewCellStyle cellStyle = new();
            DataGridViewCellStyle projectNameCellStyle = new();
            this.grd = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colProjectGuid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProjectName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWord = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.btnApply = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.grd)).BeginInit();
            this.SuspendLayout();
            // grd
            this.grd.AllowUserToOrderColumns = true;
            this.grd.AllowUserToResizeRows = false;
            this.grd.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grd.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grd.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grd.BorderStyle = BorderStyle.None;
            this.grd.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colProjectGuid,
            this.colProjectName,
            this.colWord});
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = System.Drawing.SystemColors.Window;
            cellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            cellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.grd.DefaultCellStyle = cellStyle;
            this.grd.GridColor = System.Drawing.Color.FromArgb(170, 170, 170);
            this.grd.HighlightSelectedColumnHeaders = false;
            this.grd.Location = new System.Drawing.Point(12, 12);
            this.grd.MultiSelect = false;
            this.grd.Name = "grd";
            this.grd.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grd.Size = new System.Drawing.Size(334, 240);
            this.grd.TabIndex = 0;
            this.grd.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.grd_UserDeletingRow);
            this.grd.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.grd_UserAddedRow);
            this.grd.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grd_CellClick);
            this.grd.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grd_CellValueChanged);
            this.grd.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.grd_RowsRemoved);
            // colProjectGuid
            this.colProjectGuid.HeaderText = "ProjectGuid";
            this.colProjectGuid.Name = "colProjectGuid";
            this.colProjectGuid.Visible = false;
            // colProjectName
            projectNameCellStyle.BackColor = System.Drawing.SystemColors.Control;
            projectNameCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
            projectNameCellStyle.SelectionForeColor = System.Drawing.SystemColors.GrayText;
            this.colProjectName.DefaultCellStyle = projectNameCellStyle;
            this.colProjectName.HeaderText = "Project";
            this.colProjectName.Name = "colProjectName";
            this.colProjectName.ReadOnly = true;
            // colWord
            this.colWord.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colWord.DataPropertyName = "Word";
            this.colWord.FillWeight = 120F;
            this.colWord.HeaderText = "Word";
            this.colWord.MinimumWidth = 75;
            this.colWord.Name = "colWord";
            // btnOK
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(277, 258);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 20);
            this.btnOK.Style = eDotNetBarStyle.Office2010;
            this.btnOK.TabIndex = 25;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnApply
            this.btnApply.AccessibleRole = AccessibleRole.PushButton;
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(202, 258);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(69, 20);
            this.btnApply.Style = eDotNetBarStyle.Office2010;
            this.btnApply.TabIndex = 23;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // btnCancel
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 258);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 20);
            this.btnCancel.Style = eDotNetBarStyle.Office2010;
            this.btnCancel.TabIndex = 24;
            this.btnCancel.Text = "Cancel";
            // frmProtectedWords
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(358, 290);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grd);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(240, 200);
            this.Name = "frmProtectedWords";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Protected Words";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProtectedWords_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grd)).EndInit();
            this.ResumeLayout(false);
        }

        #region Variables

        private System.ComponentModel.IContainer components;
        private DataGridViewX grd;
        private ButtonX btnOK;
        private ButtonX btnApply;
        private ButtonX btnCancel;
        private DataGridViewTextBoxColumn colProjectGuid;
        private DataGridViewTextBoxColumn colProjectName;
        private DataGridViewTextBoxColumn colWord;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void SaveProtectedWords()
        {
            ProtectedWordList protectedWords = new ProtectedWordList();

            foreach (DataGridViewRow row in grd.Rows)
            {
                if (row.IsNewRow) {continue;}

                object projectGuid = row.Cells["colProjectGuid"].Value;
                if (projectGuid == null || projectGuid.ToString() == "") {continue;}

                object word = row.Cells["colWord"].Value;
                if (word == null) {continue;}

                protectedWords.Add(new ProtectedWordDataOptions(new Guid(projectGuid.ToString()), word.ToString()));
            }

            Options.Instance.Miscellaneous.ProtectedWords = protectedWords;
            btnApply.Enabled = false;
        }

        #endregion

        #region Event handlers

        private void grd_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void grd_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void grd_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            SaveProtectedWords();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveProtectedWords();
            Close();
        }

        private void grd_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            var projects = Options.Instance.Project;
            ProjectDataOptions project = projects.GetProjectData(projects.ActiveProject);

            if (project == null) {return;}

            DataGridViewRow addedRow = grd.Rows[e.Row.Index - 1];
            addedRow.Cells["colProjectGuid"].Value = project.ProjectGuid;
            addedRow.Cells["colProjectName"].Value = project.Name;
        }

        private void grd_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row.ReadOnly) {e.Cancel = true;}
        }

        private void frmProtectedWords_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!btnApply.Enabled || !Options.Instance.Miscellaneous.ShowWarnings) {return;}

            using (frmWarning warning = new frmWarning())
            {
                warning.ShowDialog();
                if (warning.DialogResult != DialogResult.OK) {e.Cancel = true;}
            }
        }

        #endregion
    }
}
