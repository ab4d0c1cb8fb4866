using System.Drawing;

namespace TalvoDex
{
    /// <summary>
    /// The colours of the part-of-speech tag icons, by the first letter of the tag.
    /// </summary>
    internal static class Colors
    {
        public static readonly Color NounPOSTagColor = Color.LightSkyBlue;
        public static readonly Color AdverbPOSTagColor = Color.Khaki;
        public static readonly Color VerbPOSTagColor = Color.LightGreen;
        public static readonly Color AdjectivePOSTagColor = Color.Plum;
        public static readonly Color PronounPOSTagColor = Color.LightSalmon;
        public static readonly Color JunctionalPOSTagColor = Color.LightGray;
        public static readonly Color ExtraPOSTagColor = Color.WhiteSmoke;
        public static readonly Color POSTagEndColor = Color.White;
    }

    internal static class Maths
    {
        /// <summary>The middle point of a rectangle.</summary>
        public static PointF GetCenter(Rectangle r)
        {
            return new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f);
        }
    }
}
