using System;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    /// <summary>
    /// The page setup of the main window: the stored printer settings go into the dialog, and what
    /// the user accepts is stored again.
    /// </summary>
    public static class PrintDialogs
    {
        public static void PageSetup(frmMain owner)
        {
            PrinterOptions printer = Options.Instance.Printer;
            RichTextPrintDocument document = new RichTextPrintDocument(null);
            try
            {
                document.CopyPageSettings(printer.MarginTop, printer.MarginBottom, printer.MarginLeft, printer.MarginRight, printer.PaperSize, printer.PaperSource, printer.Landscape);
                using (PageSetupDialog dialog = new PageSetupDialog())
                {
                    dialog.Document = document;
                    if (dialog.ShowDialog(owner) == DialogResult.OK)
                    {
                        document.CopyPageSettings(out printer.MarginTop, out printer.MarginBottom, out printer.MarginLeft, out printer.MarginRight, out printer.PaperSize, out printer.PaperSource, out printer.Landscape);
                    }
                }
            }
            finally
            {
                document.Dispose();
            }
        }
    }
}
