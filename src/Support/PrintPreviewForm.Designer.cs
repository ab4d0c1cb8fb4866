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
            this.toolStripButton1 = new ToolStripButton();
            this.toolStripButton2 = new ToolStripButton();
            this.toolStripSplitButton1 = new ToolStripSplitButton();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripMenuItem5 = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripMenuItem();
            this.toolStripMenuItem7 = new ToolStripMenuItem();
            this.toolStripMenuItem8 = new ToolStripMenuItem();
            this.toolStripMenuItem9 = new ToolStripMenuItem();
            this.toolStripMenuItem10 = new ToolStripMenuItem();
            this.toolStripMenuItem11 = new ToolStripMenuItem();
            this.toolStripMenuItem12 = new ToolStripMenuItem();
            this.toolStripButton3 = new ToolStripButton();
            this.toolStripButton4 = new ToolStripButton();
            this.toolStripTextBox1 = new ToolStripTextBox();
            this.toolStripLabel1 = new ToolStripLabel();
            this.toolStripButton5 = new ToolStripButton();
            this.toolStripButton6 = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButton7 = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.mPrintPreviewControl = new PrintPreviewController();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.toolStripButton1, this.toolStripButton2, this.toolStripSplitButton1, this.toolStripSeparator3,
                this.toolStripButton3, this.toolStripButton4, this.toolStripTextBox1, this.toolStripLabel1,
                this.toolStripButton5, this.toolStripButton6, this.toolStripSeparator2, this.toolStripButton7 });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabIndex = 0;
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Text = "Print";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
            this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Text = "Page Setup";
            this.toolStripButton2.Click += new EventHandler(this.toolStripButton2_Click);
            this.toolStripSplitButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButton1.DropDownItems.AddRange(new ToolStripItem[] {
                this.toolStripMenuItem1, this.toolStripMenuItem2, this.toolStripMenuItem3, this.toolStripMenuItem4,
                this.toolStripSeparator1, this.toolStripMenuItem5, this.toolStripMenuItem6, this.toolStripMenuItem7,
                this.toolStripMenuItem8, this.toolStripMenuItem9, this.toolStripMenuItem10, this.toolStripMenuItem11,
                this.toolStripMenuItem12 });
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Text = "Zoom";
            this.toolStripSplitButton1.ButtonClick += new EventHandler(this.toolStripSplitButton1_ButtonClick);
            this.toolStripSplitButton1.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.toolStripSplitButton1_DropDownItemClicked);
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "Actual Size";
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Text = "Full Page";
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Text = "Page Width";
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Text = "Two Pages";
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Tag = 500;
            this.toolStripMenuItem5.Text = "500%";
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Tag = 200;
            this.toolStripMenuItem6.Text = "200%";
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Tag = 150;
            this.toolStripMenuItem7.Text = "150%";
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Tag = 100;
            this.toolStripMenuItem8.Text = "100%";
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Tag = 75;
            this.toolStripMenuItem9.Text = "75%";
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Tag = 50;
            this.toolStripMenuItem10.Text = "50%";
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Tag = 25;
            this.toolStripMenuItem11.Text = "25%";
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Tag = 10;
            this.toolStripMenuItem12.Text = "10%";
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Text = "|<";
            this.toolStripButton3.ToolTipText = "First Page";
            this.toolStripButton3.Click += new EventHandler(this.toolStripButton3_Click);
            this.toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Text = "<";
            this.toolStripButton4.ToolTipText = "Previous Page";
            this.toolStripButton4.Click += new EventHandler(this.toolStripButton4_Click);
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new Size(40, 25);
            this.toolStripTextBox1.Text = "1";
            this.toolStripTextBox1.KeyDown += new KeyEventHandler(this.toolStripTextBox1_KeyDown);
            this.toolStripTextBox1.Leave += new EventHandler(this.toolStripTextBox1_Leave);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Text = "/ 0";
            this.toolStripButton5.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Text = ">";
            this.toolStripButton5.ToolTipText = "Next Page";
            this.toolStripButton5.Click += new EventHandler(this.toolStripButton5_Click);
            this.toolStripButton6.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Text = ">|";
            this.toolStripButton6.ToolTipText = "Last Page";
            this.toolStripButton6.Click += new EventHandler(this.toolStripButton6_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripButton7.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Text = "Close";
            this.toolStripButton7.Click += new EventHandler(this.toolStripButton7_Click);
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
            this.toolStripButton1.Enabled = false;
            this.toolStripButton2.Enabled = false;
            this.toolStripButton7.Text = "Cancel";
        }

        private void m_PrintDocument_EndPrint(object sender, PrintEventArgs e)
        {
            if (!((PrintDocument)sender).PrintController.IsPreview)
            {
                return;
            }
            this.toolStripButton1.Enabled = true;
            this.toolStripButton2.Enabled = true;
            this.toolStripButton7.Text = "Close";
            this.UpdatePageInfo();
        }

        private void UpdatePageInfo()
        {
            this.toolStripTextBox1.Text = (this.mPrintPreviewControl.StartPage + 1).ToString();
            this.toolStripLabel1.Text = "/ " + this.mPrintPreviewControl.PageCount.ToString();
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
        private void toolStripButton1_Click(object sender, EventArgs e)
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

        private void toolStripButton2_Click(object sender, EventArgs e)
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

        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            this.toolStripSplitButton1.ShowDropDown();
        }

        private void toolStripSplitButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.toolStripMenuItem1)
            {
                this.mPrintPreviewControl.AutoZoom = false;
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.Zoom = 1.0;
            }
            else if (e.ClickedItem == this.toolStripMenuItem2)
            {
                this.mPrintPreviewControl.Columns = 1;
                this.mPrintPreviewControl.AutoZoom = true;
            }
            else if (e.ClickedItem == this.toolStripMenuItem3)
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
            else if (e.ClickedItem == this.toolStripMenuItem4)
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

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            this.ShowPage(0);
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.StartPage - 1);
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.StartPage + 1);
        }

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            this.ShowPage(this.mPrintPreviewControl.PageCount - 1);
        }

        /// <summary>
        /// Enter goes to the page number typed; a number that cannot be read puts the current one
        /// back.
        /// </summary>
        private void toolStripTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            e.SuppressKeyPress = true;
            this.toolStripTextBox1_Leave(sender, EventArgs.Empty);
        }

        private void toolStripTextBox1_Leave(object sender, EventArgs e)
        {
            int page;
            if (int.TryParse(this.toolStripTextBox1.Text, out page))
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
        private void toolStripButton7_Click(object sender, EventArgs e)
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
