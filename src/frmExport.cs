/*
 * Shows an export dialog that lists every export profile in Options.Instance.Export.Profiles as a
 * grid row. Each row shows the profile's default enabled state, copy type and copy count, and the
 * profile's entry for the active project replaces these when one exists. SaveSettings writes the
 * grid, the zip flag and the path back into Options, updating the active project's entry or adding
 * one. Preview saves the settings first and then runs ExportPreview.ShowCopies on a
 * BackgroundWorker. Export saves and closes the dialog with DialogResult OK. UpdateButtons enables
 * Preview only while at least one row is checked.
 */
using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalvoDex
{
    public sealed class frmExport : Office2007Form
    {
        /// <summary>
        /// These three strings are both the combo box items and the keys that the constructor,
        /// SaveSettings and profilesGrid_CellValueChanged compare against, so cell text is mapped
        /// back to CopyTypes only by exact match; any other text is treated as NumberOfCopies.
        /// </summary>
        private const string CopyTypeNumberText = "Number of copies";
        private const string CopyTypeSignatureText = "One copy per signature";
        private const string CopyTypeTagText = "One copy per tag";
        private const string ProfileNameText = "Profile name";
        private const string ExportTitleText = "Export";
        /// <summary>
        /// The caller is used for its ActiveMdiChild when previewing, is passed to
        /// Utilities.UpdateExportCommands and ExportPreview.ShowCopies, and random is handed on
        /// unchanged to ShowCopies.
        /// </summary>
        private frmMain mainForm;
        private Random random;
        private IContainer components;
        private DataGridViewTextBoxColumn profileNameColumn;
        private DevComponents.DotNetBar.Controls.GroupPanel profilesPanel;
        private DevComponents.DotNetBar.Controls.DataGridViewX profilesGrid;
        private DevComponents.DotNetBar.Controls.CheckBoxX zipCheckBox;
        private ButtonX browseButton;
        private LabelX exportPathLabel;
        private ButtonX cancelButton;
        private ButtonX exportButton;
        private ButtonX previewButton;
        private DevComponents.DotNetBar.Controls.TextBoxX exportPathTextBox;
        private DataGridViewCheckBoxColumn enabledColumn;
        private DataGridViewTextBoxColumn profileGuidColumn;
        private DataGridViewTextBoxColumn profileTypeColumn;
        private DataGridViewComboBoxColumn copyTypeColumn;
        private DevComponents.DotNetBar.Controls.DataGridViewIntegerInputColumn copiesColumn;

        public frmExport(frmMain caller, Random rand)
        {
            this.InitializeComponent();
            this.mainForm = caller;
            this.random = rand;

            // The items are filled before any row is created, so every copy-type text placed in a
            // row below is one of the combo box's items.
            copyTypeColumn.Items.Clear();
            copyTypeColumn.Items.Add(CopyTypeNumberText);
            copyTypeColumn.Items.Add(CopyTypeSignatureText);
            copyTypeColumn.Items.Add(CopyTypeTagText);
            foreach (ExportProfileOptions profile in Options.Instance.Export.Profiles)
            {
                // Starts at "Number of copies", so a DefaultCopyType that matches none of the
                // three cases still yields a valid item.
                string copyTypeText = CopyTypeNumberText;
                switch (profile.DefaultCopyType)
                {
                    case CopyTypes.NumberOfCopies:
                        copyTypeText = CopyTypeNumberText;
                        break;

                    case CopyTypes.OneCopyPerSignature:
                        copyTypeText = CopyTypeSignatureText;
                        break;

                    case CopyTypes.OneCopyPerTag:
                        copyTypeText = CopyTypeTagText;
                        break;
                }
                int defaultCopies = profile.DefaultCopies;
                bool defaultEnable = profile.DefaultEnable;
                // An entry for the active project replaces all three defaults; if several entries
                // match, the last one in the list wins, and a CopyType other than signature or tag
                // maps to "Number of copies".
                foreach (ExportProfileProjectOptions projectCopies in profile.ProjectCopies)
                {
                    if (projectCopies.ProjectGuid == Options.Instance.Project.ActiveProject)
                    {
                        copyTypeText = CopyTypeNumberText;
                        if (projectCopies.CopyType == CopyTypes.OneCopyPerSignature)
                        {
                            copyTypeText = CopyTypeSignatureText;
                        }
                        else if (projectCopies.CopyType == CopyTypes.OneCopyPerTag)
                        {
                            copyTypeText = CopyTypeTagText;
                        }
                        defaultCopies = projectCopies.Copies;
                        defaultEnable = projectCopies.Enabled;
                    }
                }

                // Example: a profile with default NumberOfCopies, 2 copies, enabled, whose
                // active-project entry says OneCopyPerTag, 5 copies, disabled, gives the row
                // false, guid, name, file type, "One copy per tag", 5, with the copies cell
                // greyed.
                DataGridViewRow row = new DataGridViewRow();
                // Cell values follow the column order Enabled, Profileguid, Name, Profile type,
                // split rule, Copies.
                row.CreateCells(this.profilesGrid, new object[] { defaultEnable, profile.ProfileGuid.ToString(), profile.Name, profile.FileType, copyTypeText, defaultCopies });
                // The copies cell is editable only when the split rule is a plain number of
                // copies, the same rule that profilesGrid_CellValueChanged applies after edits.
                if (copyTypeText != CopyTypeNumberText)
                {
                    row.Cells[5].Style.ForeColor = SystemColors.GrayText;
                    row.Cells[5].ReadOnly = true;
                }
                this.profilesGrid.Rows.Add(row);
            }
            this.zipCheckBox.Checked = Options.Instance.Export.Zip;
            this.exportPathTextBox.Text = Options.Instance.Export.ExportPath;
            this.UpdateButtons();
        }

        private void zipCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // An exception from setting SelectedPath is ignored, and the dialog then opens at its
            // default folder.
            try
            {
                if (!string.IsNullOrEmpty(this.exportPathTextBox.Text))
                {
                    folderBrowserDialog.SelectedPath = this.exportPathTextBox.Text;
                }
            }
            catch
            {
            }
            // Cancelling the dialog leaves the path text as it was; a new path raises TextChanged
            // and so UpdateButtons.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                this.exportPathTextBox.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void profilesGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DevComponents.DotNetBar.Controls.DataGridViewX grid = sender as DevComponents.DotNetBar.Controls.DataGridViewX;
            // Only a left click on the header of column 0 (RowIndex below zero), which
            // InitializeComponent fills with the fnyfof checkbox column, toggles every row; rows
            // whose fnyfof value is null are left alone.
            if (grid != null && e.Button == MouseButtons.Left && e.ColumnIndex == 0 && e.RowIndex < 0 && grid.Rows.Count > 0 && grid.Rows[0].Cells["fnyfof"].Value != null)
            {
                // The new value is the inverse of the first row's, so a mixed grid becomes
                // uniform: true, false, true becomes all false.
                bool toggleValue = !(bool)grid.Rows[0].Cells["fnyfof"].Value;
                foreach (DataGridViewRow oneRow in grid.Rows)
                {
                    if (oneRow.Cells["fnyfof"].Value != null)
                    {
                        oneRow.Cells["fnyfof"].Value = toggleValue;
                    }
                }
                // EndEdit commits the current edit so the grid's values match what UpdateButtons
                // reads next.
                grid.EndEdit();
            }
            this.UpdateButtons();
        }

        private void previewButton_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled until previewWorker_RunWorkerCompleted calls
            // UpdateButtons; saving first puts the grid's current values into Options before the
            // preview starts.
            this.exportButton.Enabled = false;
            this.previewButton.Enabled = false;
            this.SaveSettings();
            Utilities.UpdateExportCommands(this.mainForm);
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.DoWork += this.previewWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += this.previewWorker_RunWorkerCompleted;
            // The active document window is read here, on the main window's thread.
            backgroundWorker.RunWorkerAsync(this.mainForm.ActiveMdiChild);
        }

        private void previewWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread with the document window that was active when Preview
            // was clicked. If no document window was active, nothing is previewed.
            frmDocument document = e.Argument as frmDocument;
            if (document != null)
            {
                ExportPreview.ShowCopies(this.mainForm, document, this.random);
            }
        }

        private void previewWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set when previewWorker_DoWork threw; either way UpdateButtons restores
            // the buttons.
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.UpdateButtons();
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the caller sees that the export was asked for.
            // The settings are written first. Mono closes the dialog (FormClosing) before this
            // handler runs, so the main window's commands are brought up to date here too.
            this.SaveSettings();
            Utilities.UpdateExportCommands(this.mainForm);
            this.Close();
        }

        /// <summary>
        /// Preview is enabled when at least one fnyfof cell holds true; a cell whose value is not a
        /// bool, such as null, throws on the cast and is skipped by the empty catch. Export is
        /// always re-enabled, which also undoes previewButton_Click's disabling.
        /// </summary>
        private void UpdateButtons()
        {
            bool anyEnabled = false;
            foreach (DataGridViewRow dataGridViewRow in this.profilesGrid.Rows)
            {
                try
                {
                    if ((bool)dataGridViewRow.Cells["fnyfof"].Value)
                    {
                        anyEnabled = true;
                    }
                }
                catch
                {
                }
            }
            this.previewButton.Enabled = anyEnabled;
            this.exportButton.Enabled = true;
        }

        private void exportPathTextBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        /// <summary>
        /// For each row the profile with the same GUID text is found, so the row order and the
        /// profile order need not match.
        /// </summary>
        private void SaveSettings()
        {
            Options.Instance.Export.Zip = this.zipCheckBox.Checked;
            Options.Instance.Export.ExportPath = this.exportPathTextBox.Text;
            foreach (DataGridViewRow row in this.profilesGrid.Rows)
            {
                foreach (ExportProfileOptions profile in Options.Instance.Export.Profiles)
                {
                    if (profile.ProfileGuid.ToString() == row.Cells["Profileguid"].Value.ToString())
                    {
                        // Any conversion failure in this block is swallowed, and that profile
                        // keeps whatever was already updated.
                        try
                        {
                            bool found = false;
                            // Every existing entry for the active project is overwritten with the
                            // row's copies, split rule and enabled state.
                            foreach (ExportProfileProjectOptions projectCopies in profile.ProjectCopies)
                            {
                                if (projectCopies.ProjectGuid == Options.Instance.Project.ActiveProject)
                                {
                                    projectCopies.Copies = Convert.ToInt32(row.Cells["fnyfco"].Value.ToString());
                                    if (row.Cells["fnyfct"].Value.ToString() == CopyTypeSignatureText)
                                    {
                                        projectCopies.CopyType = CopyTypes.OneCopyPerSignature;
                                    }
                                    else if (row.Cells["fnyfct"].Value.ToString() == CopyTypeTagText)
                                    {
                                        projectCopies.CopyType = CopyTypes.OneCopyPerTag;
                                    }
                                    else
                                    {
                                        projectCopies.CopyType = CopyTypes.NumberOfCopies;
                                    }
                                    projectCopies.Enabled = Convert.ToBoolean(row.Cells["fnyfof"].Value.ToString());
                                    found = true;
                                }
                            }
                            // With no entry yet, one is added for the active project with the
                            // row's enabled state, copies and split rule, so the next time the
                            // dialog opens these values replace the profile defaults. Example: a
                            // row reading true, "One copy per signature", 3 adds an entry enabled
                            // with 3 copies and OneCopyPerSignature.
                            if (!found)
                            {
                                CopyTypes copyType = CopyTypes.NumberOfCopies;
                                if (row.Cells["fnyfct"].Value.ToString() == CopyTypeSignatureText)
                                {
                                    copyType = CopyTypes.OneCopyPerSignature;
                                }
                                else if (row.Cells["fnyfct"].Value.ToString() == CopyTypeTagText)
                                {
                                    copyType = CopyTypes.OneCopyPerTag;
                                }
                                profile.ProjectCopies.Add(new ExportProfileProjectOptions(Options.Instance.Project.ActiveProject, Convert.ToBoolean(row.Cells["fnyfof"].Value.ToString()), Convert.ToInt32(row.Cells["fnyfco"].Value.ToString()), copyType));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs however the dialog closes, including Cancel and the window's close box, so the main
        /// window's export commands are refreshed each time.
        /// </summary>
        private void frmExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            Utilities.UpdateExportCommands(this.mainForm);
        }

        private void profilesGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // After any change in a row, the copies cell is enabled for "Number of copies" and
            // greyed and read-only for the other two rules; the stored count is kept either way,
            // so choosing "One copy per tag" and back restores the same number.
            if (this.profilesGrid.Rows[e.RowIndex].Cells["fnyfct"].Value.ToString() == CopyTypeNumberText)
            {
                this.profilesGrid.Rows[e.RowIndex].Cells["fnyfco"].Style.ForeColor = SystemColors.ControlText;
                this.profilesGrid.Rows[e.RowIndex].Cells["fnyfco"].ReadOnly = false;
                return;
            }
            this.profilesGrid.Rows[e.RowIndex].Cells["fnyfco"].Style.ForeColor = SystemColors.GrayText;
            this.profilesGrid.Rows[e.RowIndex].Cells["fnyfco"].ReadOnly = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with column 0 as the fnyfof checkbox and column 5 as the fnyfco copies
        /// column, the positions the constructor and the header click rely on; the columns named
        /// Profileguid, fnyfct, fnyfco and fnyfof are the keys SaveSettings reads. Copies are
        /// limited to 1 through 99999, Export is the accept button with DialogResult OK, and Cancel
        /// returns DialogResult Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            this.profileNameColumn = new DataGridViewTextBoxColumn();
            this.profilesPanel = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.profilesGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.zipCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.browseButton = new ButtonX();
            this.exportPathLabel = new LabelX();
            this.cancelButton = new ButtonX();
            this.exportButton = new ButtonX();
            this.previewButton = new ButtonX();
            this.exportPathTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.enabledColumn = new DataGridViewCheckBoxColumn();
            this.profileGuidColumn = new DataGridViewTextBoxColumn();
            this.profileTypeColumn = new DataGridViewTextBoxColumn();
            this.copyTypeColumn = new DataGridViewComboBoxColumn();
            this.copiesColumn = new DevComponents.DotNetBar.Controls.DataGridViewIntegerInputColumn();
            this.profilesPanel.SuspendLayout();
            ((ISupportInitialize)this.profilesGrid).BeginInit();
            base.SuspendLayout();

            this.profileNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.profileNameColumn.HeaderText = ProfileNameText;
            this.profileNameColumn.Name = ProfileNameText;

            this.profilesPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
            this.profilesPanel.CanvasColor = SystemColors.Control;
            this.profilesPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.profilesPanel.Controls.Add(this.profilesGrid);
            this.profilesPanel.Location = new System.Drawing.Point(8, 64);
            this.profilesPanel.Name = "fnyfnq";
            this.profilesPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.profilesPanel.Size = new System.Drawing.Size(446, 269);
            this.profilesPanel.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
            this.profilesPanel.Style.BackColorGradientAngle = 90;
            this.profilesPanel.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
            this.profilesPanel.Style.BorderBottom = eStyleBorderType.Solid;
            this.profilesPanel.Style.BorderBottomWidth = 1;
            this.profilesPanel.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            this.profilesPanel.Style.BorderLeft = eStyleBorderType.Solid;
            this.profilesPanel.Style.BorderLeftWidth = 1;
            this.profilesPanel.Style.BorderRight = eStyleBorderType.Solid;
            this.profilesPanel.Style.BorderRightWidth = 1;
            this.profilesPanel.Style.BorderTop = eStyleBorderType.Solid;
            this.profilesPanel.Style.BorderTopWidth = 1;
            this.profilesPanel.Style.Class = "";
            this.profilesPanel.Style.CornerDiameter = 4;
            this.profilesPanel.Style.CornerType = eCornerType.Rounded;
            this.profilesPanel.Style.TextAlignment = eStyleTextAlignment.Center;
            this.profilesPanel.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.profilesPanel.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.profilesPanel.StyleMouseDown.Class = "";
            this.profilesPanel.StyleMouseDown.CornerType = eCornerType.Square;
            this.profilesPanel.StyleMouseOver.Class = "";
            this.profilesPanel.StyleMouseOver.CornerType = eCornerType.Square;
            this.profilesPanel.TabIndex = 62;
            this.profilesPanel.Text = "Profiles";

            this.profilesGrid.AllowUserToAddRows = false;
            this.profilesGrid.AllowUserToDeleteRows = false;
            this.profilesGrid.AllowUserToOrderColumns = true;
            this.profilesGrid.AllowUserToResizeRows = false;
            this.profilesGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.profilesGrid.BackgroundColor = SystemColors.Window;
            this.profilesGrid.BorderStyle = BorderStyle.Fixed3D;
            this.profilesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.profilesGrid.Columns.AddRange(new DataGridViewColumn[] { this.enabledColumn, this.profileGuidColumn, this.profileNameColumn, this.profileTypeColumn, this.copyTypeColumn, this.copiesColumn });
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = SystemColors.Window;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = Color.Black;
            dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = Color.Black;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
            this.profilesGrid.DefaultCellStyle = dataGridViewCellStyle;
            this.profilesGrid.Dock = DockStyle.Fill;
            this.profilesGrid.GridColor = Color.FromArgb(170, 170, 170);
            this.profilesGrid.HighlightSelectedColumnHeaders = false;
            this.profilesGrid.Location = new System.Drawing.Point(0, 1);
            this.profilesGrid.MultiSelect = false;
            this.profilesGrid.Name = "fnyfnr";
            this.profilesGrid.RowHeadersVisible = false;
            this.profilesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.profilesGrid.Size = new System.Drawing.Size(440, 247);
            this.profilesGrid.TabIndex = 21;
            this.profilesGrid.CellMouseClick += this.profilesGrid_CellMouseClick;
            this.profilesGrid.CellValueChanged += this.profilesGrid_CellValueChanged;

            this.zipCheckBox.BackColor = Color.Transparent;
            this.zipCheckBox.BackgroundStyle.Class = "";
            this.zipCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
            this.zipCheckBox.FocusCuesEnabled = false;
            this.zipCheckBox.Location = new System.Drawing.Point(6, 38);
            this.zipCheckBox.Name = "fnyfns";
            this.zipCheckBox.Size = new System.Drawing.Size(186, 20);
            this.zipCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
            this.zipCheckBox.TabIndex = 60;
            this.zipCheckBox.Text = "Zip export into a single file";
            this.zipCheckBox.CheckedChanged += this.zipCheckBox_CheckedChanged;

            this.browseButton.AccessibleRole = AccessibleRole.PushButton;
            this.browseButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.browseButton.ColorTable = eButtonColor.OrangeWithBackground;
            this.browseButton.Location = new System.Drawing.Point(386, 12);
            this.browseButton.Name = "fnyfnt";
            this.browseButton.Size = new System.Drawing.Size(69, 20);
            this.browseButton.Style = eDotNetBarStyle.StyleManagerControlled;
            this.browseButton.TabIndex = 58;
            this.browseButton.Text = "Browse";
            this.browseButton.Click += this.browseButton_Click;

            this.exportPathLabel.BackColor = Color.Transparent;
            this.exportPathLabel.BackgroundStyle.Class = "";
            this.exportPathLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.exportPathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.exportPathLabel.ForeColor = Color.Black;
            this.exportPathLabel.Location = new System.Drawing.Point(8, 12);
            this.exportPathLabel.Name = "fnyfnu";
            this.exportPathLabel.Size = new System.Drawing.Size(69, 18);
            this.exportPathLabel.TabIndex = 59;
            this.exportPathLabel.Text = "Export path";
            this.exportPathLabel.WordWrap = true;

            this.cancelButton.AccessibleRole = AccessibleRole.PushButton;
            this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.cancelButton.ColorTable = eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(8, 339);
            this.cancelButton.Name = "fnyfnv";
            this.cancelButton.Size = new System.Drawing.Size(69, 20);
            this.cancelButton.Style = eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 55;
            this.cancelButton.Text = "Cancel";

            this.exportButton.AccessibleRole = AccessibleRole.PushButton;
            this.exportButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.exportButton.ColorTable = eButtonColor.OrangeWithBackground;
            this.exportButton.DialogResult = DialogResult.OK;
            this.exportButton.Location = new System.Drawing.Point(386, 339);
            this.exportButton.Name = "fnyfnw";
            this.exportButton.Size = new System.Drawing.Size(69, 20);
            this.exportButton.Style = eDotNetBarStyle.StyleManagerControlled;
            this.exportButton.TabIndex = 64;
            this.exportButton.Text = "Export";
            this.exportButton.Click += this.exportButton_Click;

            this.previewButton.AccessibleRole = AccessibleRole.PushButton;
            this.previewButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.previewButton.ColorTable = eButtonColor.OrangeWithBackground;
            this.previewButton.Location = new System.Drawing.Point(310, 339);
            this.previewButton.Name = "fnyfnx";
            this.previewButton.Size = new System.Drawing.Size(69, 20);
            this.previewButton.Style = eDotNetBarStyle.StyleManagerControlled;
            this.previewButton.TabIndex = 65;
            this.previewButton.Text = "Preview";
            this.previewButton.Click += this.previewButton_Click;

            this.exportPathTextBox.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            this.exportPathTextBox.BackColor = SystemColors.Window;
            this.exportPathTextBox.Border.Class = "TextBoxBorder";
            this.exportPathTextBox.Border.CornerType = eCornerType.Square;
            this.exportPathTextBox.Location = new System.Drawing.Point(83, 12);
            this.exportPathTextBox.Name = "fnyfny";
            this.exportPathTextBox.Size = new System.Drawing.Size(296, 20);
            this.exportPathTextBox.TabIndex = 62;
            this.exportPathTextBox.WatermarkBehavior = eWatermarkBehavior.HideNonEmpty;
            this.exportPathTextBox.WatermarkFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.exportPathTextBox.WatermarkText = "Click Browse to select path for export";
            this.exportPathTextBox.TextChanged += this.exportPathTextBox_TextChanged;

            this.enabledColumn.FillWeight = 20f;
            this.enabledColumn.HeaderText = "";
            this.enabledColumn.Name = "fnyfof";
            this.enabledColumn.Width = 20;
            this.profileGuidColumn.HeaderText = "Profileguid";
            this.profileGuidColumn.Name = "Profileguid";
            this.profileGuidColumn.Visible = false;
            this.profileTypeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.profileTypeColumn.FillWeight = 80f;
            this.profileTypeColumn.HeaderText = "Profile type";
            this.profileTypeColumn.Name = "Profile type";
            this.copyTypeColumn.HeaderText = "Split file by";
            this.copyTypeColumn.Name = "fnyfct";
            this.copyTypeColumn.Resizable = DataGridViewTriState.True;
            this.copyTypeColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.copyTypeColumn.Width = 150;
            this.copiesColumn.BackgroundStyle.Class = "TextBoxBorder";
            this.copiesColumn.BackgroundStyle.CornerType = eCornerType.Square;
            this.copiesColumn.HeaderText = "Copies";
            this.copiesColumn.MaxValue = 99999;
            this.copiesColumn.MinValue = 1;
            this.copiesColumn.Name = "fnyfco";
            this.copiesColumn.Width = 60;

            this.AcceptButton = this.exportButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(461, 371);
            this.Controls.Add(this.exportPathTextBox);
            this.Controls.Add(this.previewButton);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.profilesPanel);
            this.Controls.Add(this.zipCheckBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.exportPathLabel);
            this.Controls.Add(this.cancelButton);
            this.EnableGlass = false;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(434, 405);
            this.Name = "Export";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ExportTitleText;
            this.FormClosing += this.frmExport_FormClosing;
            this.profilesPanel.ResumeLayout(false);
            ((ISupportInitialize)this.profilesGrid).EndInit();
            ResumeLayout(false);
        }
    }
}
