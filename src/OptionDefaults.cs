using System.Drawing;

namespace TalvoDex
{
    /// <summary>
    /// The default editor colours that ColorOptions.RestoreDefaults sets.
    /// </summary>
    internal static class Root
    {
        public static Color DefaultEditorNormalTextColor { get { return Color.Black; } }
        public static Color DefaultEditorNoSynonymFoundTextColor { get { return Color.DimGray; } }
        public static Color DefaultEditorNoSpellingFoundTextColor { get { return Color.Red; } }
        public static Color DefaultEditorHTMLTagTextColor { get { return Color.Gray; } }
        public static Color DefaultEditorSpinLevel1TextColor { get { return Color.Blue; } }
        public static Color DefaultEditorSpinLevel2TextColor { get { return Color.Green; } }
        public static Color DefaultEditorSpinLevel3TextColor { get { return Color.DarkOrange; } }
        public static Color DefaultEditorSpinLevel4TextColor { get { return Color.Purple; } }
        public static Color DefaultEditorTagTextColor { get { return Color.Teal; } }
        public static Color DefaultEditorProtectTextColor { get { return Color.Brown; } }
    }

    /// <summary>
    /// Default layouts of the bars and the quick access toolbar; empty keeps the layout the
    /// window is built with.
    /// </summary>
    internal static class Res
    {
        internal static class Strings
        {
            internal const string DefaultBarLayout = "";
            internal const string DefaultQATLayout = "";
        }
    }
}
