using System;
using System.Drawing;
using System.Drawing.Printing;
using TalvoDex.Controls;

namespace TalvoDex.Support
{
    /// <summary>
    /// Prints the text of an editor in its font, page after page inside the margins, with a header
    /// line above and a footer line below the text area of each page.
    /// </summary>
    public sealed class RichTextPrintDocument : PrintDocument
    {
        private readonly RichTextBoxX editor;
        private string text = "";
        private int position;

        public RichTextPrintDocument(RichTextBoxX editor)
        {
            this.editor = editor;
        }

        public string HeaderText { get; set; }

        public string FooterText { get; set; }

        /// <summary>
        /// Takes over the stored printer settings: margins in hundredths of an inch, the paper size
        /// and source by name (a name the printer does not have leaves its default) and the
        /// orientation.
        /// </summary>
        public void CopyPageSettings(int marginTop, int marginBottom, int marginLeft, int marginRight, string paperSize, string paperSource, bool landscape)
        {
            this.DefaultPageSettings.Margins = new Margins(marginLeft, marginRight, marginTop, marginBottom);
            this.DefaultPageSettings.Landscape = landscape;
            foreach (PaperSize size in this.PrinterSettings.PaperSizes)
            {
                if (size.PaperName == paperSize)
                {
                    this.DefaultPageSettings.PaperSize = size;
                }
            }
            foreach (PaperSource source in this.PrinterSettings.PaperSources)
            {
                if (source.SourceName == paperSource)
                {
                    this.DefaultPageSettings.PaperSource = source;
                }
            }
        }

        /// <summary>
        /// Gives back the page settings, with any change made in the page setup or preview, for
        /// storing.
        /// </summary>
        public void CopyPageSettings(out int marginTop, out int marginBottom, out int marginLeft, out int marginRight, out string paperSize, out string paperSource, out bool landscape)
        {
            marginTop = this.DefaultPageSettings.Margins.Top;
            marginBottom = this.DefaultPageSettings.Margins.Bottom;
            marginLeft = this.DefaultPageSettings.Margins.Left;
            marginRight = this.DefaultPageSettings.Margins.Right;
            paperSize = this.DefaultPageSettings.PaperSize.PaperName;
            paperSource = this.DefaultPageSettings.PaperSource.SourceName;
            landscape = this.DefaultPageSettings.Landscape;
        }

        /// <summary>
        /// Each print run, preview or printer, starts again from the editor's current text.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            this.text = this.editor.Text;
            this.position = 0;
        }

        /// <summary>
        /// Mono's preview draws each page on a bitmap of the paper's portrait size, so a landscape
        /// page is previewed on the paper turned, in its own orientation.
        /// </summary>
        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
            PageSettings page = e.PageSettings;
            if (page.Landscape && this.PrintController.IsPreview)
            {
                page.PaperSize = new PaperSize(page.PaperSize.PaperName, page.PaperSize.Height, page.PaperSize.Width);
                page.Landscape = false;
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (e.Cancel)
            {
                return;
            }

            Graphics graphics = e.Graphics;
            Rectangle area = e.MarginBounds;
            Font font = this.editor.Font;
            float lineHeight = font.GetHeight(graphics);
            // Mono's printer graphics draws text in points but lays out and clips it in hundredths
            // of an inch, so text for a printer is scaled to points and not clipped. The graphics
            // serves every page, so the scale is set afresh.
            StringFormatFlags noClip = 0;
            if (Type.GetType("Mono.Runtime") != null && !this.PrintController.IsPreview)
            {
                graphics.ResetTransform();
                graphics.ScaleTransform(0.72f, 0.72f);
                noClip = StringFormatFlags.NoClip;
            }

            using (Brush brush = new SolidBrush(Color.Black))
            using (StringFormat line = new StringFormat(StringFormatFlags.NoWrap | noClip))
            {
                if (!string.IsNullOrEmpty(this.HeaderText))
                {
                    graphics.DrawString(this.HeaderText, font, brush, new RectangleF(area.Left, area.Top - 2 * lineHeight, area.Width, lineHeight), line);
                }
                if (!string.IsNullOrEmpty(this.FooterText))
                {
                    graphics.DrawString(this.FooterText, font, brush, new RectangleF(area.Left, area.Bottom + lineHeight, area.Width, lineHeight), line);
                }

                // LineLimit keeps a line that would be cut at the bottom for the next page, so
                // charactersFitted ends on a whole line.
                using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit | noClip))
                {
                    string rest = this.text.Substring(this.position);
                    int charactersFitted;
                    int linesFilled;
                    graphics.MeasureString(rest, font, area.Size, format, out charactersFitted, out linesFilled);
                    // A page always takes at least one character, so printing ends.
                    if (charactersFitted <= 0 && rest.Length > 0)
                    {
                        charactersFitted = 1;
                    }
                    graphics.DrawString(rest.Substring(0, charactersFitted), font, brush, area, format);
                    this.position += charactersFitted;
                }
            }

            e.HasMorePages = this.position < this.text.Length;
        }
    }
}
