using System;
using System.Windows.Forms;
using TalvoDex.Spinning;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// Spins a whole document: every unspun word gets its synonyms as a spin, protected words and
    /// project keywords are left alone (SpinEngine.SpinAll).
    /// </summary>
    public static class DocumentSpinner
    {
        /// <summary>
        /// True when the user declined the last spin at the warning, so the document is unchanged.
        /// </summary>
        public static bool Cancelled { get; private set; }

        public static void Spin(frmMain form, frmDocument document, Random rand)
        {
            Cancelled = false;
            if (Options.Instance.Miscellaneous.ShowWarnings)
            {
                frmWarning warning = new frmWarning();
                try
                {
                    warning.ShowDialog();
                    if (warning.DialogResult != DialogResult.OK)
                    {
                        Cancelled = true;
                        return;
                    }
                }
                finally
                {
                    warning.Dispose();
                }
            }

            // Synonyms below the minimum spin quality of the options are not used.
            string spun = SpinEngine.SpinAll(document.SpinEditor.Text, false, -1, (QualityRating)Options.Instance.Miscellaneous.MinSpinQuality, rand, Options.Instance.Miscellaneous.ProtectedWords, form.ProtectedKeywords);
            document.SpinEditor.InsertUndoMarker();
            document.SpinEditor.SelectAll();
            document.SpinEditor.SelectedText = spun;
            document.SpinEditor.Select(0, 0);
            document.SpinEditor.UpdateDirtyTextRange(0, document.SpinEditor.Text.Length);
            document.UpdateDocumentChanged(true);
        }
    }
}
