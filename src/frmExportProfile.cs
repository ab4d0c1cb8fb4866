/*
 * Lets the user edit export profiles in two linked grids and writes them to
 * Options.Instance.Export.Profiles. LoadProfiles fills the upper grid with copies of the profiles,
 * each kept in its row's Tag. Whenever the selection changes, ShowSyntax and StoreSyntax move the
 * syntax levels between the lower grid and the Tag of the row held in syntaxRow. SaveProfiles
 * reads every row back into its profile, stores the list and reloads the grids from it. Apply and
 * OK stay disabled until a cell changes, a row is removed or Defaults is pressed, and an enabled
 * Apply button is the unsaved-changes flag checked on closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Spinning;

namespace TalvoDex
{
    /// <summary>
    /// Edits the export profiles: the upper grid holds one profile a row, the lower one the spin
    /// syntax levels of the selected profile. Defaults puts back the profiles that
    /// ExportOptions.RestoreDefaults builds. Nothing is stored until Apply or OK.
    /// </summary>
    public sealed class frmExportProfile : Office2007Form
    {
        private DataGridView grdProfiles;
        private DataGridViewCheckBoxColumn colEnabled;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewComboBoxColumn colFileType;
        private DataGridViewTextBoxColumn colFilename;
        private DataGridViewTextBoxColumn colCopies;
        private DataGridViewComboBoxColumn colCopyType;
        private DataGridViewComboBoxColumn colSignatureType;
        private DataGridViewCheckBoxColumn colDoubleSpace;
        private DataGridViewTextBoxColumn colDepth;
        private DataGridView grdSyntax;
        private DataGridViewTextBoxColumn colOpen;
        private DataGridViewTextBoxColumn colSeparator;
        private DataGridViewTextBoxColumn colClose;
        private Button btnDefaults;
        private Button btnOK;
        private Button btnApply;
        private Button btnCancel;

        // The profile whose syntax levels the lower grid shows.
        private DataGridViewRow syntaxRow;

        public frmExportProfile()
        {
            InitializeComponent();
            foreach (SpinFileTypes fileType in Enum.GetValues(typeof(SpinFileTypes)))
            {
                // The combo lists descriptions, not enum names, so a profile's FileType holds the
                // description text that SaveProfiles reads back from the cell.
                colFileType.Items.Add(SpinFileTypeInfo.GetInfo(fileType).Description);
            }
            foreach (CopyTypes copyType in Enum.GetValues(typeof(CopyTypes)))
            {
                colCopyType.Items.Add(copyType.ToString());
            }
            foreach (SignatureTypes signatureType in Enum.GetValues(typeof(SignatureTypes)))
            {
                colSignatureType.Items.Add(signatureType.ToString());
            }
            // The buttons are disabled only after loading, so that events raised while the grids
            // fill leave no pending change.
            LoadProfiles(Options.Instance.Export.Profiles);
            btnApply.Enabled = false;
            btnOK.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.grdProfiles = new DataGridView();
            this.colEnabled = new DataGridViewCheckBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colFileType = new DataGridViewComboBoxColumn();
            this.colFilename = new DataGridViewTextBoxColumn();
            this.colCopies = new DataGridViewTextBoxColumn();
            this.colCopyType = new DataGridViewComboBoxColumn();
            this.colSignatureType = new DataGridViewComboBoxColumn();
            this.colDoubleSpace = new DataGridViewCheckBoxColumn();
            this.colDepth = new DataGridViewTextBoxColumn();
            this.grdSyntax = new DataGridView();
            this.colOpen = new DataGridViewTextBoxColumn();
            this.colSeparator = new DataGridViewTextBoxColumn();
            this.colClose = new DataGridViewTextBoxColumn();
            this.btnDefaults = new Button();
            this.btnOK = new Button();
            this.btnApply = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdProfiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSyntax)).BeginInit();
            this.SuspendLayout();
            this.grdProfiles.AllowUserToResizeRows = false;
            this.grdProfiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grdProfiles.BackgroundColor = SystemColors.Window;
            this.grdProfiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdProfiles.Columns.AddRange(new DataGridViewColumn[] { this.colEnabled, this.colName, this.colFileType, this.colFilename, this.colCopies, this.colCopyType, this.colSignatureType, this.colDoubleSpace, this.colDepth });
            this.grdProfiles.Location = new Point(12, 12);
            this.grdProfiles.MultiSelect = false;
            this.grdProfiles.Name = "grdProfiles";
            this.grdProfiles.RowHeadersWidth = 24;
            this.grdProfiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grdProfiles.Size = new Size(760, 220);
            this.grdProfiles.TabIndex = 0;
            this.grdProfiles.CellValueChanged += new DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grdProfiles.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.grid_RowsRemoved);
            this.grdProfiles.SelectionChanged += new EventHandler(this.grdProfiles_SelectionChanged);
            this.grdProfiles.DataError += new DataGridViewDataErrorEventHandler(this.grid_DataError);
            this.colEnabled.HeaderText = "Enabled";
            this.colEnabled.Name = "colEnabled";
            this.colEnabled.Width = 55;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.Width = 120;
            this.colFileType.HeaderText = "File type";
            this.colFileType.Name = "colFileType";
            this.colFileType.Width = 140;
            this.colFilename.HeaderText = "File name";
            this.colFilename.Name = "colFilename";
            this.colFilename.Width = 100;
            this.colCopies.HeaderText = "Copies";
            this.colCopies.Name = "colCopies";
            this.colCopies.Width = 50;
            this.colCopyType.HeaderText = "Split file by";
            this.colCopyType.Name = "colCopyType";
            this.colCopyType.Width = 130;
            this.colSignatureType.HeaderText = "Signature";
            this.colSignatureType.Name = "colSignatureType";
            this.colSignatureType.Width = 70;
            this.colDoubleSpace.HeaderText = "Double space";
            this.colDoubleSpace.Name = "colDoubleSpace";
            this.colDoubleSpace.Width = 55;
            this.colDepth.HeaderText = "Depth";
            this.colDepth.Name = "colDepth";
            this.colDepth.Width = 45;
            this.grdSyntax.AllowUserToResizeRows = false;
            this.grdSyntax.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grdSyntax.BackgroundColor = SystemColors.Window;
            this.grdSyntax.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdSyntax.Columns.AddRange(new DataGridViewColumn[] { this.colOpen, this.colSeparator, this.colClose });
            this.grdSyntax.Location = new Point(12, 238);
            this.grdSyntax.MultiSelect = false;
            this.grdSyntax.Name = "grdSyntax";
            this.grdSyntax.RowHeadersWidth = 24;
            this.grdSyntax.Size = new Size(760, 110);
            this.grdSyntax.TabIndex = 1;
            this.grdSyntax.CellValueChanged += new DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grdSyntax.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.grid_RowsRemoved);
            this.colOpen.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colOpen.HeaderText = "Spin open";
            this.colOpen.Name = "colOpen";
            this.colSeparator.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colSeparator.HeaderText = "Spin separator";
            this.colSeparator.Name = "colSeparator";
            this.colClose.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colClose.HeaderText = "Spin close";
            this.colClose.Name = "colClose";
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 356);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnDefaults.Location = new Point(93, 356);
            this.btnDefaults.Name = "btnDefaults";
            this.btnDefaults.Size = new Size(75, 23);
            this.btnDefaults.TabIndex = 4;
            this.btnDefaults.Text = "Defaults";
            this.btnDefaults.Click += new EventHandler(this.btnDefaults_Click);
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.Location = new Point(616, 356);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(697, 356);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(784, 391);
            this.Controls.Add(this.grdProfiles);
            this.Controls.Add(this.grdSyntax);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDefaults);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 300);
            this.Name = "frmExportProfile";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Export Profiles";
            this.FormClosing += new FormClosingEventHandler(this.frmExportProfile_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grdProfiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSyntax)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the grids with copies of the profiles; each row keeps its profile in Tag so that
        /// its Guid and per-project entries survive the edit.
        /// </summary>
        private void LoadProfiles(List<ExportProfileOptions> profiles)
        {
            syntaxRow = null;
            // syntaxRow is cleared first so that the StoreSyntax run by ShowSyntax, or by a
            // SelectionChanged raised while rows are cleared, writes nothing into a row that is
            // going away.
            grdSyntax.Rows.Clear();
            grdProfiles.Rows.Clear();
            foreach (ExportProfileOptions profile in profiles)
            {
                // Each syntax level is rebuilt as a new SpinSyntax, so editing the grid never
                // changes the profiles passed in until SaveProfiles replaces them.
                ExportProfileOptions copy = new ExportProfileOptions(profile.ProfileGuid, profile.DefaultEnable, profile.Name, profile.FileType,
                    profile.Filename, profile.DefaultCopies, profile.DefaultCopyType, profile.SignatureType, profile.DoubleSpace, profile.Depth, new List<SpinSyntax>());
                foreach (SpinSyntax level in profile.Syntax)
                {
                    copy.Syntax.Add(new SpinSyntax(level.OpenSyntax, level.SeparatorSyntax, level.CloseSyntax));
                }
                copy.ProjectCopies = profile.ProjectCopies;

                // A FileType that matches no combo item is shown as the first item. For example,
                // an unknown description appears as the description of the first SpinFileTypes
                // value, and it is saved that way.
                int index = grdProfiles.Rows.Add(copy.DefaultEnable, copy.Name, colFileType.Items.Contains(copy.FileType) ? copy.FileType : colFileType.Items[0],
                    copy.Filename, copy.DefaultCopies.ToString(), copy.DefaultCopyType.ToString(), copy.SignatureType.ToString(), copy.DoubleSpace, copy.Depth.ToString());
                grdProfiles.Rows[index].Tag = copy;
            }
            ShowSyntax();
        }

        /// <summary>
        /// Keeps the shown syntax levels in their profile, then shows those of the selected one.
        /// </summary>
        private void ShowSyntax()
        {
            // The levels of the previously shown profile are saved before the lower grid is
            // cleared; reversing the order would lose edits made to them.
            StoreSyntax();
            DataGridViewRow row = grdProfiles.CurrentRow;
            // The new-row placeholder has no profile, so the lower grid stays empty, as
            // StoreSyntax left it.
            if (row == null || row.IsNewRow)
            {
                return;
            }
            syntaxRow = row;
            ExportProfileOptions profile = row.Tag as ExportProfileOptions;
            if (profile != null)
            {
                foreach (SpinSyntax level in profile.Syntax)
                {
                    grdSyntax.Rows.Add(level.OpenSyntax, level.SeparatorSyntax, level.CloseSyntax);
                }
            }
        }

        private void StoreSyntax()
        {
            // A row deleted from the upper grid has a null DataGridView, so its syntax is dropped
            // rather than stored.
            if (syntaxRow != null && syntaxRow.DataGridView != null)
            {
                // EndEdit commits a cell still being edited, so its text is included in the levels
                // read below.
                grdSyntax.EndEdit();
                List<SpinSyntax> syntax = new List<SpinSyntax>();
                foreach (DataGridViewRow row in grdSyntax.Rows)
                {
                    if (row.IsNewRow) { continue; }
                    syntax.Add(new SpinSyntax(CellText(row, "colOpen"), CellText(row, "colSeparator"), CellText(row, "colClose")));
                }
                ExportProfileOptions profile = syntaxRow.Tag as ExportProfileOptions;
                // A row the user added has no Tag until this point or SaveProfiles gives it a new
                // profile.
                if (profile == null)
                {
                    profile = NewProfile();
                    syntaxRow.Tag = profile;
                }
                profile.Syntax = syntax;
            }
            syntaxRow = null;
            grdSyntax.Rows.Clear();
        }

        /// <summary>
        /// A row the user added gets a new profile with the four default syntax levels.
        /// </summary>
        private static ExportProfileOptions NewProfile()
        {
            return new ExportProfileOptions(Guid.NewGuid(), true, "", SpinFileTypeInfo.GetInfo(SpinFileTypes.PlainText).Description, "", 1,
                CopyTypes.NumberOfCopies, SignatureTypes.None, false, 0);
        }

        private static string CellText(DataGridViewRow row, string column)
        {
            object value = row.Cells[column].Value;
            // An empty or never-filled cell reads as "".
            return value == null ? "" : value.ToString();
        }

        private void SaveProfiles()
        {
            grdProfiles.EndEdit();
            StoreSyntax();

            List<ExportProfileOptions> profiles = new List<ExportProfileOptions>();
            foreach (DataGridViewRow row in grdProfiles.Rows)
            {
                if (row.IsNewRow) { continue; }
                ExportProfileOptions profile = row.Tag as ExportProfileOptions;
                if (profile == null)
                {
                    profile = NewProfile();
                    row.Tag = profile;
                }
                // A new row's checkbox value may be null rather than bool, and it counts as false.
                profile.DefaultEnable = row.Cells["colEnabled"].Value is bool && (bool)row.Cells["colEnabled"].Value;
                profile.Name = CellText(row, "colName");
                profile.FileType = CellText(row, "colFileType");
                profile.Filename = CellText(row, "colFilename");
                int number;
                // Text that doesn't parse or is negative leaves the previous value. "abc" or "-2"
                // keeps the profile's count, which is 1 for a profile from NewProfile.
                if (int.TryParse(CellText(row, "colCopies"), out number) && number >= 0)
                {
                    profile.DefaultCopies = number;
                }
                if (int.TryParse(CellText(row, "colDepth"), out number) && number >= 0)
                {
                    profile.Depth = number;
                }
                // Only a declared enum name, matched case-sensitively, is accepted; any other text
                // keeps the current copy type.
                if (Enum.IsDefined(typeof(CopyTypes), CellText(row, "colCopyType")))
                {
                    profile.DefaultCopyType = (CopyTypes)Enum.Parse(typeof(CopyTypes), CellText(row, "colCopyType"));
                }
                if (Enum.IsDefined(typeof(SignatureTypes), CellText(row, "colSignatureType")))
                {
                    profile.SignatureType = (SignatureTypes)Enum.Parse(typeof(SignatureTypes), CellText(row, "colSignatureType"));
                }
                profile.DoubleSpace = row.Cells["colDoubleSpace"].Value is bool && (bool)row.Cells["colDoubleSpace"].Value;
                profiles.Add(profile);
            }

            // The options get their own copies, so later edits here do not reach them before the
            // next Apply.
            Options.Instance.Export.Profiles = profiles;
            LoadProfiles(profiles);
            // Reloading clears the grid rows, which raises RowsRemoved and turns Apply back on, so
            // it is turned off again afterwards.
            btnApply.Enabled = false;
        }

        private void grdProfiles_SelectionChanged(object sender, EventArgs e)
        {
            // SelectionChanged fires repeatedly for the same row; reloading only on a real change
            // avoids needless store-and-refill rounds.
            if (grdProfiles.CurrentRow != syntaxRow)
            {
                ShowSyntax();
            }
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void grid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cell values outside a combo's items would otherwise raise an exception; they are
            // kept silently, and SaveProfiles skips names it can't parse.
            e.ThrowException = false;
        }

        private void btnDefaults_Click(object sender, EventArgs e)
        {
            ExportOptions defaults = new ExportOptions();
            defaults.RestoreDefaults();
            LoadProfiles(defaults.Profiles);
            // Defaults only fills the grids. Enabling Apply lets the defaults be saved and makes
            // closing treat them as unsaved.
            btnApply.Enabled = true;
            btnOK.Enabled = true;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            SaveProfiles();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveProfiles();
            this.DialogResult = DialogResult.OK;
            // SaveProfiles has just disabled Apply, so FormClosing lets this close pass without a
            // warning.
            this.Close();
        }

        private void frmExportProfile_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A warning appears only when Apply is enabled and warnings are turned on. Any answer
            // other than OK in frmWarning keeps the form open.
            if (!btnApply.Enabled || !Options.Instance.Miscellaneous.ShowWarnings) { return; }

            using (frmWarning warning = new frmWarning())
            {
                warning.ShowDialog();
                if (warning.DialogResult != DialogResult.OK) { e.Cancel = true; }
            }
        }
    }
}
