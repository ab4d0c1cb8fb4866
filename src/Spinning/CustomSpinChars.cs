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
