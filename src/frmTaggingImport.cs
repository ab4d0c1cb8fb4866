/*
 * Lets the user choose a separator and a file, then parses the file into ExportTagOptions lists
 * and stores them under the active project in Options.Instance.Export.Tags. The Import button
 * drives the flow. The file dialog comes first. Import then reads the file with the separator the
 * radio buttons select at that moment. Only after Import returns does the form close with OK.
 * Cancel closes through the form's CancelButton and leaves the options unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Support;

namespace TalvoDex
{
    /// <summary>
    /// Reads a tag file as the tagging export writes it (a line of tag names, then one line of
    /// values per row, split by the chosen separator) into the active project's tag table.
    /// </summary>
    public sealed class frmTaggingImport : Office2007Form
    {
        private GroupBox groupSeparator;
        private RadioButton optionDefault;
        private RadioButton optionComma;
        private RadioButton optionApplication;
        private RadioButton optionCustom;
        private TextBox tbCustom;
        private Button btnImport;
        private Button btnCancel;

        public frmTaggingImport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.groupSeparator = new GroupBox();
            this.optionDefault = new RadioButton();
            this.optionComma = new RadioButton();
            this.optionApplication = new RadioButton();
            this.optionCustom = new RadioButton();
            this.tbCustom = new TextBox();
            this.btnImport = new Button();
            this.btnCancel = new Button();
            this.groupSeparator.SuspendLayout();
            this.SuspendLayout();
            this.groupSeparator.Controls.Add(this.optionDefault);
            this.groupSeparator.Controls.Add(this.optionComma);
            this.groupSeparator.Controls.Add(this.optionApplication);
            this.groupSeparator.Controls.Add(this.optionCustom);
            this.groupSeparator.Controls.Add(this.tbCustom);
            this.groupSeparator.Location = new Point(12, 12);
            this.groupSeparator.Name = "groupSeparator";
            this.groupSeparator.Size = new Size(200, 74);
            this.groupSeparator.TabIndex = 0;
            this.groupSeparator.TabStop = false;
            this.groupSeparator.Text = "Separator";
            this.optionDefault.AutoSize = true;
            this.optionDefault.Checked = true;
            this.optionDefault.Location = new Point(6, 19);
            this.optionDefault.Name = "optionDefault";
            this.optionDefault.TabIndex = 0;
            this.optionDefault.TabStop = true;
            this.optionDefault.Text = ResourceStrings.GetLocalizedString(70246);
            this.optionComma.AutoSize = true;
            this.optionComma.Location = new Point(90, 19);
            this.optionComma.Name = "optionComma";
            this.optionComma.TabIndex = 1;
            this.optionComma.Text = ResourceStrings.GetLocalizedString(70298);
            this.optionApplication.AutoSize = true;
            this.optionApplication.Location = new Point(6, 45);
            this.optionApplication.Name = "optionApplication";
            this.optionApplication.TabIndex = 2;
            this.optionApplication.Text = ResourceStrings.GetLocalizedString(70127);
            this.optionCustom.AutoSize = true;
            this.optionCustom.Location = new Point(90, 45);
            this.optionCustom.Name = "optionCustom";
            this.optionCustom.TabIndex = 3;
            this.optionCustom.Text = ResourceStrings.GetLocalizedString(70200);
            this.tbCustom.Location = new Point(165, 44);
            this.tbCustom.MaxLength = 1;
            this.tbCustom.Name = "tbCustom";
            this.tbCustom.Size = new Size(24, 20);
            this.tbCustom.TabIndex = 4;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnImport.Location = new Point(137, 96);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(75, 23);
            this.btnImport.TabIndex = 1;
            this.btnImport.Text = "Import";
            this.btnImport.Click += new EventHandler(this.btnImport_Click);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(224, 131);
            this.Controls.Add(this.groupSeparator);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTaggingImport";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Tags";
            this.groupSeparator.ResumeLayout(false);
            this.groupSeparator.PerformLayout();
            this.ResumeLayout(false);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // If the file dialog is cancelled, the form stays open and no options change.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                Import(openFileDialog.FileName);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// The separator the tagging export writes for the same choice.
        /// </summary>
        private string Separator()
        {
            // Starts from the value the default option uses. A custom choice whose box is empty,
            // or holds the localized string 54777, also falls back to it.
            string separator = ResourceStrings.GetLocalizedString(52219);
            if (optionComma.Checked)
            {
                separator = ResourceStrings.GetLocalizedString(70461);
            }
            else if (optionApplication.Checked)
            {
                separator = ResourceStrings.GetLocalizedString(70464);
            }
            else if (optionCustom.Checked)
            {
                if (!String.IsNullOrEmpty(tbCustom.Text) && tbCustom.Text != ResourceStrings.GetLocalizedString(54777))
                {
                    separator = tbCustom.Text;
                }
            }
            return separator;
        }

        /// <summary>
        /// Replaces the active project's tag table by the file's; a file without a header line
        /// changes nothing. Missing values of a row become empty.
        /// </summary>
        private void Import(string path)
        {
            string[] separator = new string[] { Separator() };
            List<string> lines = new List<string>();
            // Blank and whitespace-only lines are dropped before indexing. The first non-blank
            // line is therefore the header, and blank lines between rows produce no data row.
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length > 0)
                {
                    lines.Add(line);
                }
            }
            if (lines.Count == 0)
            {
                return;
            }

            List<ExportTagOptions> tagValues = new List<ExportTagOptions>();
            // Each header field becomes one tag with an empty value list, in header order. Names
            // are trimmed, but StringSplitOptions.None keeps empty fields: "a;;b" split on ";"
            // gives three tags, the middle one named "".
            foreach (string tagName in lines[0].Split(separator, StringSplitOptions.None))
            {
                tagValues.Add(new ExportTagOptions(tagName.Trim(), new List<string>()));
            }
            for (int i = 1; i < lines.Count; i++)
            {
                // Values are matched to tags by position and kept untrimmed. With three tags, a
                // two-field row gives the third tag "", and a four-field row drops its fourth
                // field. Every tag's list therefore has one entry per data row.
                string[] values = lines[i].Split(separator, StringSplitOptions.None);
                for (int tag = 0; tag < tagValues.Count; tag++)
                {
                    tagValues[tag].Values.Add(tag < values.Length ? values[tag] : "");
                }
            }

            // Only the first entry whose ProjectGuid matches has its list replaced. If none
            // matches, a new entry is appended.
            Guid activeProject = Options.Instance.Project.ActiveProject;
            foreach (ExportProjectTagOptions projectTags in Options.Instance.Export.Tags)
            {
                if (projectTags.ProjectGuid == activeProject)
                {
                    projectTags.TagValues = tagValues;
                    return;
                }
            }
            Options.Instance.Export.Tags.Add(new ExportProjectTagOptions(activeProject, tagValues));
        }
    }
}
