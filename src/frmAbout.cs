/*
 * Builds a fixed About dialog in code. It shows the entry assembly's title and frmMain's version,
 * with one OK button that closes it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TalvoDex.Support;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// Shows the product name and version.
    /// </summary>
    public sealed class frmAbout : Office2007Form
    {
        private Label lblProduct;
        private Button btnOK;

        public frmAbout()
        {
            // The title comes from the entry assembly's AssemblyTitle attribute. Without one,
            // Application.ProductName is used for both the label and the window caption.
            object[] attributes = ExecutableLocator.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string product = attributes.Length > 0 ? ((AssemblyTitleAttribute)attributes[0]).Title : Application.ProductName;
            lblProduct = new Label();
            btnOK = new Button();
            SuspendLayout();
            lblProduct.Location = new Point(12, 12);
            lblProduct.Size = new Size(276, 40);
            lblProduct.Name = "lblProduct";
            lblProduct.Text = product + " " + frmMain.Version;
            btnOK.Location = new Point(213, 60);
            btnOK.Size = new Size(75, 23);
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            ClientSize = new Size(300, 95);
            Controls.Add(lblProduct);
            Controls.Add(btnOK);
            // OK is both the accept and the cancel button, so Enter and Escape both close the
            // dialog with DialogResult.OK.
            AcceptButton = btnOK;
            CancelButton = btnOK;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmAbout";
            Text = "About " + product;
            ResumeLayout(false);
        }
    }
}
