/*
 * Shows a print preview of a PrintDocument in its own form. The Document property keeps BeginPrint
 * and EndPrint handlers on whichever document is current, and the preview control gets that
 * document when the form is shown, or at once if the form is already visible. On closing, page
 * generation still in progress is stopped unless the close was cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    internal sealed partial class PrintPreviewForm : System.Windows.Forms.Form
    {
        public PrintPreviewForm() : this(null) { }

        /// <summary>
        /// owner may be null; if one is given, the form takes the icon of the form that contains
        /// it.
        /// </summary>
        public PrintPreviewForm(Control owner)
        {
            InitializeComponent();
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
                // Unhooking from the previous document first keeps the form's handlers from firing
                // for a document it no longer shows, and from being added twice when the same
                // document is assigned again.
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

                // Before the form is shown, the control is left alone; OnShown hands it the
                // document then.
                if (Visible)
                {
                    mPrintPreviewControl.Document = Document;
                }
            }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            mPrintPreviewControl.Document = Document;
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // base.OnFormClosing raises FormClosing, so e.Cancel already holds any handler's veto
            // here, and rendering keeps going when the close was refused.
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
        /// <summary>
        /// Backing field of Document; null until one is assigned.
        /// </summary>
        private PrintDocument m_PrintDocument;
        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton printButton;
        private ToolStripButton pageSetupButton;
        /// <summary>
        /// Shows the pages; it receives Document only once the form is visible.
        /// </summary>
        private PrintPreviewController mPrintPreviewControl;
        private ToolStripSplitButton zoomButton;
        private ToolStripMenuItem actualSizeItem;
        private ToolStripMenuItem fullPageItem;
        private ToolStripMenuItem pageWidthItem;
        private ToolStripMenuItem twoPagesItem;
        private ToolStripSeparator zoomSeparator;
        private ToolStripMenuItem zoom500Item;
        private ToolStripMenuItem zoom200Item;
        private ToolStripMenuItem zoom150Item;
        private ToolStripMenuItem zoom100Item;
        private ToolStripMenuItem zoom75Item;
        private ToolStripMenuItem zoom50Item;
        private ToolStripMenuItem zoom25Item;
        private ToolStripMenuItem zoom10Item;
        private ToolStripButton firstPageButton;
        private ToolStripButton previousPageButton;
        private ToolStripTextBox pageNumberBox;
        private ToolStripLabel pageCountLabel;
        private ToolStripButton nextPageButton;
        private ToolStripButton lastPageButton;
        private ToolStripSeparator closeSeparator;
        private ToolStripButton closeButton;
        private ToolStripSeparator navigationSeparator;
        #endregion
    }
}
