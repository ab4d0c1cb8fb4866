/*
 * Builds a fixed confirmation dialog directly in the constructor. OK and Cancel carry DialogResult
 * values, so clicking either button, or pressing Enter or Escape, ends a modal ShowDialog with
 * that result. Result reads the outcome back. SetMessage can replace the default text before the
 * dialog is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// Asks the user to confirm an action that cannot be undone: OK goes ahead, Cancel keeps things
    /// as they are.
    /// </summary>
    public sealed class frmWarning : Office2007Form
    {
        private Label lblMessage;
        private Button btnOK;
        private Button btnCancel;

        public frmWarning()
        {
            lblMessage = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblMessage.Location = new Point(12, 12);
            lblMessage.Size = new Size(316, 60);
            lblMessage.Name = "lblMessage";
            lblMessage.Text = "This cannot be undone. Continue?";
            btnOK.Location = new Point(172, 80);
            btnOK.Size = new Size(75, 23);
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            // For a modal dialog, the button's DialogResult is what closes the form, so no click
            // handler is needed.
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Location = new Point(253, 80);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            ClientSize = new Size(340, 115);
            Controls.Add(lblMessage);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            // Enter maps to OK and Escape to Cancel, so the keyboard gives the same results as the
            // buttons.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmWarning";
            Text = "Warning";
            ResumeLayout(false);
        }

        /// <summary>The button the dialog was closed with.</summary>
        public DialogResult Result
        {
            // Reads the form's own DialogResult. It is DialogResult.None until a button or other
            // code sets it.
            get { return DialogResult; }
        }

        public void SetMessage(string message)
        {
            lblMessage.Text = message;
        }
    }
}
