/*
 * Shows the projects from Options.Instance.Project in a grid whose hidden first column keeps each
 * project's Guid as text, and lets the user rename, describe, add and delete rows. Two built-in
 * names, compared against localized strings, are locked against editing and deletion. Any cell
 * change or row removal enables Apply and OK. ApplyChanges then rebuilds the project list from the
 * grid, falls back to the all-projects Guid when the active project is gone, and drops option
 * entries and thesaurus projects tied to Guids no longer present. Closing while Apply is still
 * enabled can ask for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TalvoDex;
using TalvoDex.Support;
using TalvoDex.Thesaurus;

#pragma warning disable 1591

namespace TalvoDex
{
    /// <summary>
    /// Edits the project list of the options. Nothing is stored until Apply or OK runs
    /// ApplyChanges.
    /// </summary>
    public sealed class frmProjectManage : DevComponents.DotNetBar.Office2007Form
    {
        private System.ComponentModel.IContainer components;

        private DevComponents.DotNetBar.Controls.DataGridViewX dataGridView;
        private DevComponents.DotNetBar.ButtonX buttonOk;
        private DevComponents.DotNetBar.ButtonX buttonApply;
        private DevComponents.DotNetBar.ButtonX buttonClose;
        private DataGridViewTextBoxColumn columnGuid;
        private DataGridViewTextBoxColumn columnName;
        private DataGridViewTextBoxColumn columnDescription;
        private DataGridViewTextBoxColumn columnKeywords;

        public frmProjectManage()
        {
            InitializeComponent();
            // Each project becomes one row with values in column order: Guid string, name,
            // description, keywords.
            foreach (ProjectDataOptions project in Options.Instance.Project.Projects)
            {
                int index = this.dataGridView.Rows.Add(project.ProjectGuid.ToString(), project.Name, project.Description, project.Keywords);
                // Rows carrying either built-in name are made read-only and greyed, even when
                // selected; UserDeletingRow blocks their removal as well.
                if (project.Name == ResourceStrings.GetLocalizedString(1263) || project.Name == ResourceStrings.GetLocalizedString(1274))
                {
                    this.dataGridView.Rows[index].ReadOnly = true;
                    this.dataGridView.Rows[index].DefaultCellStyle.ForeColor = SystemColors.GrayText;
                    this.dataGridView.Rows[index].DefaultCellStyle.SelectionForeColor = SystemColors.GrayText;
                }
            }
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.columnGuid = new DataGridViewTextBoxColumn();
            this.columnName = new DataGridViewTextBoxColumn();
            this.columnDescription = new DataGridViewTextBoxColumn();
            this.columnKeywords = new DataGridViewTextBoxColumn();
            this.buttonOk = new DevComponents.DotNetBar.ButtonX();
            this.buttonApply = new DevComponents.DotNetBar.ButtonX();
            this.buttonClose = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            this.dataGridView.AllowUserToOrderColumns = true;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView.BackgroundColor = SystemColors.Window;
            this.dataGridView.BorderStyle = BorderStyle.None;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] { this.columnGuid, this.columnName, this.columnDescription, this.columnKeywords });
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = SystemColors.Window;
            dataGridViewCellStyle.Font = new System.Drawing.Font(ResourceStrings.GetLocalizedString(1), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle;
            this.dataGridView.GridColor = System.Drawing.Color.FromArgb(170, 170, 170);
            this.dataGridView.HighlightSelectedColumnHeaders = false;
            this.dataGridView.Location = new System.Drawing.Point(12, 12);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = ResourceStrings.GetLocalizedString(895);
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(394, 203);
            this.dataGridView.TabIndex = 0;
            this.dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(dataGridView_UserDeletingRow);
            this.dataGridView.UserAddedRow += new DataGridViewRowEventHandler(dataGridView_UserAddedRow);
            this.dataGridView.CellValueChanged += new DataGridViewCellEventHandler(dataGridView_CellValueChanged);
            this.dataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(dataGridView_RowsRemoved);
            this.columnGuid.HeaderText = ResourceStrings.GetLocalizedString(920);
            this.columnGuid.Name = ResourceStrings.GetLocalizedString(929);
            this.columnGuid.Visible = false;
            this.columnName.HeaderText = ResourceStrings.GetLocalizedString(952);
            this.columnName.Name = ResourceStrings.GetLocalizedString(977);
            this.columnDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.columnDescription.HeaderText = ResourceStrings.GetLocalizedString(1000);
            this.columnDescription.Name = ResourceStrings.GetLocalizedString(1023);
            this.columnDescription.Resizable = DataGridViewTriState.True;
            this.columnKeywords.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.columnKeywords.FillWeight = 70f;
            this.columnKeywords.HeaderText = ResourceStrings.GetLocalizedString(1046);
            this.columnKeywords.Name = ResourceStrings.GetLocalizedString(1063);
            this.buttonOk.AccessibleRole = AccessibleRole.PushButton;
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonOk.Enabled = false;
            this.buttonOk.Location = new System.Drawing.Point(337, 221);
            this.buttonOk.Name = ResourceStrings.GetLocalizedString(1094);
            this.buttonOk.Size = new System.Drawing.Size(69, 20);
            this.buttonOk.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonOk.TabIndex = 25;
            this.buttonOk.Text = ResourceStrings.GetLocalizedString(1111);
            this.buttonOk.Click += new EventHandler(buttonOk_Click);
            this.buttonApply.AccessibleRole = AccessibleRole.PushButton;
            this.buttonApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonApply.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonApply.Enabled = false;
            this.buttonApply.Location = new System.Drawing.Point(262, 221);
            this.buttonApply.Name = ResourceStrings.GetLocalizedString(1118);
            this.buttonApply.Size = new System.Drawing.Size(69, 20);
            this.buttonApply.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonApply.TabIndex = 23;
            this.buttonApply.Text = ResourceStrings.GetLocalizedString(1141);
            this.buttonApply.Click += new EventHandler(buttonApply_Click);
            this.buttonClose.AccessibleRole = AccessibleRole.PushButton;
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(12, 221);
            this.buttonClose.Name = ResourceStrings.GetLocalizedString(1154);
            this.buttonClose.Size = new System.Drawing.Size(69, 20);
            this.buttonClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonClose.TabIndex = 24;
            this.buttonClose.Text = ResourceStrings.GetLocalizedString(1179);
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(418, 253);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.dataGridView);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(240, 200);
            this.Name = ResourceStrings.GetLocalizedString(1194);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceStrings.GetLocalizedString(1227);
            this.FormClosing += new FormClosingEventHandler(frmProjectManage_FormClosing);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits to the name column with a non-null value are checked for duplicates;
            // every change still enables the buttons below.
            if (e.ColumnIndex == this.dataGridView.Columns[ResourceStrings.GetLocalizedString(977)].Index
                && this.dataGridView[e.ColumnIndex, e.RowIndex].Value != null)
            {
                int counter = 1;
                bool duplicate;
                string name = this.dataGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
                string original = name;
                // Each pass compares the candidate name with every other row's name after FormC
                // normalization, so composed and decomposed forms of the same text count as equal.
                // On a match the candidate becomes original + string 1258 + counter + string 892
                // and the scan restarts. For example, with "Blog" already present, the first
                // candidate uses counter 1; if that also exists, the next uses 2.
                do
                {
                    duplicate = false;
                    foreach (DataGridViewRow row in this.dataGridView.Rows)
                    {
                        if (row.Index == e.RowIndex)
                            continue;
                        object value = row.Cells[ResourceStrings.GetLocalizedString(977)].Value;
                        if (value == null)
                            continue;
                        if (value.ToString().Normalize(NormalizationForm.FormC) == name.Normalize(NormalizationForm.FormC))
                        {
                            duplicate = true;
                            name = string.Concat(new object[]
                            {
                                original,
                                ResourceStrings.GetLocalizedString(1258),
                                counter,
                                ResourceStrings.GetLocalizedString(892)
                            });
                            counter++;
                            break;
                        }
                    }
                }
                while (duplicate);

                // Writing the new name raises CellValueChanged again; that nested run finds no
                // duplicate, leaves the name as it is and stops.
                if (name != original)
                    this.dataGridView[e.ColumnIndex, e.RowIndex].Value = name;
            }
            this.buttonApply.Enabled = true;
            this.buttonOk.Enabled = true;
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            this.buttonApply.Enabled = true;
            this.buttonOk.Enabled = true;
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            this.ApplyChanges();
        }

        /// <summary>
        /// ApplyChanges disables Apply, so the unsaved-changes check in FormClosing does not fire
        /// on this Close.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.ApplyChanges();
            this.Close();
        }

        private void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Rows with no name yet can always be deleted.
            if (e.Row.Cells[ResourceStrings.GetLocalizedString(977)].Value == null)
                return;
            string name = e.Row.Cells[ResourceStrings.GetLocalizedString(977)].Value.ToString();
            e.Cancel = name == ResourceStrings.GetLocalizedString(1263) || name == ResourceStrings.GetLocalizedString(1274);
        }

        private void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // In UserAddedRow the event row is the fresh placeholder row, so the row the user just
            // started is one index above it. It gets a new Guid string here, which ApplyChanges
            // later parses.
            this.dataGridView.Rows[e.Row.Index - 1].Cells[ResourceStrings.GetLocalizedString(929)].Value = Guid.NewGuid().ToString();
        }

        private void ApplyChanges()
        {
            // Tracks whether the active project survived the edit; it becomes false only when some
            // kept row's Guid equals the active project.
            Guid guid = new Guid();
            bool resetActiveProject = true;
            List<ProjectDataOptions> projects = new List<ProjectDataOptions>();

            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                // The placeholder row and rows whose name is null or empty are left out, so
                // clearing a name removes that project on apply.
                if (row.IsNewRow)
                    continue;
                if (row.Cells[ResourceStrings.GetLocalizedString(977)].Value == null)
                    continue;
                if (!(row.Cells[ResourceStrings.GetLocalizedString(977)].Value.ToString() != ""))
                    continue;

                // The hidden column holds the string written at load or by UserAddedRow, and new
                // Guid parses it back into the project's identity.
                guid = new Guid(row.Cells[ResourceStrings.GetLocalizedString(929)].Value.ToString());
                string name = row.Cells[ResourceStrings.GetLocalizedString(977)].Value.ToString();
                // An empty description or keywords cell is passed on as null rather than as an
                // empty string.
                string description = row.Cells[ResourceStrings.GetLocalizedString(1023)].Value == null
                    ? null
                    : row.Cells[ResourceStrings.GetLocalizedString(1023)].Value.ToString();
                string keywords = row.Cells[ResourceStrings.GetLocalizedString(1063)].Value == null
                    ? null
                    : row.Cells[ResourceStrings.GetLocalizedString(1063)].Value.ToString();
                projects.Add(new ProjectDataOptions(guid, name, description, keywords));

                if (Options.Instance.Project.ActiveProject == guid)
                    resetActiveProject = false;
            }

            // When the active project was deleted or unnamed, the selection falls back to the
            // all-projects Guid.
            if (resetActiveProject)
                Options.Instance.Project.ActiveProject = Options.Instance.Project.AllProjectGuid;

            // The new list must be stored before the cleanup loops below, because GetProjectData
            // decides what to drop by looking up each Guid in the current list.
            Options.Instance.Project.Projects = projects;

            // After RemoveAt the next item shifts into this index. The index-- makes the loop
            // recheck that slot instead of skipping it. The loops below follow the same
            // pattern.
            for (int index = 0; index < Options.Instance.Export.Tags.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Export.Tags[index].ProjectGuid) == null)
                {
                    Options.Instance.Export.Tags.RemoveAt(index);
                    index--;
                }
            }

            for (int index = 0; index < Options.Instance.Miscellaneous.ProtectedWords.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Miscellaneous.ProtectedWords[index].ProjectGuid) == null)
                {
                    Options.Instance.Miscellaneous.ProtectedWords.RemoveAt(index);
                    index--;
                }
            }

            for (int index = 0; index < Options.Instance.Export.Signatures.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Export.Signatures[index].ProjectGuid) == null)
                {
                    Options.Instance.Export.Signatures.RemoveAt(index);
                    index--;
                }
            }

            for (int index = 0; index < Options.Instance.Export.WordpressSites.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Export.WordpressSites[index].ProjectGuid) == null)
                {
                    Options.Instance.Export.WordpressSites.RemoveAt(index);
                    index--;
                }
            }

            for (int index = 0; index < Options.Instance.Export.WordpressCategories.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Export.WordpressCategories[index].ProjectGuid) == null)
                {
                    Options.Instance.Export.WordpressCategories.RemoveAt(index);
                    index--;
                }
            }

            for (int index = 0; index < Options.Instance.Export.WordpressKeywords.Count; index++)
            {
                if (Options.Instance.Project.GetProjectData(Options.Instance.Export.WordpressKeywords[index].ProjectGuid) == null)
                {
                    Options.Instance.Export.WordpressKeywords.RemoveAt(index);
                    index--;
                }
            }

            // The profiles themselves are kept; only their per-project copies whose project no
            // longer exists are removed.
            foreach (ExportProfileOptions profile in Options.Instance.Export.Profiles)
            {
                for (int index = 0; index < profile.ProjectCopies.Count; index++)
                {
                    if (Options.Instance.Project.GetProjectData(profile.ProjectCopies[index].ProjectGuid) == null)
                    {
                        profile.ProjectCopies.RemoveAt(index);
                        index--;
                    }
                }
            }

            // The loop runs over a copy, so DeleteProject calls cannot change the collection being
            // enumerated. Each thesaurus project whose Guid string has no match in the new list is
            // deleted.
            List<string> savedProjects = new List<string>(SCThesaurus.Projects);
            foreach (string projectGuid in savedProjects)
            {
                if (Options.Instance.Project.GetProjectData(new Guid(projectGuid)) == null)
                    SCThesaurus.DeleteProject(projectGuid);
            }

            // Apply doubles as the unsaved-changes flag read by FormClosing; OK stays enabled.
            this.buttonApply.Enabled = false;
        }

        private void frmProjectManage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs for OK, Close and the window's own close button alike. With unapplied edits and
            // warnings enabled, any warning result other than OK keeps the form open.
            if (this.buttonApply.Enabled && Options.Instance.Miscellaneous.ShowWarnings)
            {
                using (frmWarning warning = new frmWarning())
                {
                    warning.ShowDialog();
                    if (warning.DialogResult != DialogResult.OK)
                        e.Cancel = true;
                }
            }
        }
    }
}
