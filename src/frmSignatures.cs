/*
 * Loads every signature whose project still exists into a grid that has hidden guid columns. It
 * then hides rows of other projects and greys out and locks rows that do not belong to the active
 * project. A cell edit or a removed row enables Apply and OK, and an enabled Apply doubles as the
 * unsaved-changes flag. SaveSignatures rebuilds the whole signature list from the grid and
 * replaces the options list with it. Closing with that flag set can raise a warning that keeps the
 * form open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// The signature texts export appends. Those of the active project (and of "(all)") are
    /// shown; only the active project's can be edited, and new rows belong to it.
    /// </summary>
    public sealed class frmSignatures : Office2007Form
    {
        private DevComponents.DotNetBar.Controls.DataGridViewX grd;
        private DataGridViewTextBoxColumn colSignatureGuid;
        private DataGridViewTextBoxColumn colProjectGuid;
        private DataGridViewTextBoxColumn colProjectName;
        private DataGridViewTextBoxColumn colSignature;
        private Button btnOK;
        private Button btnApply;
        private Button btnCancel;

        public frmSignatures()
        {
            InitializeComponent();

            ProjectOptions projects = Options.Instance.Project;
            foreach (SignatureOptions signature in Options.Instance.Export.Signatures)
            {
                // A signature whose project no longer resolves gets no row, so it is dropped from
                // the options at the next save.
                ProjectDataOptions project = projects.GetProjectData(signature.ProjectGuid);
                if (project == null)
                {
                    continue;
                }

                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(grd, signature.SignatureGuid.ToString(), signature.ProjectGuid.ToString(), project.Name, signature.Signature);
                // With project A active, A's rows and "(all)"'s rows show. When "(all)" itself is
                // active, every row shows.
                row.Visible = signature.ProjectGuid == projects.ActiveProject ||
                    signature.ProjectGuid == projects.AllProjectGuid ||
                    projects.ActiveProject == projects.AllProjectGuid;
                // Rows of "(all)" stay read-only unless "(all)" is the active project.
                if (signature.ProjectGuid != projects.ActiveProject)
                {
                    row.ReadOnly = true;
                    row.DefaultCellStyle.ForeColor = SystemColors.GrayText;
                    row.DefaultCellStyle.SelectionForeColor = SystemColors.GrayText;
                }
                grd.Rows.Add(row);
            }

            colProjectName.Visible = Options.Instance.Miscellaneous.ShowProjectOnForms;
        }

        private void InitializeComponent()
        {
            this.grd = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colSignatureGuid = new DataGridViewTextBoxColumn();
            this.colProjectGuid = new DataGridViewTextBoxColumn();
            this.colProjectName = new DataGridViewTextBoxColumn();
            this.colSignature = new DataGridViewTextBoxColumn();
            this.btnOK = new Button();
            this.btnApply = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.grd)).BeginInit();
            this.SuspendLayout();
            this.grd.AllowUserToResizeRows = false;
            this.grd.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grd.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grd.BackgroundColor = SystemColors.Window;
            this.grd.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grd.Columns.AddRange(new DataGridViewColumn[] { this.colSignatureGuid, this.colProjectGuid, this.colProjectName, this.colSignature });
            this.grd.Location = new Point(12, 12);
            this.grd.MultiSelect = false;
            this.grd.Name = "grd";
            this.grd.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grd.Size = new Size(434, 240);
            this.grd.TabIndex = 0;
            this.grd.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.grd_UserDeletingRow);
            this.grd.UserAddedRow += new DataGridViewRowEventHandler(this.grd_UserAddedRow);
            this.grd.CellValueChanged += new DataGridViewCellEventHandler(this.grd_CellValueChanged);
            this.grd.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.grd_RowsRemoved);
            this.colSignatureGuid.HeaderText = "SignatureGuid";
            this.colSignatureGuid.Name = "colSignatureGuid";
            this.colSignatureGuid.Visible = false;
            this.colProjectGuid.HeaderText = "ProjectGuid";
            this.colProjectGuid.Name = "colProjectGuid";
            this.colProjectGuid.Visible = false;
            this.colProjectName.HeaderText = "Project";
            this.colProjectName.Name = "colProjectName";
            this.colProjectName.ReadOnly = true;
            this.colSignature.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colSignature.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.colSignature.HeaderText = "Signature";
            this.colSignature.Name = "colSignature";
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(371, 258);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.Enabled = false;
            this.btnApply.Location = new Point(290, 258);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 258);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(458, 293);
            this.Controls.Add(this.grd);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(240, 200);
            this.Name = "frmSignatures";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Signatures";
            this.FormClosing += new FormClosingEventHandler(this.frmSignatures_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grd)).EndInit();
            this.ResumeLayout(false);
        }

        private void SaveSignatures()
        {
            // Commits the cell being edited so that its text is included.
            grd.EndEdit();
            System.Collections.Generic.List<SignatureOptions> signatures = new System.Collections.Generic.List<SignatureOptions>();
            foreach (DataGridViewRow row in grd.Rows)
            {
                // The grid's empty placeholder row for new entries is skipped.
                if (row.IsNewRow) { continue; }

                object projectGuid = row.Cells["colProjectGuid"].Value;
                object text = row.Cells["colSignature"].Value;
                // Rows with no project guid or no text are left out, so clearing a signature's
                // text deletes it on save.
                if (projectGuid == null || projectGuid.ToString() == "" || text == null || text.ToString() == "") { continue; }

                object signatureGuid = row.Cells["colSignatureGuid"].Value;
                // A row with no signature guid gets a fresh one. Rows added through
                // grd_UserAddedRow already carry one.
                signatures.Add(new SignatureOptions(signatureGuid == null || signatureGuid.ToString() == "" ? Guid.NewGuid() : new Guid(signatureGuid.ToString()),
                    new Guid(projectGuid.ToString()), text.ToString()));
            }

            // Hidden and read-only rows are still in the grid, so other projects' signatures
            // survive the save.
            Options.Instance.Export.Signatures = signatures;
            // OK stays enabled, but with Apply off the closing handler no longer warns.
            btnApply.Enabled = false;
        }

        private void grd_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // This also fires for the values grd_UserAddedRow writes into a new row.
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
            SaveSignatures();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveSignatures();
            Close();
        }

        private void grd_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            ProjectOptions projects = Options.Instance.Project;
            ProjectDataOptions project = projects.GetProjectData(projects.ActiveProject);
            // With no project for the active guid, the new row gets no guids and is dropped at
            // save.
            if (project == null) { return; }

            // The row being typed in sits just above the fresh placeholder row.
            DataGridViewRow addedRow = grd.Rows[e.Row.Index - 1];
            addedRow.Cells["colSignatureGuid"].Value = Guid.NewGuid().ToString();
            addedRow.Cells["colProjectGuid"].Value = project.ProjectGuid.ToString();
            addedRow.Cells["colProjectName"].Value = project.Name;
        }

        private void grd_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Read-only rows belong to other projects and cannot be deleted here.
            if (e.Row.ReadOnly) { e.Cancel = true; }
        }

        private void frmSignatures_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After OK, SaveSignatures has turned Apply off, so no warning appears. Cancel with
            // unsaved edits does prompt.
            if (!btnApply.Enabled || !Options.Instance.Miscellaneous.ShowWarnings) { return; }

            using (frmWarning warning = new frmWarning())
            {
                warning.ShowDialog();
                // Any answer other than OK keeps the form open.
                if (warning.DialogResult != DialogResult.OK) { e.Cancel = true; }
            }
        }
    }
}
