using System;
using System.Collections.Generic;
using System.Text;
using TalvoDex.Controls;
using TalvoDex.Thesaurus;

namespace TalvoDex.Spinning
{
    // This class does the actual spinning-related stuff.
    // It is used for searching for keywords, counting them, 
    // and counting word density.
    public static class SpinEngine
    {

        // Change font color like so: \cf2 
        public const string ESCAPED_CHARS = "\\{}";
        public const string COLOR_FORMAT = "\\cf";
        public const string HTTP_MARKER = "http://";
        public const string HTTP_ALLOWED = @"/\.%_-?:;@&$+(),=";
        public const string PARA_END = "\\par";
        public const string SENTENCE_DELIMITERS = ".!?\0\n\r\f\v|";
        public const char BRACE_OPEN = '{';
        public const char BRACE_CLOSE = '}';
        public const char TAG_OPEN = '#';
        public const char TAG_CLOSE = '#';
        public const char ESCAPE = '\\';
        public const char SPIN_START = '{';
        public const char SPIN_END = '}';
        public const char SPIN_SEPARATOR = '|';
        public const char HTML_START = '<';
        public const char HTML_END = '>';
        public const char HTML_TERMINATOR = '/';
        public const int MAX_SYN_LEN = 2;
        public const string SPIN_UNIQUE_START = "%%SC$SPINOPEN_DEPTH={0}$SC%%";
        public const string SPIN_UNIQUE_SEPARATOR = "%%SC$SPINSEP_DEPTH={0}$SC%%";
        public const string SPIN_UNIQUE_END = "%%SC$SPINEND_DEPTH={0}$SC%%";
        public const int MAX_PROTECTION_LENGTH = 100;

        // the quality of synonyms used while spinning everything
        private static QualityRating spinQuality;
        // the spin type used while generating spun content
        private static SpinType sType;
        private static SCVersion version = new SCVersion(1, 0, 0, 0, new TalvoDex.Support.ProductStrings().Caption);
        // tags and their replacements
        private static Dictionary<string, string> dictionary = null;
        private static ProtectedWordList protectedWordList = null;
        private static List<string> protectedKeywordList = null;
        // the spin found around the cursor
        private static string spinString = "";
        private static int currPos = 0;
        private static int atSpinStart = 0;
        private static int atSpinLength = 0;
        // stops the document analysis once the spin has been found
        private static bool gotSynString = false;
        // the number of words still to be left alone after a protected phrase
        private static int spinAll_wordSkip = 0;

        public static SCVersion Version
        {
            get { return version; }
            set { }
        }



