/*
 * Names the six spin file formats, each with display text from its Description attribute; the
 * first three are flat formats and the last three are spin variants.
 */
using System.ComponentModel;

namespace TalvoDex.Spinning
{
    public enum SpinFileTypes
    {
        [Description("Flat (Plain Text)")]
        PlainText,
        [Description("Flat (HTML)")]
        HTML,
        [Description("Flat (Rich Text Format)")]
        RTF,
        [Description("Spin (Plain Text)")]
        Spin_PlainText,
        [Description("Spin (HTML)")]
        Spin_HTML,
        [Description("Spin (Rich Text Format)")]
        Spin_RTF
    }
}
