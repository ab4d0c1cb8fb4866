/*
 * Enables OK only while the trimmed name has text, then on OK picks a free name and creates the
 * project. The free name is found by asking IsNameUsed about each candidate in turn. The new
 * project is stored in the shared Options.Instance project list and its guid becomes the active
 * project before the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Support;

namespace TalvoDex
{
    /// <summary>
    /// Makes a new project from a name, a description and keywords, and makes it the active one.
    /// A name already in use gets a number, as in the project manager.
    /// </summary>
    public sealed class frmProjectNew : Office2007Form
    {
        private Label lblName;
        private Label lblDescription;
        private Label lblKeywords;
        private TextBox tbName;
        private TextBox tbDescription;
        private TextBox tbKeywords;
        private Button btnOK;
        private Button btnCancel;

        public frmProjectNew()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblDescription = new Label();
            this.lblKeywords = new Label();
            this.tbName = new TextBox();
            this.tbDescription = new TextBox();
            this.tbKeywords = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(80, 18);
            this.lblName.Text = "Name";
            this.tbName.Location = new Point(98, 12);
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(260, 20);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new EventHandler(this.tbName_TextChanged);
            this.lblDescription.Location = new Point(12, 41);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(80, 18);
            this.lblDescription.Text = "Description";
            this.tbDescription.Location = new Point(98, 38);
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new Size(260, 20);
            this.tbDescription.TabIndex = 1;
            this.lblKeywords.Location = new Point(12, 67);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new Size(80, 18);
            this.lblKeywords.Text = "Keywords";
            this.tbKeywords.Location = new Point(98, 64);
            this.tbKeywords.Name = "tbKeywords";
            this.tbKeywords.Size = new Size(260, 20);
            this.tbKeywords.TabIndex = 2;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(283, 98);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(370, 133);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.lblKeywords);
            this.Controls.Add(this.tbKeywords);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProjectNew";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Project";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            // An all-space name leaves OK disabled, so btnOK_Click always starts from a non-empty
            // trimmed name.
            this.btnOK.Enabled = this.tbName.Text.Trim().Length > 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string original = this.tbName.Text.Trim();
            string name = original;
            int counter = 1;
            // Each candidate is built from the original trimmed name, so suffixes never pile up.
            // For example, if "Site" and the counter 1 candidate are both taken, the next try is
            // "Site" plus the counter 2 suffix.
            while (IsNameUsed(name))
            {
                name = string.Concat(new object[] { original, ResourceStrings.GetLocalizedString(1258), counter, ResourceStrings.GetLocalizedString(892) });
                counter++;
            }

            ProjectDataOptions project = new ProjectDataOptions(name, this.tbDescription.Text, this.tbKeywords.Text);
            Options.Instance.Project.Projects.Add(project);
            // The project is added before its guid is made active, so the active guid always names
            // a listed project.
            Options.Instance.Project.ActiveProject = project.ProjectGuid;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private static bool IsNameUsed(string name)
        {
            foreach (ProjectDataOptions project in Options.Instance.Project.Projects)
            {
                // Both sides are normalized to FormC, so a name typed with combining marks matches
                // the same name stored precomposed. The comparison is otherwise ordinal, so "site"
                // and "Site" count as different. Projects with a null name never match.
                if (project.Name != null && project.Name.Normalize(NormalizationForm.FormC) == name.Normalize(NormalizationForm.FormC))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
