/*
 * Lets the user post the active document's text to a blog site over XML-RPC. The constructor reads
 * the export options once and keeps only the sites, categories and keywords of the active project
 * or of all projects, then fills the controls. The sites list and the site combo box are filled in
 * the same order, so the combo's selected index also picks the site. On Submit, the handler
 * gathers the chosen text and the checked categories and keywords into a WordpressPost. It sends
 * that through WordpressClient to the site's xmlrpc.php and reports the post id or the error
 * through ShowResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using CookComputing.XmlRpc;
using DevComponents.DotNetBar;
using TalvoDex.Logging;
using TalvoDex.Spinning;

namespace TalvoDex
{
    /// <summary>
    /// Posts the active document (the view on screen or one random spin) to one of the active
    /// project's enabled blog sites, with the chosen categories and keywords, through the site's
    /// XML-RPC interface (metaWeblog.newPost). The server's answer, or its fault, shows in the form
    /// and in the log.
    /// </summary>
    public sealed class frmWordpressSubmit : DevComponents.DotNetBar.Office2007Form
    {
        #region Constructors

        public frmWordpressSubmit(frmMain caller)
        {
            InitializeComponent();
            mainForm = caller;

            ProjectOptions projects = Options.Instance.Project;
            Guid activeProject = projects.ActiveProject;
            Guid allProjects = projects.AllProjectGuid;
            ExportOptions export = Options.Instance.Export;

            foreach (WordPressSiteOptions site in export.WordpressSites)
            {
                // A site is kept only if it is enabled, whereas disabled categories and keywords
                // are still listed below, just unchecked.
                if (site.Enable && (site.ProjectGuid == activeProject || site.ProjectGuid == allProjects))
                    sites.Add(site);
            }
            // This must follow the order of sites, because btnSubmit_Click reads
            // sites[cboSite.SelectedIndex].
            foreach (WordPressSiteOptions site in sites)
                cboSite.Items.Add(site.Url);
            // With no matching site, SelectedIndex stays -1, and Submit then reports that no site
            // is enabled.
            if (cboSite.Items.Count > 0)
                cboSite.SelectedIndex = 0;

            foreach (WordpressDataOptions category in export.WordpressCategories)
            {
                if (category.ProjectGuid == activeProject || category.ProjectGuid == allProjects)
                    clbCategories.Items.Add(category.Value, category.Enable);
            }
            foreach (WordpressDataOptions keyword in export.WordpressKeywords)
            {
                if (keyword.ProjectGuid == activeProject || keyword.ProjectGuid == allProjects)
                    clbKeywords.Items.Add(keyword.Value, keyword.Enable);
            }

            frmDocument document = mainForm.ActiveMdiChild as frmDocument;
            // With no open document, the title stays empty.
            if (document != null)
                txtTitle.Text = document.Text;
            rbCurrentView.Checked = true;
        }

        #endregion

        private void InitializeComponent()
        {
            this.lblSite = new System.Windows.Forms.Label();
            this.cboSite = new System.Windows.Forms.ComboBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.rbCurrentView = new System.Windows.Forms.RadioButton();
            this.rbRandomSpin = new System.Windows.Forms.RadioButton();
            this.lblCategories = new System.Windows.Forms.Label();
            this.clbCategories = new System.Windows.Forms.CheckedListBox();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.clbKeywords = new System.Windows.Forms.CheckedListBox();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.btnSubmit = new DevComponents.DotNetBar.ButtonX();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // lblSite
            this.lblSite.AutoSize = true;
            this.lblSite.Location = new System.Drawing.Point(12, 15);
            this.lblSite.Name = "lblSite";
            this.lblSite.Text = "Site";
            // cboSite
            this.cboSite.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSite.Location = new System.Drawing.Point(70, 12);
            this.cboSite.Name = "cboSite";
            this.cboSite.Size = new System.Drawing.Size(318, 21);
            this.cboSite.TabIndex = 0;
            // lblTitle
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(12, 42);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Title";
            // txtTitle
            this.txtTitle.Location = new System.Drawing.Point(70, 39);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(318, 20);
            this.txtTitle.TabIndex = 1;
            // rbCurrentView
            this.rbCurrentView.AutoSize = true;
            this.rbCurrentView.Location = new System.Drawing.Point(70, 65);
            this.rbCurrentView.Name = "rbCurrentView";
            this.rbCurrentView.TabIndex = 2;
            this.rbCurrentView.TabStop = true;
            this.rbCurrentView.Text = "Current view";
            this.rbCurrentView.UseVisualStyleBackColor = true;
            // rbRandomSpin
            this.rbRandomSpin.AutoSize = true;
            this.rbRandomSpin.Location = new System.Drawing.Point(190, 65);
            this.rbRandomSpin.Name = "rbRandomSpin";
            this.rbRandomSpin.TabIndex = 3;
            this.rbRandomSpin.TabStop = true;
            this.rbRandomSpin.Text = "Random spin";
            this.rbRandomSpin.UseVisualStyleBackColor = true;
            // lblCategories
            this.lblCategories.AutoSize = true;
            this.lblCategories.Location = new System.Drawing.Point(12, 92);
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Text = "Categories";
            // clbCategories
            this.clbCategories.CheckOnClick = true;
            this.clbCategories.Location = new System.Drawing.Point(12, 110);
            this.clbCategories.Name = "clbCategories";
            this.clbCategories.Size = new System.Drawing.Size(182, 94);
            this.clbCategories.TabIndex = 4;
            // lblKeywords
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(206, 92);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Text = "Keywords";
            // clbKeywords
            this.clbKeywords.CheckOnClick = true;
            this.clbKeywords.Location = new System.Drawing.Point(206, 110);
            this.clbKeywords.Name = "clbKeywords";
            this.clbKeywords.Size = new System.Drawing.Size(182, 94);
            this.clbKeywords.TabIndex = 5;
            // txtResult
            this.txtResult.Location = new System.Drawing.Point(12, 212);
            this.txtResult.Multiline = true;
            this.txtResult.Name = "txtResult";
            this.txtResult.ReadOnly = true;
            this.txtResult.ScrollBars = ScrollBars.Vertical;
            this.txtResult.Size = new System.Drawing.Size(376, 60);
            this.txtResult.TabIndex = 6;
            // btnSubmit
            this.btnSubmit.AccessibleRole = AccessibleRole.PushButton;
            this.btnSubmit.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnSubmit.Location = new System.Drawing.Point(319, 280);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(69, 20);
            this.btnSubmit.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnSubmit.TabIndex = 7;
            this.btnSubmit.Text = "Submit";
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // btnClose
            this.btnClose.AccessibleRole = AccessibleRole.PushButton;
            this.btnClose.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(12, 280);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(69, 20);
            this.btnClose.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            // frmWordpressSubmit
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(400, 310);
            this.Controls.Add(this.lblSite);
            this.Controls.Add(this.cboSite);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.rbCurrentView);
            this.Controls.Add(this.rbRandomSpin);
            this.Controls.Add(this.lblCategories);
            this.Controls.Add(this.clbCategories);
            this.Controls.Add(this.lblKeywords);
            this.Controls.Add(this.clbKeywords);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWordpressSubmit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Submit to WordPress";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Variables

        private System.ComponentModel.IContainer components;
        private frmMain mainForm;
        /// <summary>
        /// One generator serves every random spin made from this form.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// Holds the sites in the same order as cboSite.Items.
        /// </summary>
        private List<WordPressSiteOptions> sites = new List<WordPressSiteOptions>();
        private Label lblSite;
        private ComboBox cboSite;
        private Label lblTitle;
        private TextBox txtTitle;
        private RadioButton rbCurrentView;
        private RadioButton rbRandomSpin;
        private Label lblCategories;
        private CheckedListBox clbCategories;
        private Label lblKeywords;
        private CheckedListBox clbKeywords;
        private TextBox txtResult;
        private ButtonX btnSubmit;
        private ButtonX btnClose;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void ShowResult(LogMessageTypes type, string message)
        {
            // The early refusals in btnSubmit_Click set only this box and write nothing to the
            // log.
            txtResult.Text = message;
            mainForm.AddLogEntry("Wordpress", type, message);
        }

        #endregion

        #region Event handlers

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // The document is looked up again here because the active MDI child may have changed
            // since the form opened.
            frmDocument document = mainForm.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                txtResult.Text = "No document is open.";
                return;
            }
            if (cboSite.SelectedIndex < 0)
            {
                txtResult.Text = "No enabled site for the active project.";
                return;
            }

            WordPressSiteOptions site = sites[cboSite.SelectedIndex];
            string text;
            // Current view sends the editor text as it is; random spin builds new text from the
            // spin editor's content on each click.
            if (rbCurrentView.Checked)
                text = document.ActiveEditor.Text;
            else
                text = SpinEngine.GenerateSpunContent(document.SpinEditor.Text, false, random, null, SpinType.Random);

            List<string> categories = new List<string>();
            foreach (object item in clbCategories.CheckedItems)
                categories.Add(item.ToString());
            List<string> keywords = new List<string>();
            foreach (object item in clbKeywords.CheckedItems)
                keywords.Add(item.ToString());

            WordpressPost post = new WordpressPost();
            post.title = txtTitle.Text;
            post.description = text;
            post.categories = categories.ToArray();
            // For example, checked "seo" and "news" give "seo,news", and no checked keywords give
            // an empty string.
            post.mt_keywords = string.Join(",", keywords.ToArray());

            mainForm.ShowLog();
            mainForm.AddLogEntry("Wordpress", LogMessageTypes.Information, "Submitting document to " + site.Url + "...");

            using (WordpressClient client = new WordpressClient())
            {
                // Trailing slashes are dropped first, so a site URL ending in "/blog/" gives
                // ".../blog/xmlrpc.php" rather than a doubled slash.
                client.Url = site.Url.TrimEnd('/') + "/xmlrpc.php";
                try
                {
                    // The blog id is always "1" and publish is always true. The call is
                    // synchronous, so the form does not respond until the server answers or the
                    // request fails.
                    string postId = client.newPost("1", site.Username, site.Password, post, true);
                    ShowResult(LogMessageTypes.Success, "Posted to " + site.Url + " as post " + postId + ".");
                }
                catch (XmlRpcFaultException ex)
                {
                    ShowResult(LogMessageTypes.Error, "The site refused the post: " + ex.FaultString);
                }
                catch (Exception ex) when (ex is WebException || ex is XmlRpcException || ex is UriFormatException || ex is NotSupportedException)
                {
                    // Exceptions of any other type are not caught here and leave the handler.
                    ShowResult(LogMessageTypes.Error, "Unable to submit: " + ex.Message);
                }
            }
        }

        #endregion
    }

    /// <summary>A post as metaWeblog.newPost takes it.</summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public struct WordpressPost
    {
        /// <summary>
        /// The field names are the struct member names sent on the wire. Because of
        /// MappingAction.Ignore, a null field is left out of the struct instead of failing the
        /// call.
        /// </summary>
        public string title;
        public string description;
        public string[] categories;
        public string mt_keywords;
    }

    /// <summary>The blog site's XML-RPC interface (its xmlrpc.php).</summary>
    public sealed class WordpressClient : XmlRpcClientProtocol
    {
        [XmlRpcMethod("metaWeblog.newPost")]
        public string newPost(string blogid, string username, string password, WordpressPost content, bool publish)
        {
            // Invoke takes the C# method name and finds the XmlRpcMethod attribute on it to get
            // the remote name.
            return (string)Invoke("newPost", blogid, username, password, content, publish);
        }
    }
}
