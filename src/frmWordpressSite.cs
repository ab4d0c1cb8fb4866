/*
 * Edits the active project's WordPress sites, categories and keywords in three grids. The
 * constructor copies only that project's records into rows. On OK, pending cell edits are
 * committed. SaveSettings then rebuilds each options list as the other projects' records followed
 * by the active project's rows, and assigns the new lists back. Nothing is written before OK, so
 * Cancel discards all grid changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace TalvoDex
{
    /// <summary>
    /// The active project's blog sites (Url, user name, password), categories and keywords, kept in
    /// Options.Instance.Export.WordpressSites/WordpressCategories/WordpressKeywords. Records of the
    /// other projects are kept as they are; OK writes the active project's rows back.
    /// </summary>
    public sealed class frmWordpressSite : DevComponents.DotNetBar.Office2007Form
    {
        #region Constructors

        public frmWordpressSite()
        {
            InitializeComponent();

            // Kept in a field so saving uses the same project the grids were loaded for.
            activeProject = Options.Instance.Project.ActiveProject;
            ExportOptions export = Options.Instance.Export;

            // Cells are added in column order: Enable, Url, User name, Password. CellChecked and
            // CellText read them back by these indexes.
            foreach (WordPressSiteOptions site in export.WordpressSites)
            {
                if (site.ProjectGuid == activeProject)
                    grdSites.Rows.Add(site.Enable, site.Url, site.Username, site.Password);
            }

            foreach (WordpressDataOptions category in export.WordpressCategories)
            {
                if (category.ProjectGuid == activeProject)
                    grdCategories.Rows.Add(category.Enable, category.Value);
            }

            foreach (WordpressDataOptions keyword in export.WordpressKeywords)
            {
                if (keyword.ProjectGuid == activeProject)
                    grdKeywords.Rows.Add(keyword.Enable, keyword.Value);
            }
        }

        #endregion

        private void InitializeComponent()
        {
            this.lblSites = new System.Windows.Forms.Label();
            this.grdSites = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colSiteEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colSiteUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSiteUsername = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSitePassword = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblCategories = new System.Windows.Forms.Label();
            this.grdCategories = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colCategoryEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colCategoryValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.grdKeywords = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colKeywordEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colKeywordValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.grdSites)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCategories)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdKeywords)).BeginInit();
            this.SuspendLayout();
            // lblSites
            this.lblSites.AutoSize = true;
            this.lblSites.Location = new System.Drawing.Point(12, 9);
            this.lblSites.Name = "lblSites";
            this.lblSites.Text = "Sites";
            // grdSites
            this.grdSites.AllowUserToResizeRows = false;
            this.grdSites.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grdSites.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdSites.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdSites.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSiteEnable,
            this.colSiteUrl,
            this.colSiteUsername,
            this.colSitePassword});
            this.grdSites.Location = new System.Drawing.Point(12, 27);
            this.grdSites.MultiSelect = false;
            this.grdSites.Name = "grdSites";
            this.grdSites.RowHeadersWidth = 24;
            this.grdSites.Size = new System.Drawing.Size(476, 130);
            this.grdSites.TabIndex = 0;
            // colSiteEnable
            this.colSiteEnable.HeaderText = "Enable";
            this.colSiteEnable.Name = "colSiteEnable";
            this.colSiteEnable.Width = 50;
            // colSiteUrl
            this.colSiteUrl.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colSiteUrl.HeaderText = "Url";
            this.colSiteUrl.Name = "colSiteUrl";
            // colSiteUsername
            this.colSiteUsername.HeaderText = "User name";
            this.colSiteUsername.Name = "colSiteUsername";
            // colSitePassword
            this.colSitePassword.HeaderText = "Password";
            this.colSitePassword.Name = "colSitePassword";
            // lblCategories
            this.lblCategories.AutoSize = true;
            this.lblCategories.Location = new System.Drawing.Point(12, 166);
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Text = "Categories";
            // grdCategories
            this.grdCategories.AllowUserToResizeRows = false;
            this.grdCategories.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdCategories.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCategories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCategoryEnable,
            this.colCategoryValue});
            this.grdCategories.Location = new System.Drawing.Point(12, 184);
            this.grdCategories.MultiSelect = false;
            this.grdCategories.Name = "grdCategories";
            this.grdCategories.RowHeadersWidth = 24;
            this.grdCategories.Size = new System.Drawing.Size(232, 130);
            this.grdCategories.TabIndex = 1;
            // colCategoryEnable
            this.colCategoryEnable.HeaderText = "Enable";
            this.colCategoryEnable.Name = "colCategoryEnable";
            this.colCategoryEnable.Width = 50;
            // colCategoryValue
            this.colCategoryValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colCategoryValue.HeaderText = "Category";
            this.colCategoryValue.Name = "colCategoryValue";
            // lblKeywords
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(256, 166);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Text = "Keywords";
            // grdKeywords
            this.grdKeywords.AllowUserToResizeRows = false;
            this.grdKeywords.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdKeywords.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdKeywords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colKeywordEnable,
            this.colKeywordValue});
            this.grdKeywords.Location = new System.Drawing.Point(256, 184);
            this.grdKeywords.MultiSelect = false;
            this.grdKeywords.Name = "grdKeywords";
            this.grdKeywords.RowHeadersWidth = 24;
            this.grdKeywords.Size = new System.Drawing.Size(232, 130);
            this.grdKeywords.TabIndex = 2;
            // colKeywordEnable
            this.colKeywordEnable.HeaderText = "Enable";
            this.colKeywordEnable.Name = "colKeywordEnable";
            this.colKeywordEnable.Width = 50;
            // colKeywordValue
            this.colKeywordValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colKeywordValue.HeaderText = "Keyword";
            this.colKeywordValue.Name = "colKeywordValue";
            // btnOK
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(419, 324);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 20);
            this.btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnCancel
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 20);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // frmWordpressSite
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(500, 354);
            this.Controls.Add(this.lblSites);
            this.Controls.Add(this.grdSites);
            this.Controls.Add(this.lblCategories);
            this.Controls.Add(this.grdCategories);
            this.Controls.Add(this.lblKeywords);
            this.Controls.Add(this.grdKeywords);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWordpressSite";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WordPress Sites";
            ((System.ComponentModel.ISupportInitialize)(this.grdSites)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCategories)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdKeywords)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Variables

        private System.ComponentModel.IContainer components;
        private Guid activeProject;
        private Label lblSites;
        private DataGridViewX grdSites;
        private DataGridViewCheckBoxColumn colSiteEnable;
        private DataGridViewTextBoxColumn colSiteUrl;
        private DataGridViewTextBoxColumn colSiteUsername;
        private DataGridViewTextBoxColumn colSitePassword;
        private Label lblCategories;
        private DataGridViewX grdCategories;
        private DataGridViewCheckBoxColumn colCategoryEnable;
        private DataGridViewTextBoxColumn colCategoryValue;
        private Label lblKeywords;
        private DataGridViewX grdKeywords;
        private DataGridViewCheckBoxColumn colKeywordEnable;
        private DataGridViewTextBoxColumn colKeywordValue;
        private ButtonX btnOK;
        private ButtonX btnCancel;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Null cells read as "", and values are trimmed. A Url of only spaces therefore counts as
        /// empty.
        /// </summary>
        private static string CellText(DataGridViewRow row, int column)
        {
            object value = row.Cells[column].Value;
            return value == null ? "" : value.ToString().Trim();
        }

        /// <summary>
        /// Only a boxed true counts as checked. A cell that was never given a value reads as false.
        /// </summary>
        private static bool CellChecked(DataGridViewRow row, int column)
        {
            object value = row.Cells[column].Value;
            return value is bool && (bool)value;
        }

        /// <summary>
        /// A site row needs a Url and a category or keyword row a value; rows without one are dropped.
        /// </summary>
        private void SaveSettings()
        {
            ExportOptions export = Options.Instance.Export;

            // Other projects' sites are copied first, unchanged and in their old order, so the
            // active project's sites always follow them.
            WordPressSiteList sites = new WordPressSiteList();
            foreach (WordPressSiteOptions site in export.WordpressSites)
            {
                if (site.ProjectGuid != activeProject)
                    sites.Add(site);
            }
            foreach (DataGridViewRow row in grdSites.Rows)
            {
                // IsNewRow skips the blank row the grid shows for adding entries.
                if (row.IsNewRow || CellText(row, 1) == "") {continue;}
                sites.Add(new WordPressSiteOptions(CellChecked(row, 0), activeProject, CellText(row, 1), CellText(row, 2), CellText(row, 3)));
            }

            // The rebuilt lists replace the old ones wholesale, so a row deleted from a grid
            // leaves no record behind.
            export.WordpressSites = sites;
            export.WordpressCategories = SaveData(export.WordpressCategories, grdCategories);
            export.WordpressKeywords = SaveData(export.WordpressKeywords, grdKeywords);
        }

        /// <summary>
        /// Performs the same rebuild as for sites, shared by categories and keywords. Other
        /// projects' entries keep their order. Then each row with a non-empty trimmed value in
        /// column 1 adds an entry for the active project, using column 0's check state.
        /// </summary>
        private List<WordpressDataOptions> SaveData(List<WordpressDataOptions> current, DataGridViewX grid)
        {
            List<WordpressDataOptions> list = new List<WordpressDataOptions>();
            foreach (WordpressDataOptions data in current)
            {
                if (data.ProjectGuid != activeProject)
                    list.Add(data);
            }
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow || CellText(row, 1) == "") {continue;}
                list.Add(new WordpressDataOptions(CellChecked(row, 0), activeProject, CellText(row, 1)));
            }
            return list;
        }

        #endregion

        #region Event handlers

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited before the rows are read.
            grdSites.EndEdit();
            grdCategories.EndEdit();
            grdKeywords.EndEdit();
            // Saving happens before Close, so the options already hold the rows when the caller
            // sees the OK result.
            SaveSettings();
            Close();
        }

        #endregion
    }
}
