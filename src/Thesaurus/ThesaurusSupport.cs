using System;
using System.Net.NetworkInformation;

namespace TalvoDex.Thesaurus
{
    /// <summary>
    /// The form in which the main thesaurus keys its words and compares synonyms.
    /// </summary>
    public static class WordUtil
    {
        /// <summary>
        /// The word trimmed and in lower case, so that the differently cased or padded forms of a
        /// word find the same entry.
        /// </summary>
        public static string CleanMorphedWord(string word)
        {
            if (word == null)
                return null;
            return word.Trim().ToLowerInvariant();
        }
    }
}

namespace TalvoDex
{
    /// <summary>
    /// Whether the machine has a network connection, checked before a thesaurus download.
    /// </summary>
    public static class InternetTest
    {
        public static bool IsConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}

namespace TalvoDex.Logging
{
    /// <summary>
    /// Text of an exception for the log.
    /// </summary>
    public static class ScLog
    {
        /// <summary>
        /// The exception's type and message, and those of its inner exceptions, each on its own
        /// line.
        /// </summary>
        public static string ProcessException(Exception ex)
        {
            string text = "";
            for (Exception e = ex; e != null; e = e.InnerException)
                text += Environment.NewLine + e.GetType().FullName + ": " + e.Message;
            return text;
        }
    }
}
