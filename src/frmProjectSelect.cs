/*
 * Fills a drop-down list with the project names in the options' order and preselects the active
 * project. On OK, the picked entry's project guid becomes the active project.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// Picks the active project from the project list.
    /// </summary>
    public sealed class frmProjectSelect : Office2007Form
    {
        private Label lblProject;
        private ComboBox cbProject;
        private Button btnOK;
        private Button btnCancel;

        public frmProjectSelect()
        {
            InitializeComponent();
            foreach (ProjectDataOptions project in Options.Instance.Project.Projects)
            {
                int index = this.cbProject.Items.Add(project.Name);
                // If no project has the active guid, nothing is preselected.
                if (project.ProjectGuid == Options.Instance.Project.ActiveProject)
                {
                    this.cbProject.SelectedIndex = index;
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblProject = new Label();
            this.cbProject = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblProject.Location = new Point(12, 15);
            this.lblProject.Name = "lblProject";
            this.lblProject.Size = new Size(60, 18);
            this.lblProject.Text = "Project";
            this.cbProject.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProject.Location = new Point(78, 12);
            this.cbProject.Name = "cbProject";
            this.cbProject.Size = new Size(240, 21);
            this.cbProject.TabIndex = 0;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 46);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnOK.Location = new Point(243, 46);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(330, 81);
            this.Controls.Add(this.lblProject);
            this.Controls.Add(this.cbProject);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProjectSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Project";
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The list holds the projects in the order of the options, so the index finds the project.
            int index = this.cbProject.SelectedIndex;
            // With nothing selected the index is -1, so OK closes the dialog and the active
            // project stays unchanged.
            if (index >= 0 && index < Options.Instance.Project.Projects.Count)
            {
                Options.Instance.Project.ActiveProject = Options.Instance.Project.Projects[index].ProjectGuid;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
