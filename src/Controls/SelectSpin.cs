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
