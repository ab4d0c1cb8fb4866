using System;
using System.Drawing;
using System.Text;

namespace TalvoDex
{
    /// <summary>
    /// What a document window shows: the editable spin text, the original text with the spin
    /// syntax removed, or one spun copy. docCommandEditor parses its CommandParameter by these names.
    /// </summary>
    public enum DocumentViewModes
    {
        SpinEditor,
        OriginalView,
        SpinView
    }

    /// <summary>
    /// How a preview view is shown: as text, as its HTML markup, or rendered in the browser control.
    /// </summary>
    public enum DocumentFormats
    {
        Text,
        RawHtml,
        WebBrowser
    }

    /// <summary>
    /// The editing commands a document relays to the main window's side text boxes when its editor
    /// does not have the focus.
    /// </summary>
    public enum EditorCommands
    {
        Cut,
        Copy,
        Paste,
        SelectAll,
        Undo,
        Redo
    }

    /// <summary>
    /// The RTF colours of the highlighting and the colour codes that point into them. The colours
    /// are those of ColorOptions; each code is a \cf control word with its delimiting space.
    /// </summary>
    public static class SyntaxHighlights
    {
        /// <summary>
        /// The entries of the colour table, in table order. Entry 0 is the one the table already had
        /// (see GetColorTable), so Normal is \cf1.
        /// </summary>
        public enum ColorCommandItem
        {
            Normal = 1,
            Nosyn = 2,
            Spelling = 3,
            HTML = 4,
            Level1 = 5,
            Level2 = 6,
            Level3 = 7,
            Level4 = 8,
            Tag = 9,
            Protect = 10
        }

        public static string GetColor(ColorCommandItem item)
        {
            return "\\cf" + ((int)item).ToString() + " ";
        }

        /// <summary>
        /// Spin groups nested deeper than the fourth level take the level colours again from the
        /// first.
        /// </summary>
        public static string GetLevelColor(int level)
        {
            if (level < 1)
                return GetColor(ColorCommandItem.Normal);

            return GetColor(ColorCommandItem.Level1 + ((level - 1) % 4));
        }

        /// <summary>
        /// The colour table from its first \blue on, the part ReplaceColorTable puts in place of the same
        /// part of the table an RTF already has: it closes entry 0 and adds the highlight colours.
        /// </summary>
        public static string GetColorTable()
        {
            ColorOptions colors = Options.Instance.Colors;
            Color[] table = new Color[] { colors.NormalText, colors.NoSynonymFoundText, colors.NoSpellingFoundText, colors.HTMLTagText,
                colors.SpinLevel1Text, colors.SpinLevel2Text, colors.SpinLevel3Text, colors.SpinLevel4Text, colors.TagText, colors.Protect };

            StringBuilder colorTable = new StringBuilder("\\blue0;");
            foreach (Color color in table)
            {
                colorTable.Append("\\red" + color.R.ToString() + "\\green" + color.G.ToString() + "\\blue" + color.B.ToString() + ";");
            }
            colorTable.Append("}");
            return colorTable.ToString();
        }
    }

    /// <summary>
    /// The highlighting helpers of the document window that have no other home.
    /// </summary>
    public static partial class Utilities
    {
        /// <summary>
        /// The colour that follows the end of a spin group, link or tag: the colour of the group
        /// around it, one level out, or the HTML colour when it sits inside an HTML tag.
        /// </summary>
        public static string GetColor(int level, bool nested)
        {
            if (nested)
                return SyntaxHighlights.GetColor(SyntaxHighlights.ColorCommandItem.HTML);

            return SyntaxHighlights.GetLevelColor(level - 1);
        }

        public static string GetRtfColor()
        {
            return SyntaxHighlights.GetColorTable();
        }
    }
}
