using System.Drawing;

namespace TalvoDex
{
    /// <summary>
    /// The default editor colours that ColorOptions.RestoreDefaults sets.
    /// </summary>
    internal static class EditorColorDefaults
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
    /// Default layouts of the bars and the quick access toolbar: the layout the main window is
    /// built with, in the control suite stand-in's layout format.
    /// </summary>
    internal static class LayoutDefaults
    {
        internal const string DefaultBarLayout = "bars:Bar01=1,0,0;Bar02=1,0,-1;Bar03=1,1,0;Bar04=1,0,0";
        internal const string DefaultQATLayout = "qat:ButtonItem01,ButtonItem48,ButtonItem02,ButtonItem15";
    }
}
