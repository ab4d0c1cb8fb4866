/*
 * Shows a small dialog that asks for a link address and builds the HTML anchor markup from it with
 * GetHyperlinkText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Spinning;

namespace TalvoDex
{
    /// <summary>
    /// Asks for the address of a hyperlink. OK closes with DialogResult.OK; the document then wraps
    /// its selected text in an HTML link to that address.
    /// </summary>
    public sealed class frmHyperLink : Office2007Form
    {
        private Label lblAddress;
        private TextBox txtAddress;
        private Button btnOK;
        private Button btnCancel;

        public frmHyperLink()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblAddress = new Label();
            this.txtAddress = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblAddress.AutoSize = true;
            this.lblAddress.Location = new Point(12, 15);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Text = "Address:";
            this.txtAddress.Location = new Point(70, 12);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new Size(300, 20);
            this.txtAddress.TabIndex = 0;
            this.txtAddress.Text = SpinEngine.HTTP_MARKER;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(214, 44);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(295, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(382, 79);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frmHyperLink";
            this.Text = "Hyperlink";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The link markup that replaces the selected text, for example
        /// &lt;a href="http://example.com"&gt;text&lt;/a&gt;.
        /// </summary>
        public string GetHyperlinkText(string text)
        {
            return "<a href=\"" + this.txtAddress.Text.Trim() + "\">" + text + "</a>";
        }
    }
}