        // These get called when some definite "content" has been found,
        // such as spin syntax like {like|this}.
        public delegate void SpinContentFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML);
        public delegate void HTMLContentFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isHTTP);
        public delegate void TagContentFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth);
        public delegate void WordContentFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth);


        public static string AnalyseDocumentContent(string text, bool isRtf, bool findWordsInSpin, int maxColorStrip, Random rand, SpinContentFound scf, HTMLContentFound hcf, WordContentFound wcf, TagContentFound tcf)
        {
            return AnalyseDocumentContent(new StringBuilder(text), isRtf, findWordsInSpin, maxColorStrip, rand, scf, hcf, wcf, tcf).ToString();
        }


        /// <summary>
        /// The callbacks may rewrite the builder in place and report the change in length through
        /// modLength; adding it to pos keeps the scan on the character just after the rewritten
        /// part. Spins reach the callback innermost first, because a spin is only reported when its
        /// closing brace is read. So an outer spin is handled after its inner spins have already
        /// been replaced.
        /// </summary>
        public static StringBuilder AnalyseDocumentContent(StringBuilder text, bool isRtf, bool findWordsInSpin, int maxColorStrip, Random rand, SpinContentFound scf, HTMLContentFound hcf, WordContentFound wcf, TagContentFound tcf)
        {
            if (text == null) return null;

            if (isRtf && maxColorStrip >= 0)
            {
                // The codes are removed from the highest number down. Removing \cf1 first would
                // leave a stray "0" behind wherever \cf10 appeared. The form with its trailing
                // space goes first so that the delimiting space is removed with the code.
                for (int i = maxColorStrip; i >= 0; i--)
                {
                    text.Replace(COLOR_FORMAT + i + " ", "");
                    text.Replace(COLOR_FORMAT + i, "");
                }
            }

            Stack<SpinMarker> stackOpen = new Stack<SpinMarker>();
            int pos = 0;
            // depth of the RTF groups
            int rtfBraces = 0;
            // depth of the spin syntax
            int braceOpen = 0;
            int uriOpen = -1;
            int htmlOpen = -1;
            int tagOpen = -1;
            int wordStart = -1;
            bool closingTag = false;
            bool inControlWord = false;
            // tells us whether the current character was escaped.
            bool formatEscaped = false;
            gotSynString = false;
            while (pos < text.Length && !gotSynString)
            {

                char c = text[pos];

                // An RTF group opens on an unescaped brace. Only text at group depth 1 (the
                // document body) is scanned for spins, tags, links and words.
                if (isRtf && c == BRACE_OPEN && (pos == 0 || text[pos - 1] != ESCAPE)) rtfBraces++;
                else if (rtfBraces > 0 && c == BRACE_CLOSE && pos > 0 && text[pos - 1] != ESCAPE) rtfBraces--;


                // At pos == 0 this is always set, so an RTF header such as "{\rtf1" starts out as a
                // control word. A backslash followed by one of ESCAPED_CHARS is a literal
                // character, not a control word.
                if ((isRtf && c == ESCAPE && (!inControlWord || Char.IsWhiteSpace(text[pos - 1])) && rtfBraces == 1 && pos < text.Length - 1 && ESCAPED_CHARS.IndexOf(text[pos + 1]) < 0) || pos == 0)
                {
                    inControlWord = true;
                    // A control word ends the word before it.
                    if (isRtf && wcf != null && wordStart >= 0)
                    {
                        int endWord;
                        wcf(text, isRtf, wordStart, pos, out endWord, braceOpen);
                        pos += endWord;
                        wordStart = -1;
                    }
                }
                else if (inControlWord && Char.IsWhiteSpace(text[pos - 1]))
                {
                    inControlWord = false;
                }
                else if (inControlWord && pos > 0 && text[pos - 1] == ESCAPE && ESCAPED_CHARS.IndexOf(c) >= 0)
                {
                    inControlWord = false;
                    formatEscaped = true;
                }
                if (!isRtf || (!inControlWord && rtfBraces == 1))
                {
                    if ((scf != null || (wcf != null && !findWordsInSpin)) && c == BRACE_OPEN)
                    {
                        braceOpen++;
                        int sOpen = pos;
                        // In RTF a literal brace is written as "\{", so the spin start moves back
                        // one character to include the backslash.
                        if (isRtf && ESCAPED_CHARS.IndexOf(BRACE_OPEN) >= 0) sOpen--;
                        stackOpen.Push(new SpinMarker(sOpen, formatEscaped));
                    }
                    else if (braceOpen > 0 && (c == BRACE_CLOSE || c == '\n' || (isRtf && pos < text.Length - PARA_END.Length && text.ToString(pos + 1, PARA_END.Length).ToLower() == PARA_END)))
                    {
                        // Analyse spin
                        if (scf != null)
                        {
                            int sClose = pos;
                            // The closing brace is kept inside the range. A line break that ends
                            // the spin is left outside it.
                            if (c != '\n' && c != ESCAPE) sClose++;
                            SpinMarker opened = stackOpen.Pop();
                            int modLength;
                            // braceOpen is the depth of this spin, where 1 is a top-level spin.
                            // The last argument tells the callback whether the spin sits inside a
                            // link or an HTML tag.
                            scf(text, isRtf, opened.StartPosition, sClose, out modLength, braceOpen, opened.IsEscaped, rand, uriOpen > 0 || htmlOpen > 0);
                            pos += modLength;
                        }
                        braceOpen--;
                        // A line break closes every spin still open.
                        if (braceOpen > 0 && (c == '\n' || (isRtf && pos < text.Length - PARA_END.Length && text.ToString(pos + 1, PARA_END.Length) == PARA_END)))
                        {
                            while (braceOpen > 0)
                            {
                                // Analyse spin
                                if (scf != null)
                                {
                                    int sClose = pos;
                                    if (c != '\n' && c != ESCAPE) sClose++;
                                    SpinMarker opened = stackOpen.Pop();
                                    int modLength;
                                    scf(text, isRtf, opened.StartPosition, sClose, out modLength, braceOpen, opened.IsEscaped, rand, uriOpen > 0 || htmlOpen > 0);
                                    pos += modLength;
                                }
                                braceOpen--;
                            }
                        }
                    }
                    // A '#' followed by a digit, as in "#1", does not open a tag.
                    if (tcf != null && c == TAG_OPEN && tagOpen < 0 && pos < text.Length - 1 && !char.IsDigit(text[pos + 1]))
                    {
                        tagOpen = pos;
                    }
                    else if (tagOpen >= 0 && (c == TAG_CLOSE || Char.IsWhiteSpace(c)))
                    {
                        // Analyse tag
                        int sClose = pos;
                        // A tag closed by '#' includes that '#'. A tag ended by whitespace
                        // excludes the whitespace.
                        if (c == TAG_CLOSE) sClose++;
                        int modLength;
                        tcf(text, isRtf, tagOpen, sClose, out modLength, braceOpen);
                        tagOpen = -1;
                        pos += modLength;
                    }
                    // Checking for web addresses.
                    if ((hcf != null || wcf != null) &&
                        HTTP_MARKER.StartsWith(c.ToString()) &&
                        uriOpen < 0 && htmlOpen < 0 &&
                        pos + HTTP_MARKER.Length < text.Length &&
                        text.ToString(pos, HTTP_MARKER.Length) == HTTP_MARKER)
                    {
                        uriOpen = pos;
                        pos += HTTP_MARKER.Length;
                    }
                    else if (uriOpen >= 0 && !CustomSpinChars.SpinWord(c) && HTTP_ALLOWED.IndexOf(c) < 0)
                    {
                        if (hcf != null)
                        {
                            int modLength;
                            hcf(text, isRtf, uriOpen, pos, out modLength, braceOpen, true);
                            pos += modLength;
                        }
                        uriOpen = -1;
                    }
                    // Checking for HTML tags.
                    if ((hcf != null || wcf != null) && c == HTML_START && htmlOpen < 0)
                    {
                        htmlOpen = pos;
                    }
                    else if (c == HTML_TERMINATOR && htmlOpen >= 0 && (text[pos - 1] == HTML_START || (pos < text.Length - 1 && text[pos + 1] == HTML_END)))
                    {
                        closingTag = true;
                    }
                    else if (htmlOpen >= 0 && ((c == HTML_END && closingTag) || c == '\n' || (isRtf && pos < text.Length - PARA_END.Length && text.ToString(pos + 1, PARA_END.Length).ToLower() == PARA_END)))
                    {
                        if (hcf != null)
                        {
                            int sClose = pos;
                            if (c != '\n' && c != ESCAPE) sClose++;
                            int modLength;
                            hcf(text, isRtf, htmlOpen, sClose, out modLength, braceOpen, false);
                            pos += modLength;
                        }
                        htmlOpen = -1;
                        closingTag = false;
                    }
                    // Checking for words.
                    if (wcf != null)
                    {
                        // Words are not collected inside links, HTML or tags. They are collected
                        // inside spins only when findWordsInSpin is set. A word starts at the
                        // character now at pos, which a callback above may have moved on past the
                        // markup it inserted.
                        if (wordStart < 0 && (braceOpen == 0 || findWordsInSpin) && uriOpen < 0 && htmlOpen < 0 && tagOpen < 0 && CustomSpinChars.SpinWord(text[pos]))
                        {
                            wordStart = pos;
                        }
                        else if (wordStart >= 0)
                        {
                            // Apostrophes only belong to a word between letters, like can't.
                            bool apostrophe = c == '\'' || c == '\u2019';
                            bool inWord = (braceOpen <= 0 || findWordsInSpin) && uriOpen < 0 && htmlOpen < 0 && tagOpen < 0
                                && (CustomSpinChars.SpinWord(c) || apostrophe || c == '-')
                                && (!apostrophe || (CustomSpinChars.SpinLetter(text[pos - 1]) && pos < text.Length - 1 && CustomSpinChars.SpinLetter(text[pos + 1])));
                            if (!inWord)
                            {
                                int word;
                                wcf(text, isRtf, wordStart, pos, out word, braceOpen);
                                pos += word;
                                wordStart = -1;
                            }
                        }
                    }
                }
                else if (rtfBraces != 1 && wcf != null && wordStart >= 0)
                {
                    // The word ends with the RTF group.
                    int newword;
                    wcf(text, isRtf, wordStart, pos, out newword, braceOpen);
                    pos += newword;
                    wordStart = -1;
                }
                // The escape flag applies only to the character just read.
                formatEscaped = false;

                pos++;
            }
            // A word that runs to the end of the text ends with it.
            if (wcf != null && wordStart >= 0)
            {
                int lastWord;
                wcf(text, isRtf, wordStart, text.Length, out lastWord, braceOpen);
            }
            return text;
        }


        // Gets the original content from a supplied spun text.
        public static string GetOriginalFromSpin(string text, bool isRtf)
        {
            if (isRtf)
            {
                // The selection markers are removed before parsing so that they are not read as
                // spin text.
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_COMPLETE, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_OPEN, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_CLOSE, "");
            }
            // A maximum of 8 means colour codes \cf8 down to \cf0 are stripped from RTF before the
            // scan.
            return AnalyseDocumentContent(text, isRtf, false, 8, null, OrigFromSpinSpinFound, null, null, null);
        }


        public static string GenerateSpunContent(string text, bool isRtf, Random rand, System.Collections.Generic.Dictionary<string, string> tags, SpinType spinType)
        {
            // Stored in static fields for the callbacks. Two calls to this engine must never run
            // at the same time.
            dictionary = tags;
            sType = spinType;

            if (isRtf)
            {
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_COMPLETE, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_OPEN, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_CLOSE, "");
            }
            return AnalyseDocumentContent(text, isRtf, false, 8, rand, GenerateSpunSpinFound, null, null, GenerateSpunTagFound);
        }


        #region Original From Spin
        static void OrigFromSpinSpinFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML)
        {
            string fcontent = content.ToString(startPos, endPos - startPos);

            // SpinType.Original always keeps the first option of every spin.
            string mod = SelectSpinOption(fcontent, isRtf, isFormatEscaped, rand, SpinType.Original);
            content.Replace(fcontent, mod, startPos, fcontent.Length);
            // Negative when the spin shrinks. For example, replacing "{a|bb}" (6 chars) with "a"
            // gives -5.
            modLength = mod.Length - (endPos - startPos);
        }
        #endregion


        #region Generate Spun Content
        // Replaces the spin found with one of its options.
        static void GenerateSpunSpinFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML)
        {
            string fcontent = content.ToString(startPos, endPos - startPos);

            // Make spin, replace
            string mod = SelectSpinOption(fcontent, isRtf, isFormatEscaped, rand, sType);
            content.Replace(fcontent, mod, startPos, fcontent.Length);
            modLength = mod.Length - (endPos - startPos);
        }
        #endregion

        #region Generate spun content featuring tags.
        static void GenerateSpunTagFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth)
        {
            modLength = 0;
            if (dictionary != null)
            {
                string fcontent = content.ToString(startPos, endPos - startPos);
                // Drops the leading '#', and below a trailing '#', so "#city#" and "#city" both
                // look up "city". Unknown tags stay as they are and report no length change.
                string tagIdentifier = fcontent.Substring(1, fcontent.Length - 1);
                if (tagIdentifier.EndsWith(TAG_CLOSE.ToString())) tagIdentifier = tagIdentifier.Substring(0, tagIdentifier.Length - 1);
                if (dictionary.ContainsKey(tagIdentifier))
                {
                    content.Replace(fcontent, dictionary[tagIdentifier], startPos, fcontent.Length);
                    modLength = dictionary[tagIdentifier].Length - (endPos - startPos);
                }
            }
        }
        #endregion


        #region Deep Spin

        public static string GenerateSpunContent(string text, bool isRtf, Random rand, int depth, System.Collections.Generic.Dictionary<string, string> tags, List<SpinSyntax> syntax)
        {
            // The static spinDepth keeps the wanted depth. It is compared below with the parameter
            // of the same name, which holds the depth of the spin found.
            spinDepth = depth;
            dictionary = tags;
            deepSyntax = syntax;
            
            if (isRtf)
            {
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_COMPLETE, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_OPEN, "");
                text = text.Replace(TalvoDex.Controls.SelectSpin.REPLACER_CLOSE, "");
            }
            
            text = AnalyseDocumentContent(text, isRtf, false, 8, rand, deepSpinDepthFound, null, null, GenerateSpunTagFound);
            if (syntax != null)
            {
                for (int i = 0; i < syntax.Count; i++)
                {
                    // The placeholders are swapped for the chosen syntax only after the scan. If
                    // braces or '|' were written back during the scan, outer spins would parse
                    // them again.
                    text = text.Replace(SPIN_UNIQUE_START.Replace("{0}", i.ToString()), syntax[i].OpenSyntax).Replace(SPIN_UNIQUE_SEPARATOR.Replace("{0}", i.ToString()), syntax[i].SeparatorSyntax).Replace(SPIN_UNIQUE_END.Replace("{0}", i.ToString()), syntax[i].CloseSyntax);
                }
            }
            return text;
        }
        
        // the deepest spin that keeps its syntax
        static int spinDepth = 0;
        // the type of spin syntax
        static List<SpinSyntax> deepSyntax = null;
        // Spins deeper than the wanted depth are resolved, the others
        // get marked so that their syntax can be replaced afterwards.
        static void deepSpinDepthFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML)
        {
            string fcontent = content.ToString(startPos, endPos - startPos);

            string mod = "";
            // A spin deeper than the wanted depth is resolved to a random option. A wanted depth
            // of 0 keeps every spin. Without any syntax list, every spin is resolved.
            if ((SpinEngine.spinDepth > 0 && spinDepth > SpinEngine.spinDepth) || deepSyntax == null)
            {
                mod = SelectSpinOption(fcontent, isRtf, isFormatEscaped, rand, SpinType.Random);
            }
            else
            {
                // Depth 1 maps to syntax index 0. Depths beyond the list reuse its last entry; for
                // example, with 2 syntaxes, depth 5 uses index 1.
                spinDepth--;
                if (spinDepth > deepSyntax.Count - 1) spinDepth = deepSyntax.Count - 1;
                mod = fcontent.Replace(SPIN_START.ToString(), SPIN_UNIQUE_START.Replace("{0}", spinDepth.ToString())).Replace(SPIN_SEPARATOR.ToString(), SPIN_UNIQUE_SEPARATOR.Replace("{0}", spinDepth.ToString())).Replace(SPIN_END.ToString(), SPIN_UNIQUE_END.Replace("{0}", spinDepth.ToString()));
            }
            

            content.Replace(fcontent, mod, startPos, fcontent.Length);
            modLength = mod.Length - (endPos - startPos);
        }
        #endregion


        #region Word Density Calculation
        // Contains the occurrences of given words.
        static Dictionary<string, int> words = null;
        // total words
        static int totalWords = 0;
        // Calculates word density, with the words restricted to minimum 
        // lengths of minLength.
        public static Dictionary<string, float> CalcWordDensity(string text, int minLength)
        {
            words = new Dictionary<string, int>();
            totalWords = 0;
            // Words inside spins are counted as well, so every option of a spin adds to the
            // totals.
            AnalyseDocumentContent(text, false, true, -1, null, null, null, WordDensityWordFound, null);

            Dictionary<string, float> dens = new Dictionary<string, float>();
            foreach (KeyValuePair<string, int> kvp in words)
            {
                if (kvp.Key.Length >= minLength)
                {
                    // Density is the share of all words, including the words shorter than
                    // minLength that are left out of the result. For example, 3 occurrences in 60
                    // words gives 0.05. An empty text returns an empty dictionary, so the zero
                    // total is never divided by.
                    dens.Add(kvp.Key, (float)kvp.Value / totalWords);
                }
            }
            words.Clear();
            return dens;
        }
        #endregion


        #region Word Density Analysis


        // Counts each word found.
        static void WordDensityWordFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth)
        {
            totalWords++;
            // Counting ignores case, so "Dog" and "dog" are the same key.
            string fcontent = content.ToString(startPos, endPos - startPos).ToLower();
            if (words.ContainsKey(fcontent))
            {
                words[fcontent] = words[fcontent] + 1;
            }
            else
            {
                words.Add(fcontent, 1);
            }
            modLength = 0;
        }
        #endregion


        #region Current Keyword Search
        /*
         * 
         * This looks at the text in the spun content and
         * returns the options of the spin at the current position,
         * or the word there when no spin fits.
         * 
         * */
        public static List<string> GetSynsFromSpin(string text, int cursorPos, int maxWordCount, bool includeDeeperSpin, out int spinStart, out int spinLength)
        {
            return GetSynsFromSpin(text, cursorPos, maxWordCount, includeDeeperSpin, false, out spinStart, out spinLength);
        }

        public static List<string> GetSynsFromSpin(string text, int cursorPos, int maxWordCount, bool includeDeeperSpin, bool nullOnNoSpin, out int spinStart, out int spinLength)
        {
            // A cursor equal to text.Length is allowed, meaning the end of the text.
            if (cursorPos < 0 || cursorPos > text.Length)
            {
                spinStart = 0;
                spinLength = 0;
                return null;
            }
            // find open spin
            currPos = cursorPos;
            spinString = "";
            atSpinStart = 0;
            atSpinLength = 0;
            // the fewest words in any of the options
            int minWords = 0;
            // The scan stops at the first spin that contains the cursor. Since inner spins are
            // reported first, this is the innermost such spin.
            text = AnalyseDocumentContent(text, false, false, -1, null, CurrentKeywordSearchSpinFound, null, null, null);
            gotSynString = false;
            // A trailing separator would otherwise produce an empty last option.
            if (spinString != null && spinString.EndsWith("|"))
            {
                spinString = spinString.Substring(0, spinString.Length - 1);
            }
            List<string> syns = null;
            if (!string.IsNullOrEmpty(spinString))
            {
                string optionsText;
                // Unless deeper spins are wanted, nested spins are flattened before the options
                // are split.
                if (includeDeeperSpin) optionsText = spinString;
                else optionsText = GetOriginalFromSpin(spinString, false);
                // wordCount counts the words of the current option as its spaces plus one. depth is the brace
                // depth inside the spin. Separators at depth >= 1 belong to a nested spin and stay in
                // the option.
                int wordCount = 1;
                int depth = 0;
                syns = new List<string>();
                StringBuilder current = new StringBuilder();
                for (int k = 0; k < optionsText.Length; k++)
                {
                    // open brace, build entire
                    if (optionsText[k] == BRACE_OPEN)
                    {
                        depth++;
                        if (depth >= 1) current.Append(optionsText[k]);
                        continue;
                    }
                    if (optionsText[k] == BRACE_CLOSE)
                    {
                        if (depth >= 1) current.Append(optionsText[k]);
                        depth--;
                        continue;
                    }
                    if (optionsText[k] == SPIN_SEPARATOR && k < optionsText.Length - 1)
                    {
                        // part of a deeper spin
                        if (depth >= 1)
                        {
                            current.Append(optionsText[k]);
                            continue;
                        }
                        // add as added synonym
                        if (current.Length > 0)
                        {
                            syns.Add(current.ToString());
                            // minWords ends as the word count of the shortest option. For "{big
                            // dog|hound}" the options have 2 and 1 words, so minWords is 1.
                            if (minWords <= 0 || wordCount < minWords)
                            {
                                minWords = wordCount;
                            }
                            wordCount = 1;
                            current = new StringBuilder();
                        }
                        continue;
                    }
                    // count the words of the option
                    if (depth < 1 && Char.IsWhiteSpace(optionsText[k]))
                    {
                        wordCount++;
                    }
                    current.Append(optionsText[k]);
                }
                if (current.Length > 0)
                {
                    syns.Add(current.ToString());
                    if (minWords <= 0 || wordCount < minWords)
                    {
                        minWords = wordCount;
                    }
                }
            }
            // The word at the cursor is used when no spin was found, unless nullOnNoSpin is set.
            // It is also used when even the shortest option has more than maxWordCount words; a
            // maxWordCount of 0 or less means no limit. With no word at the cursor there are no
            // options.
            if ((!nullOnNoSpin && string.IsNullOrEmpty(spinString)) || (maxWordCount > 0 && minWords > maxWordCount))
            {
                // Use the word at the cursor instead.
                atSpinStart = cursorPos;
                if (atSpinStart < text.Length && CustomSpinChars.SpinWord(text[atSpinStart]))
                {
                    // Move back to the start of the word, also across contractions like can't.
                    while (atSpinStart > 0)
                    {
                        char prev = text[atSpinStart - 1];
                        // An apostrophe is crossed only with word characters on both sides, so the
                        // start of "can't" is found from its end.
                        if (CustomSpinChars.SpinWord(prev) || ((prev == '\'' || prev == '\u2019') && atSpinStart > 1 && CustomSpinChars.SpinWord(text[atSpinStart - 2]) && CustomSpinChars.SpinWord(text[atSpinStart])))
                        {
                            atSpinStart--;
                        }
                        else break;
                    }
                }
                cursorPos = atSpinStart;
                // Have to move forward to the end of the word.
                while (cursorPos < text.Length)
                {
                    char next = text[cursorPos];
                    if (CustomSpinChars.SpinWord(next) || ((next == '\'' || next == '\u2019') && cursorPos > 0 && CustomSpinChars.SpinWord(text[cursorPos - 1]) && cursorPos < text.Length - 1 && CustomSpinChars.SpinWord(text[cursorPos + 1])))
                    {
                        cursorPos++;
                    }
                    else break;
                }

                atSpinLength = cursorPos - atSpinStart;
                syns = null;
                if (atSpinLength > 0)
                {
                    syns = new List<string>();
                    syns.Add(text.Substring(atSpinStart, atSpinLength));
                }
            }
            spinStart = atSpinStart;
            spinLength = atSpinLength;
            return syns;
        }



        // Remembers the spin that contains the current position
        // and stops the analysis.
        static void CurrentKeywordSearchSpinFound(StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML)
        {
            if (startPos <= currPos && endPos >= currPos)
            {
                // The surrounding braces are dropped, leaving only the options. For "{a|b}" this
                // is "a|b".
                spinString = content.ToString(startPos + 1, endPos - startPos - 2);
                atSpinStart = startPos;
                atSpinLength = endPos - startPos;
                gotSynString = true;
            }
            modLength = 0;
        }
        #endregion


        #region Synonym Learning
        public static void LearnSynsFromSpin(string text, int maxWordCount)
        {
            TextMarker next = new TextMarker(0, 0);
            // A start of -1 has FindNextWordPosition take the first word or spin of the text
            // rather than skip the one at the start.
            int pos = -1;
            int syns_learned = 0;
            List<string> syns = new List<string>();
            // The loop ends when the search returns the position it started from.
            // FindNextWordPosition returns (0, 0) at the end of the text, which stops the loop.
            while (next.StartPos != pos)
            {
                syns.Clear();
                next = FindNextWordPosition(text, pos, maxWordCount, out syns);
                if (syns != null && syns.Count > 1)
                {
                    string current = null;
                    foreach (string s in syns)
                    {
                        // Every other option is connected to the first option of the spin, not to
                        // each other.
                        if (current == null)
                        {
                            current = s;
                            continue;
                        }
                        // connect them
                        SCThesaurus.AddLocalSynonym(current, s);
                        syns_learned++;
                    }
                }
                // The next search starts from the end of the word or spin just read.
                pos = next.StartPos + next.Length;
            }
        }

        #endregion

        #region Spin Comparison

        public static float CalcSpin(string originalText, string spunText)
        {
            // Both texts are measured by word density, so texts of different lengths can be
            // compared.
            var originalWords = SpinEngine.CalcWordDensity(originalText, 0);
            var newWords = SpinEngine.CalcWordDensity(spunText, 0);
            float spin = 0;
            foreach (KeyValuePair<string, float> kvp in newWords)
            {
                if (originalWords.ContainsKey(kvp.Key))
                {
                    // Words that exist in both texts add the difference of their densities. New
                    // words add their whole density. Words that disappeared add nothing. For
                    // example, original {a: 0.5, b: 0.5} and spun {a: 0.5, c: 0.5} give 0.5.
                    spin += Math.Abs(originalWords[kvp.Key] - kvp.Value);
                }
                else
                {
                    spin += kvp.Value;
                }
            }
            return spin;
        }

        #endregion

        #region RTF Cleaner
        /*
         * 
         * Removes RTF content so that the user
         * only gets to see raw wordage/content of the RTF
         * document.
         * 
         * */
        public static string RemoveRTFFormatting(string rtfText)
        {
            StringBuilder text = new StringBuilder();
            bool inControlWord = false;
            for (int i = 0; i < rtfText.Length; i++)
            {
                char c = rtfText[i];
                // A backslash starts a control word, which is dropped together with the whitespace
                // that ends it.
                if (c == ESCAPE && !inControlWord)
                {
                    inControlWord = true;
                    continue;
                }
                if (inControlWord)
                {
                    // For "\{" the brace is kept and only the backslash is dropped, so escaped
                    // characters come out as plain text.
                    if ((i > 0 && rtfText[i - 1] == ESCAPE && ESCAPED_CHARS.IndexOf(c) >= 0) || (i > 0 && Char.IsWhiteSpace(rtfText[i - 1])))
                    {
                        inControlWord = false;
                    }
                }
                if (!inControlWord)
                {
                    text.Append(c);
                }
            }
            return text.ToString();
        }
        #endregion

        #region Smart Find-And-Replace; "Match Case"
        public static string MatchCase(string text, string compareText)
        {
            /* a bit of preprocessing */
            if (string.IsNullOrEmpty(compareText) || string.IsNullOrEmpty(text))
            {
                return text;
            }
            // When the model text is all capitals, the replacement becomes all capitals.
            if (compareText.ToUpper() == compareText)
            {
                return text.ToUpper();
            }
            int start = 0;
            while (start < compareText.Length && !CustomSpinChars.SpinLetter(compareText[start])) start++;
            if (Char.IsUpper(compareText[start]))
            {
                /* capitalise the first letter of each option */
                StringBuilder matched = new StringBuilder(text);
                // After each brace or '|', the next letter is capitalised. With the model "Dog",
                // "{big|large}" becomes "{Big|Large}".
                bool lastChangeWasToUpperOrNextIsSpinChar = true;
                for (int i = 0; i < text.Length; i++)
                {
                    if (lastChangeWasToUpperOrNextIsSpinChar && CustomSpinChars.SpinLetter(matched[i]))
                    {
                        matched[i] = Char.ToUpper(matched[i]);
                    }
                    if (matched[i] == BRACE_OPEN || matched[i] == BRACE_CLOSE || matched[i] == SPIN_SEPARATOR)
                    {
                        lastChangeWasToUpperOrNextIsSpinChar = true;
                        continue;
                    }
                    lastChangeWasToUpperOrNextIsSpinChar = false;
                }
                return matched.ToString();
            }

            /* do the lowercase thing */
            else
            {
                // A model that starts with a lowercase letter gives lowercase text.
                return text.ToLower();
            }

        }



        #endregion

        


        #region Spin The Document
        /// <summary>
        /// Spins the content contained in a string.
        /// </summary>
        /// <param name="text">The string to spin</param>
        /// <param name="isRtf">Whether or not it is RTF content</param>
        /// <param name="maxColorStrip">The highest colour code to strip from RTF content</param>
        /// <param name="quality">The quality of the synonyms to use</param>
        /// <param name="rand">The random number generator</param>
        /// <param name="protectedWords">Words that must not be spun</param>
        /// <param name="protectedKeywords">Keywords that must not be spun</param>
        /// <returns></returns>
        public static string SpinAll(string text, bool isRtf, int maxColorStrip, QualityRating quality, Random rand, ProtectedWordList protectedWords, List<string> protectedKeywords)
        {
            protectedWordList = protectedWords;
            protectedKeywordList = protectedKeywords;
            // Kept in static fields so that the callbacks of this scan can read them.
            spinQuality = quality;
            // start the process
            return AnalyseDocumentContent(text, isRtf, false, maxColorStrip, rand, SpinAll_SpinFound, null, SpinAll_WordFound, SpinAll_TagFound);
        }


        // The start of a spin and whether its format was escaped.
        internal sealed class SpinMarker
        {
            public readonly int StartPosition;
            public readonly bool IsEscaped;

            public SpinMarker(int startPosition, bool isEscaped)
            {
                StartPosition = startPosition;
                IsEscaped = isEscaped;
            }
        }


        #region SpinAll_WordFound
        private static void SpinAll_WordFound(StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth)
        {

            string fcontent = RemoveRTFFormatting(content.ToString(startPos, endPos - startPos));

            bool isProtected = false;

            // leave the rest of a protected phrase alone
            if (spinAll_wordSkip > 0)
            {
                // The remaining words of a protected phrase pass unchanged, one per call, without
                // a lookup.
                spinAll_wordSkip--;
                modLength = 0;
                return;
            }

            modLength = 0;


            if ((protectedWordList != null && protectedWordList.Count > 0) || (protectedKeywordList != null && protectedKeywordList.Count > 0))
            {
                int minLength = MAX_PROTECTION_LENGTH;
                // At most MAX_PROTECTION_LENGTH characters from the word onward are compared,
                // fewer near the end of the text.
                if (startPos + minLength > content.ToString().Length) minLength = content.ToString().Length - startPos;

                string following = content.ToString(startPos, minLength);
                #region Protected Word Replacement
                // first parse through and check for protected wordage
                foreach (ProtectedWordDataOptions data in Options.Instance.Miscellaneous.ProtectedWords)
                {
                    // A protected word applies when it belongs to the current project or to the
                    // global set, or when the current project is the global one. It applies only
                    // if the following text starts with it, ignoring case.
                    if ((data.ProjectGuid == Options.Instance.Project.ActiveProject || data.ProjectGuid == Options.Instance.Project.AllProjectGuid || Options.Instance.Project.ActiveProject == Options.Instance.Project.AllProjectGuid) && data.Word.Length <= following.Length && following.ToLower().StartsWith(data.Word.ToLower()))
                    {
                        // only protect whole words; one that ends the text has nothing after it
                        if (data.Word.Length == following.Length || Char.IsWhiteSpace(following, data.Word.Length) || Char.IsPunctuation(following, data.Word.Length))
                        {
                            isProtected = true;
                            // The number of words after the first one. For "new york city" this is
                            // 2, so the next 2 words are skipped as well.
                            spinAll_wordSkip = data.Word.Split(null).GetUpperBound(0);
                        }
                    }
                }
                if (!isProtected && protectedKeywordList != null)
                {
                    foreach (string word in protectedKeywordList)
                    {
                        if (word.Length <= following.Length && following.ToLower().StartsWith(word.ToLower()))
                        {
                            // only protect whole words; one that ends the text has nothing after it
                            if (word.Length == following.Length || Char.IsWhiteSpace(following, word.Length) || Char.IsPunctuation(following, word.Length))
                            {
                                isProtected = true;
                                spinAll_wordSkip = word.Split(null).GetUpperBound(0);
                            }
                        }
                    }
                }
                #endregion


            }
            if (isProtected) return;

            List<string> syns_all = SCThesaurus.GetSynonyms(fcontent, -1, -1, true, spinQuality, true);
            if (syns_all == null || syns_all.Count == 0) return; // no syns found

            string openEscape = "";
            // In RTF, spin syntax that is also an RTF special character is written with a
            // backslash so that it is not read as an RTF group.
            if (isRtf && ESCAPED_CHARS.IndexOf(SPIN_START) >= 0)
            {
                openEscape = "\\";
            }
            // The original word stays the first option, and each synonym takes on its case.
            string finalspin = openEscape + SPIN_START + fcontent;
            foreach (string s in syns_all)
            {
                finalspin = finalspin + (isRtf && ESCAPED_CHARS.IndexOf(SPIN_SEPARATOR) >= 0 ? "\\" : "") + SPIN_SEPARATOR + CaseTools.Map(fcontent, s);
            }
            string closeEscape = "";
            if (isRtf && ESCAPED_CHARS.IndexOf(SPIN_END) >= 0)
            {
                closeEscape = "\\";
            }
            finalspin = finalspin + closeEscape + SPIN_END;

            // make replacement
            content.Replace(content.ToString(startPos, endPos - startPos), finalspin, startPos, endPos - startPos);
            // The positive length change makes the scan continue after the new spin rather than
            // reading inside it.
            modLength = finalspin.Length - (endPos - startPos);
        }
        #endregion

        // A spin is found while spinning everything: add the synonyms it lacks.
        private static void SpinAll_SpinFound(StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth, bool isFormatEscaped, Random rand, bool isHTML)
        {
            int spinStart, spinLength;
            string fcontent = content.ToString(startPos, endPos - startPos);
            if (isRtf)
            {
                fcontent = RemoveRTFFormatting(fcontent);
            }
            // The first option is taken as the word to look up.
            List<string> existing = GetSynsFromSpin(fcontent, 0, 0, false, out spinStart, out spinLength);
            List<string> syns_all = null;
            if (existing != null && existing.Count > 0)
            {
                syns_all = SCThesaurus.GetSynonyms(existing[0], -1, -1, true, spinQuality, true);
            }
            if (syns_all == null || syns_all.Count == 0)
            {
                modLength = 0;
                return;
            }

            // the spin without its closing syntax
            string spin = content.ToString(startPos, endPos - startPos - 1 - (isRtf && ESCAPED_CHARS.IndexOf(SPIN_END) >= 0 ? 1 : 0));
            string extended = spin;
            foreach (string s in syns_all)
            {
                // Synonyms already in the spin are not added again. The comparison is case
                // sensitive.
                if (existing.Contains(s)) continue;
                extended = extended + (isRtf && ESCAPED_CHARS.IndexOf(SPIN_SEPARATOR) >= 0 ? "\\" : "") + SPIN_SEPARATOR + s;
            }

            // make replacement
            content.Replace(spin, extended, startPos, spin.Length);
            modLength = extended.Length - spin.Length;
        }
        public static void SpinAll_TagFound(System.Text.StringBuilder content, bool isRtf, int startPos, int endPos, out int modLength, int spinDepth)
        {
            modLength = 0;
        }
        #endregion


        

        #region Find First Word
        // Finds the next word or spin after the current one
        public static TextMarker FindNextWordPosition(string text, int cursorPos, int maxWordCount, out List<string> syns)
        {
            int start, length;
            if (cursorPos < 0)
            {
                cursorPos = 0;
            }
            else
            {
                // skip the current word or spin
                GetSynsFromSpin(text, cursorPos, maxWordCount, false, out start, out length);
                // The search continues one character past the current word or spin. At the end of
                // the text it returns (0, 0) with no options.
                cursorPos = start + length + 1;
                if (cursorPos >= text.Length)
                {
                    syns = null;
                    return new TextMarker(0, 0);
                }
            }

            while (cursorPos < text.Length && !CustomSpinChars.SpinWord(text[cursorPos])) cursorPos++;

            // find out the words we need now -- return those
            syns = GetSynsFromSpin(text, cursorPos, maxWordCount, false, out start, out length);
            return new TextMarker(start, length);
        }
        #endregion

        public static TextMarker FindPrevWordPosition(string text, int cursorPos, int maxWordCount, out List<string> syns)
        {
            int start, length;
            if (cursorPos >= 0)
            {
                // skip back past the current word or spin
                GetSynsFromSpin(text, cursorPos, maxWordCount, false, out start, out length);
                // The search continues one character before the current word or spin. At the start
                // of the text it returns (0, 0) with no options.
                cursorPos = start - 1;
                if (cursorPos <= 0)
                {
                    syns = null;
                    return new TextMarker(0, 0);
                }
            }
            while (cursorPos > 0 && !CustomSpinChars.SpinWord(text[cursorPos])) cursorPos--;
            syns = GetSynsFromSpin(text, cursorPos, maxWordCount, false, out start, out length);
            return new TextMarker(start, length);
        }


        #region Current Position Lookup
        // this functions gets a synonym based on where the cursorPos is
        public static string GetCurrentWord(string text, int selStart, int selLength, out int wordStart, out int wordLength, out List<string> syns)
        {
            // Invalid selection start/index?
            if (selStart < 0 || selStart + selLength > text.Length)
            {
                wordStart = 0;
                wordLength = 0;
                syns = null;
                return null;
            }

            string selectedText = null;

            // With no selection, or with the cursor on a brace, the word or spin at the cursor is
            // used.
            if (selLength == 0 || (text.Length > 0 && text[selStart] == BRACE_OPEN))
            {
                if (selStart > text.Length)
                {
                    selStart = text.Length;
                }
                // Move left onto the word before the cursor.
                if (selStart > 0 && (selStart == text.Length || (!CustomSpinChars.SpinWord(text[selStart]) && text[selStart] != BRACE_OPEN)))
                {
                    selStart--;
                    if (selStart > 0 && !CustomSpinChars.SpinWord(text[selStart]) && text[selStart] != BRACE_OPEN) selStart--;
                }
                // Select initial word.
                syns = GetSynsFromSpin(text, selStart, 2, true, out wordStart, out wordLength);
                if (syns != null)
                {
                    selectedText = syns[0];
                    syns.RemoveAt(0);
                }
                if (wordStart + wordLength >= selStart + selLength)
                {
                    return selectedText;
                }
                // A selection reaching past the word is widened to run from the word start to the
                // selection end.
                wordLength = selStart + selLength - wordStart;
            }
            else
            {
                wordStart = selStart;
                wordLength = selLength;
            }
            // Trim whitespace around the selection.
            if (Char.IsWhiteSpace(text[wordStart + wordLength - 1])) wordLength = wordLength - 1;
            if (wordLength > 0 && Char.IsWhiteSpace(text[wordStart]))
            {
                wordStart = wordStart + 1;
                wordLength = wordLength - 1;
            }
            selectedText = text.Substring(wordStart, wordLength);
            syns = null;
            return selectedText;
        }
        #endregion

        #region Find First Spin
        // This finds the position of the first spin.
        // The return value is -1 if not found.
        public static int FindFirstSpinPosition(string text, int cursorPos)
        {
            int depth = 0;
            bool foundSpin = false;

            while (cursorPos < text.Length)
            {
                // While moving forwards, if we run into a {, we go inside that
                // so depth++
                // If we run into a }, we go out, so depth--
                // A | outside of any braces marks the first spin.


                char currentChar = text[cursorPos];

                switch (currentChar)
                {
                    case BRACE_OPEN:
                        depth++;
                        break;
                    case BRACE_CLOSE:
                        depth--;
                        break;
                    case SPIN_SEPARATOR:
                        // Only a '|' outside all braces counted from cursorPos ends the search.
                        // Braces before cursorPos are not counted, so a cursor inside a spin finds
                        // the '|' of that spin.
                        if (depth < 1)
                        {
                            foundSpin = true;
                        }
                        break;
                    default:
                        break;
                }

                if (foundSpin) break;

                cursorPos++;
            }
            // found nothing
            if (!foundSpin)
            {
                cursorPos = -1;
            }

            // The result is the index of that '|', not of the spin's opening brace.
            return cursorPos;
        }
        #endregion

        #region Spin Option Selection
        // Picks one option of the spin, depending on the spin type,
        // and returns it without the spin syntax.
        private static string SelectSpinOption(string text, bool isRtf, bool isFormatEscaped, Random rand, SpinType spinType)
        {
            StringBuilder result = new StringBuilder();
            int selected = 0;
            if (spinType != SpinType.Original)
            {
                int separators = 0;
                foreach (char c in text)
                {
                    // Inner spins have already been replaced when this runs, so every '|' left
                    // here separates top-level options.
                    if (c == SPIN_SEPARATOR) separators++;
                }
                if (spinType == SpinType.Random && rand != null)
                {
                    // With no generator, the Random type keeps the first option. For "{a|b|c}"
                    // there are 2 separators, so an index from 0 to 2 is picked.
                    selected = rand.Next(0, separators + 1);
                }
                else if (spinType == SpinType.FirstSynonym && separators > 0)
                {
                    // The FirstSynonym type always takes the second option, the first synonym after the
                    // original.
                    selected = 1;
                }
            }

            int option = 0;
            bool inControlWord = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (isRtf && !inControlWord && c == ESCAPE && i < text.Length - 1 && ESCAPED_CHARS.IndexOf(text[i + 1]) < 0)
                {
                    inControlWord = true;
                }
                else if (isRtf && inControlWord && (Char.IsWhiteSpace(c) || (i > 0 && text[i - 1] == ESCAPE && ESCAPED_CHARS.IndexOf(c) >= 0)))
                {
                    inControlWord = false;
                }

                // RTF control words inside the chosen option are copied whole, so formatting
                // inside it survives.
                if (inControlWord)
                {
                    if (option == selected) result.Append(c);
                }
                else if (c == SPIN_SEPARATOR)
                {
                    option++;
                }
                else if (option == selected && c != SPIN_START && c != SPIN_END)
                {
                    // leave out the escapes of the spin syntax
                    if (!(isRtf && c == ESCAPE && i < text.Length - 1 && (text[i + 1] == SPIN_START || text[i + 1] == SPIN_END)))
                    {
                        result.Append(c);
                    }
                }
            }
            if (isRtf && isFormatEscaped)
            {
                // A space is added in front of the result of an escaped spin so that the preceding
                // RTF control word keeps its delimiting space.
                result.Insert(0, " ");
            }
            return result.ToString();
        }
        #endregion
    }
}
