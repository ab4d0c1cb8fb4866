namespace TalvoDex.Spinning
{
    /// <summary>
    /// Which characters the spinner takes as part of a word.
    /// </summary>
    public static class CustomSpinChars
    {
        public static bool SpinWord(char c)
        {
            return char.IsLetterOrDigit(c);
        }

        public static bool SpinLetter(char c)
        {
            return char.IsLetter(c);
        }
    }
}

namespace TalvoDex.Controls
{
    /// <summary>
    /// Markers around a selected spin that are stripped before spin text is parsed.
    /// </summary>
    public static class SelectSpin
    {
        public static string REPLACER_OPEN { get { return "%%SC$SELECTOPEN$SC%%"; } }
        public static string REPLACER_CLOSE { get { return "%%SC$SELECTCLOSE$SC%%"; } }
        public static string REPLACER_COMPLETE { get { return "%%SC$SELECTED$SC%%"; } }
    }
}
