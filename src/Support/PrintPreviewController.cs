using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    /// <summary>
    /// The preview pane of PrintPreviewForm. It follows its document's preview runs, so the form can
    /// tell whether pages are still being generated, stop that, and show the page count.
    /// </summary>
    internal sealed class PrintPreviewController : PrintPreviewControl
    {
        private bool isRendering;
        private bool stopRequested;
        private int pageCount;

        public bool IsRendering
        {
            get { return this.isRendering; }
        }

        /// <summary>The number of pages the last preview run generated.</summary>
        public int PageCount
        {
            get { return this.pageCount; }
        }

        public new PrintDocument Document
        {
            get
            {
                return base.Document;
            }
            set
            {
                if (base.Document != null)
                {
                    base.Document.BeginPrint -= new PrintEventHandler(this.Document_BeginPrint);
                    base.Document.PrintPage -= new PrintPageEventHandler(this.Document_PrintPage);
                    base.Document.EndPrint -= new PrintEventHandler(this.Document_EndPrint);
                }
                if (value != null)
                {
                    value.BeginPrint += new PrintEventHandler(this.Document_BeginPrint);
                    value.PrintPage += new PrintPageEventHandler(this.Document_PrintPage);
                    value.EndPrint += new PrintEventHandler(this.Document_EndPrint);
                }
                base.Document = value;
            }
        }

        /// <summary>
        /// The page being generated is the last one: the run is cancelled at its next page.
        /// </summary>
        public void StopPageGeneration()
        {
            if (this.isRendering)
            {
                this.stopRequested = true;
            }
        }

        private void Document_BeginPrint(object sender, PrintEventArgs e)
        {
            if (!((PrintDocument)sender).PrintController.IsPreview)
            {
                return;
            }
            this.isRendering = true;
            this.stopRequested = false;
            this.pageCount = 0;
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (!this.isRendering)
            {
                return;
            }
            if (this.stopRequested)
            {
                e.Cancel = true;
                e.HasMorePages = false;
                return;
            }
            this.pageCount++;
        }

        private void Document_EndPrint(object sender, PrintEventArgs e)
        {
            if (!this.isRendering)
            {
                return;
            }
            this.isRendering = false;
            this.stopRequested = false;
        }
    }
}
