using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TalvoDex
{
    /// <summary>
    /// Names and texts of the main window: the control names and command parameters that the option
    /// handlers switch on, and the plain texts of tooltips and log lines.
    /// </summary>
    public static partial class Strings
    {
        // Names of the colour pickers on the view tab (ColorPickerDropDown.Name).
        public const string ColorBoxNormalText = "ColorBoxColorDefault";
        public const string ColorBoxNoSynonym = "ColorBoxPunctuation";
        public const string ColorBoxNoSpelling = "ColorBoxBrackets";
        public const string ColorBoxHtmlTag = "ColorBoxCharacters";
        public const string ColorBoxSpinLevel1 = "ColorBoxPlaceholders";
        public const string ColorBoxSpinLevel2 = "ColorBoxConditionals";
        public const string ColorBoxSpinLevel3 = "ColorBoxMarkup";
        public const string ColorBoxSpinLevel4 = "ColorBoxPragma";
        public const string ColorBoxTag = "ColorBoxComment";
        public const string ColorBoxProtected = "ColorBoxCustom";

        // Command parameters of the option toggle buttons.
        public const string SettingsShowQuality = "SettingsAutoChecked";
        public const string SettingsShowFavorites = "SettingsAutoFavorites";
        public const string SettingsSkipNonSynonyms = "SettingsSkipSelectedWords";
        public const string SettingsShowWarnings = "SettingsShowWarningsOnClose";
        public const string SettingsAutoUpdate = "SettingsAutoUpdate";
        public const string SettingsAutolearn = "SettingsAutolearn";
        public const string SettingsShowProject = "SettingsShowProject";
        public const string SettingsDisableColoring = "SettingsColoring";

        // Names of the editor font combos (ComboBoxItem.Name).
        public const string FontEditorFonts = "FontEditorFonts";
        public const string FontEditorFontsSize = "FontEditorFontsSize";

        // Tooltip texts.
        public static string ColorRGB { get { return "RGB "; } }
        public static string ColorHex { get { return ", "; } }
        public static string ColorInfo { get { return ""; } }
        public static string ClickItem { get { return "Click to "; } }
        public static string Enable { get { return "enable"; } }
        public static string Disable { get { return "disable"; } }
        public static string Item { get { return " this option."; } }

        // Density report and thesaurus update texts.
        public static string DensityFormat { get { return "0.00"; } }
        public static string DensityCalculated { get { return "Keyword density calculated for {0}"; } }
        public static string UpdateSuccess { get { return "Thesaurus updated: "; } }
        public static string UpdateStats { get { return " updates applied"; } }
        public static string UpdateFail { get { return "Thesaurus update failed"; } }
        public static string UpdateResult { get { return "Thesaurus update check finished"; } }

        /// <summary>
        /// The text on one line: every line break becomes a space, and the ends are trimmed (the
        /// form the user thesaurus keys its words by).
        /// </summary>
        public static string SingleLine(string text)
        {
            if (text == null)
                return null;
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Trim();
        }
    }

    /// <summary>
    /// Display texts of the main window grouped as the option sections are.
    /// </summary>
    public static class LocalizationHelper
    {
        private static readonly CultureTexts culture = new CultureTexts();

        public static CultureTexts Culture { get { return culture; } }

        public sealed class CultureTexts
        {
            public readonly MiscellaneousTexts Miscellaneous = new MiscellaneousTexts();
        }

        public sealed class MiscellaneousTexts
        {
            /// <summary>Format of a minimum-quality entry; {0} is the rating name.</summary>
            public string QualityRatings = "{0}";
        }
    }

    /// <summary>
    /// The application's colour style and tint.
    /// </summary>
    public static class ThemeManager
    {
        public static void SetAppStyles(eStyle style)
        {
            StyleManager.Style = style;
        }

        public static void SetTintStyles(Color tint)
        {
            StyleManager.ColorTint = tint;
        }
    }

    /// <summary>
    /// The tint preview of the style colour picker: the style the preview starts from, and the tint
    /// shown while the mouse moves over the palette.
    /// </summary>
    public static class ColorPreview
    {
        public static eStyle Target
        {
            get { return StyleManager.Style; }
        }

        public static void Show(Color color)
        {
            ThemeManager.SetTintStyles(color);
        }
    }

    /// <summary>
    /// Shows a tool window (search, replace) beside the main window without blocking it.
    /// </summary>
    public static class Forms
    {
        public static void ShowAsPopUp(Form form, BaseItem item, bool topMost)
        {
            form.TopMost = topMost;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Show();
        }
    }

    public static class Collections
    {
        /// <summary>
        /// A table with one row per pair; the columns are named Key and Value unless names are given.
        /// </summary>
        public static DataTable ToDataTable(List<KeyValuePair<string, float>> pairs, string[] columnNames)
        {
            DataTable table = new DataTable();
            table.Columns.Add(columnNames != null ? columnNames[0] : "Key", typeof(string));
            table.Columns.Add(columnNames != null ? columnNames[1] : "Value", typeof(float));
            foreach (KeyValuePair<string, float> pair in pairs)
                table.Rows.Add(pair.Key, pair.Value);
            return table;
        }
    }

    public static class Sorting
    {
        /// <summary>
        /// The pairs of the dictionary ordered by ascending value.
        /// </summary>
        public static List<KeyValuePair<string, float>> ConvertToListByValue(Dictionary<string, float> values)
        {
            List<KeyValuePair<string, float>> list = new List<KeyValuePair<string, float>>(values);
            list.Sort(delegate(KeyValuePair<string, float> one, KeyValuePair<string, float> two) { return one.Value.CompareTo(two.Value); });
            return list;
        }
    }

    public static class WaitCursor
    {
        /// <summary>
        /// Shows the wait cursor until the application next waits for input.
        /// </summary>
        public static void BeginWaitCursor(frmMain form)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
    }

    public static class UI
    {
        /// <summary>
        /// Asks whether the style goes to the whole document (true) or only to the selection.
        /// </summary>
        public static bool ShowApplyDialog(frmMain form)
        {
            return MessageBox.Show(form, "Apply to the whole document?", form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }

    /// <summary>
    /// Whether the export profiles can export or rebuild a document of a project.
    /// </summary>
    public static class Importer
    {
        /// <summary>
        /// True when a profile exports copies for the project (its entry for the project, or the
        /// profile's default when it has none).
        /// </summary>
        public static bool CanExportFile(List<ExportProfileOptions> profiles, Guid project)
        {
            foreach (ExportProfileOptions profile in profiles)
            {
                ExportProfileProjectOptions copies = profile.ProjectCopies.Find(delegate(ExportProfileProjectOptions c) { return c.ProjectGuid == project; });
                if (copies != null ? copies.Enabled : profile.DefaultEnable)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when a profile holds an entry for the project.
        /// </summary>
        public static bool CanRebuildFile(List<ExportProfileOptions> profiles, Guid project)
        {
            return profiles.Exists(delegate(ExportProfileOptions p) { return p.ProjectCopies.Exists(delegate(ExportProfileProjectOptions c) { return c.ProjectGuid == project; }); });
        }
    }
}
