using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    internal sealed partial class PrintPreviewForm
    {
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStrip = new ToolStrip();
            this.printButton = new ToolStripButton();
            this.pageSetupButton = new ToolStripButton();
            this.zoomButton = new ToolStripSplitButton();
            this.actualSizeItem = new ToolStripMenuItem();
            this.fullPageItem = new ToolStripMenuItem();
            this.pageWidthItem = new ToolStripMenuItem();
            this.twoPagesItem = new ToolStripMenuItem();
            this.zoomSeparator = new ToolStripSeparator();
            this.zoom500Item = new ToolStripMenuItem();
            this.zoom200Item = new ToolStripMenuItem();
            this.zoom150Item = new ToolStripMenuItem();
            this.zoom100Item = new ToolStripMenuItem();
            this.zoom75Item = new ToolStripMenuItem();
            this.zoom50Item = new ToolStripMenuItem();
            this.zoom25Item = new ToolStripMenuItem();
            this.zoom10Item = new ToolStripMenuItem();
            this.firstPageButton = new ToolStripButton();
            this.previousPageButton = new ToolStripButton();
            this.pageNumberBox = new ToolStripTextBox();
            this.pageCountLabel = new ToolStripLabel();
            this.nextPageButton = new ToolStripButton();
            this.lastPageButton = new ToolStripButton();
            this.closeSeparator = new ToolStripSeparator();
            this.closeButton = new ToolStripButton();
            this.navigationSeparator = new ToolStripSeparator();
            this.mPrintPreviewControl = new PrintPreviewController();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.printButton, this.pageSetupButton, this.zoomButton, this.navigationSeparator,
                this.firstPageButton, this.previousPageButton, this.pageNumberBox, this.pageCountLabel,
                this.nextPageButton, this.lastPageButton, this.closeSeparator, this.closeButton });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabIndex = 0;
            this.printButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.printButton.Name = "toolStripButton1";
            this.printButton.Text = "Print";
            this.printButton.Click += new EventHandler(this.printButton_Click);
            this.pageSetupButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.pageSetupButton.Name = "toolStripButton2";
            this.pageSetupButton.Text = "Page Setup";
            this.pageSetupButton.Click += new EventHandler(this.pageSetupButton_Click);
            this.zoomButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.zoomButton.DropDownItems.AddRange(new ToolStripItem[] {
                this.actualSizeItem, this.fullPageItem, this.pageWidthItem, this.twoPagesItem,
                this.zoomSeparator, this.zoom500Item, this.zoom200Item, this.zoom150Item,
                this.zoom100Item, this.zoom75Item, this.zoom50Item, this.zoom25Item,
                this.zoom10Item });
            this.zoomButton.Name = "toolStripSplitButton1";
            this.zoomButton.Text = "Zoom";
            this.zoomButton.ButtonClick += new EventHandler(this.zoomButton_ButtonClick);
            this.zoomButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.zoomButton_DropDownItemClicked);
            this.actualSizeItem.Name = "toolStripMenuItem1";
            this.actualSizeItem.Text = "Actual Size";
            this.fullPageItem.Name = "toolStripMenuItem2";
            this.fullPageItem.Text = "Full Page";
            this.pageWidthItem.Name = "toolStripMenuItem3";
            this.pageWidthItem.Text = "Page Width";
            this.twoPagesItem.Name = "toolStripMenuItem4";
            this.twoPagesItem.Text = "Two Pages";
            this.zoomSeparator.Name = "toolStripSeparator1";
            this.zoom500Item.Name = "toolStripMenuItem5";
            this.zoom500Item.Tag = 500;
            this.zoom500Item.Text = "500%";
            this.zoom200Item.Name = "toolStripMenuItem6";
            this.zoom200Item.Tag = 200;
            this.zoom200Item.Text = "200%";
            this.zoom150Item.Name = "toolStripMenuItem7";
            this.zoom150Item.Tag = 150;
            this.zoom150Item.Text = "150%";
            this.zoom100Item.Name = "toolStripMenuItem8";
            this.zoom100Item.Tag = 100;
            this.zoom100Item.Text = "100%";
            this.zoom75Item.Name = "toolStripMenuItem9";
            this.zoom75Item.Tag = 75;
            this.zoom75Item.Text = "75%";
            this.zoom50Item.Name = "toolStripMenuItem10";
            this.zoom50Item.Tag = 50;
            this.zoom50Item.Text = "50%";
            this.zoom25Item.Name = "toolStripMenuItem11";
            this.zoom25Item.Tag = 25;
            this.zoom25Item.Text = "25%";
            this.zoom10Item.Name = "toolStripMenuItem12";
            this.zoom10Item.Tag = 10;
            this.zoom10Item.Text = "10%";
            this.navigationSeparator.Name = "toolStripSeparator3";
            this.firstPageButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.firstPageButton.Name = "toolStripButton3";
            this.firstPageButton.Text = "|<";
            this.firstPageButton.ToolTipText = "First Page";
            this.firstPageButton.Click += new EventHandler(this.firstPageButton_Click);
            this.previousPageButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.previousPageButton.Name = "toolStripButton4";
            this.previousPageButton.Text = "<";
            this.previousPageButton.ToolTipText = "Previous Page";
            this.previousPageButton.Click += new EventHandler(this.previousPageButton_Click);
            this.pageNumberBox.Name = "toolStripTextBox1";
            this.pageNumberBox.Size = new Size(40, 25);
            this.pageNumberBox.Text = "1";
            this.pageNumberBox.KeyDown += new KeyEventHandler(this.pageNumberBox_KeyDown);
            this.pageNumberBox.Leave += new EventHandler(this.pageNumberBox_Leave);
            this.pageCountLabel.Name = "toolStripLabel1";
            this.pageCountLabel.Text = "/ 0";
            this.nextPageButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.nextPageButton.Name = "toolStripButton5";
            this.nextPageButton.Text = ">";
            this.nextPageButton.ToolTipText = "Next Page";
            this.nextPageButton.Click += new EventHandler(this.nextPageButton_Click);
            this.lastPageButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.lastPageButton.Name = "toolStripButton6";
            this.lastPageButton.Text = ">|";
            this.lastPageButton.ToolTipText = "Last Page";
            this.lastPageButton.Click += new EventHandler(this.lastPageButton_Click);
            this.closeSeparator.Name = "toolStripSeparator2";
            this.closeButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.closeButton.Name = "toolStripButton7";
            this.closeButton.Text = "Close";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.mPrintPreviewControl.AutoZoom = true;
            this.mPrintPreviewControl.Dock = DockStyle.Fill;
            this.mPrintPreviewControl.Location = new Point(0, 25);
            this.mPrintPreviewControl.Name = "mPrintPreviewControl";
            this.mPrintPreviewControl.TabIndex = 1;
            this.mPrintPreviewControl.StartPageChanged += new EventHandler(this.mPrintPreviewControl_StartPageChanged);
            this.ClientSize = new Size(720, 560);
            this.Controls.Add(this.mPrintPreviewControl);
            this.Controls.Add(this.toolStrip);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "PrintPreviewForm";
            this.Text = "Print Preview";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// While a preview run generates pages, the close button stops it and printing waits.
        /// </summary>
        private void m_PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            if (!((PrintDocument)sender).PrintController.IsPreview)
            {
                return;
            }
            this.printButton.Enabled = false;
            this.pageSetupButton.Enabled = false;
            this.closeButton.Text = "Cancel";
        }

        private void m_PrintDocument_EndPrint(object sender, PrintEventArgs e)
        {
            if (!((PrintDocument)sender).PrintController.IsPreview)
            {
                return;
            }
            this.printButton.Enabled = true;
            this.pageSetupButton.Enabled = true;
            this.closeButton.Text = "Close";
            this.UpdatePageInfo();
        }

        private void UpdatePageInfo()
        {
            this.pageNumberBox.Text = (this.mPrintPreviewControl.StartPage + 1).ToString();
            this.pageCountLabel.Text = "/ " + this.mPrintPreviewControl.PageCount.ToString();
        }

        private void ShowPage(int page)
        {
            if (page > this.mPrintPreviewControl.PageCount - 1)
            {
                page = this.mPrintPreviewControl.PageCount - 1;
            }
            if (page < 0)
            {
                page = 0;
            }
            this.mPrintPreviewControl.StartPage = page;
            this.UpdatePageInfo();
        }

        /// <summary>
        /// Prints to the printer (or file) chosen in the print dialog.
        /// </summary>
        private void printButton_Click(object sender, EventArgs e)
        {
            if (this.Document == null)
            {
                return;
            }
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = this.Document;
                dialog.AllowPrintToFile = true;
                dialog.AllowSomePages = false;
                dialog.UseEXDialog = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Mono's preview control leaves its preview controller on the document.
                    this.Document.PrintController = new StandardPrintController();
                    this.Document.Print();
                }
            }
        }

        private void pageSetupButton_Click(object sender, EventArgs e)
        {
            if (this.Document == null)
            {
                return;
            }
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = this.Document;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.mPrintPreviewControl.InvalidatePreview();
                }
            }
        }

        private void zoomButton_ButtonClick(object sender, EventArgs e)
        {
            this.zoomButton.ShowDropDown();
        }

        private void zoomButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.actualSizeItem)
            {
                this.mPrintPreviewControl.AutoZoom = false;
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.Zoom = 1.0;
            }
            else if (e.ClickedItem == this.fullPageItem)
            {
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.AutoZoom = true;
            }
            else if (e.ClickedItem == this.pageWidthItem)
            {
                // The page width in hundredths of an inch, against the pane width in pixels less a
                // border on both sides.
                int pageWidth = this.Document != null ? this.Document.DefaultPageSettings.Bounds.Width : 850;
                float dpi;
                using (Graphics graphics = this.mPrintPreviewControl.CreateGraphics())
                {
                    dpi = graphics.DpiX;
                }
                this.mPrintPreviewControl.AutoZoom = false;
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.Zoom = (this.mPrintPreviewControl.ClientSize.Width - 20) / (pageWidth / 100.0 * dpi);
            }
            else if (e.ClickedItem == this.twoPagesItem)
            {
                this.mPrintPreviewControl.Columns = 2;
                this.mPrintPreviewControl.AutoZoom = true;
            }
            else if (e.ClickedItem.Tag is int)
            {
                this.mPrintPreviewControl.AutoZoom = false;
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.Zoom = (int)e.ClickedItem.Tag / 100.0;
            }
        }

        private void firstPageButton_Click(object sender, EventArgs e)
        {
            this.ShowPage(0);
        }

        private void previousPageButton_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.StartPage - 1);
        }

        private void nextPageButton_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.StartPage + 1);
        }

        private void lastPageButton_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.PageCount - 1);
        }

        /// <summary>
        /// Enter goes to the page number typed; a number that cannot be read puts the current one
        /// back.
        /// </summary>
        private void pageNumberBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            e.SuppressKeyPress = true;
            this.pageNumberBox_Leave(sender, EventArgs.Empty);
        }

        private void pageNumberBox_Leave(object sender, EventArgs e)
        {
            int page;
            if (int.TryParse(this.pageNumberBox.Text, out page))
            {
                this.ShowPage(page - 1);
            }
            else
            {
                this.UpdatePageInfo();
            }
        }

        private void mPrintPreviewControl_StartPageChanged(object sender, EventArgs e)
        {
            this.UpdatePageInfo();
        }

        /// <summary>
        /// Stops a preview run still generating pages; otherwise closes the window.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            if (this.mPrintPreviewControl.IsRendering)
            {
                this.mPrintPreviewControl.StopPageGeneration();
                return;
            }
            this.Close();
        }
    }
}
