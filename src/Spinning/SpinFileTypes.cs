using System.ComponentModel;

namespace TalvoDex.Spinning
{
    /// <summary>
    /// Description text is the display name; Spin_ values keep spin syntax.
    /// </summary>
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

namespace TalvoDex.Spinning
{
    /// <summary>
    /// A file type with its display name, read from the Description attribute of its value.
    /// </summary>
    public sealed class SpinFileTypeInfo
    {
        public SpinFileTypes Type;
        public string Description;

        public static SpinFileTypeInfo GetInfo(SpinFileTypes type)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])typeof(SpinFileTypes).GetField(type.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return new SpinFileTypeInfo { Type = type, Description = attributes.Length > 0 ? attributes[0].Description : type.ToString() };
        }
    }
}
