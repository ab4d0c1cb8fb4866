using System;
using System.Text;
using TalvoDex.Support;

namespace TalvoDex
{
    public static class CaseTools
    {
        public static string Map(string source, string str)
        {
            // Null strings or strings of one char or less come back unchanged, since a single
            // letter gives no case pattern.
            if (source == null || str == null || source.Length <= 1 || str.Length <= 1)
                return str;

            string[] SplitSource = source.Split(null);
            string[] SplitStr = str.Split(null);
            bool blnNoCase = false;

            foreach (string s in SplitStr)
            {
                if (s.Length > 1)
                {
                    // A word whose tail is the same in lower and upper case has no letters to read
                    // case from, so the whole mapping is skipped.
                    if (s.Substring(1).ToLower() == s.Substring(1) && s.Substring(1).ToUpper() == s.Substring(1))
                    {
                        blnNoCase = true;
                    }
                }
            }

            if (blnNoCase)
                return str; // Can't tell

            // If source text is lowercase
            if (source.ToLower() == source)
            {
                return str.ToLower();
            }

            // If source text is Capitalized
            if (char.ToUpper(source[0]) == source[0] && source.Substring(1).ToLower() == source.Substring(1))
            {
                return (char.ToUpper(str[0]) + str.Substring(1).ToLower());
            }

            // If source text is UPPERCASE and longer than three chars and text is a single word, return UPPERCASE
            if (source.ToUpper() == source && source.Length > 3 && SplitStr.Length <= 1)
            {
                return str.ToUpper();
            }

            bool blnAllUp = true;
            // If all words in source text are Capitalized, return Capitalized words
            foreach (string s in SplitSource)
            {
                if (s.Length > 1)
                {
                    if (char.ToUpper(s[0]) != s[0] || s.Substring(1).ToLower() != s.Substring(1))
                        blnAllUp = false;
                }
            }

            // If source text is UPPERCASE and text has two or more words, return Capitalized words
            if (source.ToUpper() == source && source.Length > 1 && SplitStr.Length > 1)
            {
                blnAllUp = true;
            }

            if (blnAllUp)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string s in SplitStr)
                {
                    if (s.Length > 0)
                        sb.Append(char.ToUpper(s[0]) + s.Substring(1).ToLower() + ResourceStrings.GetLocalizedString(38721));
                }
                // Trim removes the separator added after the last word.
                return Convert.ToString(sb).Trim();
            }
            return str;
        }
    }
}
