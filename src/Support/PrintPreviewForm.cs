using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    internal sealed partial class PrintPreviewForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chains to the owner overload with null, so the window keeps its default icon.
        /// </summary>
        public PrintPreviewForm() : this(null) { }

        public PrintPreviewForm(Control owner)
        {
            InitializeComponent();
            // With no owner the default icon stays; a non-null owner must sit on a form, since
            // FindForm's result is used without a check.
            if (owner != null)
            {
                Icon = owner.FindForm().Icon;
            }
        }

        public PrintDocument Document
        {
            get
            {
                return m_PrintDocument;
            }
            set
            {
                // Unhooks the old document before swapping, so it stops raising BeginPrint and
                // EndPrint into this form after being replaced.
                if (m_PrintDocument != null)
                {
                    m_PrintDocument.BeginPrint -= new PrintEventHandler(m_PrintDocument_BeginPrint);
                    m_PrintDocument.EndPrint -= new PrintEventHandler(m_PrintDocument_EndPrint);
                }
                m_PrintDocument = value;
                if (m_PrintDocument != null)
                {
                    m_PrintDocument.BeginPrint += new PrintEventHandler(m_PrintDocument_BeginPrint);
                    m_PrintDocument.EndPrint += new PrintEventHandler(m_PrintDocument_EndPrint);
                }

                // While hidden, the preview control is not fed the document; OnShown does that, so
                // setting Document before Show renders only once.
                if (Visible)
                {
                    mPrintPreviewControl.Document = Document;
                }
            }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // Pushes the document here rather than in the constructor so the preview builds pages
            // only once the window is on screen.
            mPrintPreviewControl.Document = Document;
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // The base call runs FormClosing handlers first, so e.Cancel reflects any handler that
            // vetoed the close.
            base.OnFormClosing(e);
            // Page generation is stopped only when the close will go ahead; a cancelled close
            // leaves rendering running.
            if (mPrintPreviewControl.IsRendering && !e.Cancel)
            {
                mPrintPreviewControl.StopPageGeneration();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Private
        private PrintDocument m_PrintDocument;
        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private PrintPreviewController mPrintPreviewControl;
        private ToolStripSplitButton toolStripSplitButton1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private ToolStripTextBox toolStripTextBox1;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton toolStripButton5;
        private ToolStripButton toolStripButton6;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButton7;
        private ToolStripSeparator toolStripSeparator3;
        #endregion
    }
}
