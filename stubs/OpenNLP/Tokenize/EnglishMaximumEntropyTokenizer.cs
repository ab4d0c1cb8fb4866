// Stand-in for OpenNLP.Tools.Tokenize.EnglishMaximumEntropyTokenizer of the OpenNLP .NET library, written
// for this program from its callers (src/PartOfSpeech.cs: ctor(string modelFile), string[] Tokenize(string)).
// Instead of a trained model it splits by rules, following the Penn Treebank conventions: punctuation is
// split off words, "n't" and the clitics 's 're 've 'll 'd 'm become tokens of their own ("don't" -> "do"
// "n't", "can't" -> "ca" "n't", "John's" -> "John" "'s"), "cannot" -> "can" "not", and numbers ("3.14",
// "1,000") and abbreviations ("Mr.", "U.S.", "e.g.") keep their inner punctuation. Token text is never
// rewritten, so every token is a piece of the input.
using System;
using System.Collections.Generic;
using OpenNLP.Tools;

namespace OpenNLP.Tools.Tokenize
{
    public class EnglishMaximumEntropyTokenizer
    {
        // Words that keep a trailing period (compared in lower case).
        private static readonly HashSet<string> Abbreviations = new HashSet<string>(StringComparer.Ordinal)
        {
            "mr.", "mrs.", "ms.", "dr.", "prof.", "st.", "jr.", "sr.", "mt.", "ft.", "no.", "vs.", "etc.",
            "inc.", "ltd.", "co.", "corp.", "dept.", "approx.", "fig.", "vol.", "jan.", "feb.", "mar.", "apr.",
            "jun.", "jul.", "aug.", "sep.", "sept.", "oct.", "nov.", "dec."
        };

        // Clitics split off the end of a word, longest first.
        private static readonly string[] Clitics = { "'ll", "'re", "'ve", "'s", "'d", "'m" };

        private const string LeadingPunctuation = "\"'`([{<“‘$#";
        private const string TrailingPunctuation = "\"')]}>,;:!?%”’";

        /// <summary>
        /// Creates a tokenizer. The model file (or folder) must exist; its contents are not needed by
        /// these rules.
        /// </summary>
        /// <exception cref="ArgumentNullException">modelFile is null.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Nothing exists at modelFile.</exception>
        public EnglishMaximumEntropyTokenizer(string modelFile)
        {
            ModelFiles.Existing(modelFile, nameof(modelFile));
        }

        /// <summary>Splits a sentence into tokens; null or blank input gives an empty array.</summary>
        public string[] Tokenize(string input)
        {
            List<string> tokens = new List<string>();
            if (string.IsNullOrEmpty(input))
                return tokens.ToArray();

            foreach (string chunk in input.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                TokenizeChunk(chunk, tokens);
            return tokens.ToArray();
        }

        private static void TokenizeChunk(string chunk, List<string> tokens)
        {
            string core = chunk;
            List<string> trailing = new List<string>(); // collected from the end, added reversed

            // Leading quotes, brackets and symbols ("$5" -> "$" "5"). A lone clitic like "'s" stays whole.
            while (core.Length > 1 && LeadingPunctuation.IndexOf(core[0]) >= 0 && !IsClitic(core))
            {
                if (core.StartsWith("``", StringComparison.Ordinal))
                {
                    tokens.Add("``");
                    core = core.Substring(2);
                }
                else
                {
                    tokens.Add(core.Substring(0, 1));
                    core = core.Substring(1);
                }
            }

            // Trailing punctuation, outermost first. A final "'" is split off too, as Penn does for the
            // possessive of a plural ("dogs'" -> "dogs" "'").
            while (core.Length > 1)
            {
                if (core.EndsWith("...", StringComparison.Ordinal) || core.EndsWith("''", StringComparison.Ordinal))
                {
                    string end = core.Substring(core.Length - (core.EndsWith("...", StringComparison.Ordinal) ? 3 : 2));
                    trailing.Add(end);
                    core = core.Substring(0, core.Length - end.Length);
                }
                else if (core[core.Length - 1] == '.')
                {
                    if (IsAbbreviation(core))
                        break;
                    trailing.Add(".");
                    core = core.Substring(0, core.Length - 1);
                }
                else if (TrailingPunctuation.IndexOf(core[core.Length - 1]) >= 0 && !IsClitic(core))
                {
                    trailing.Add(core.Substring(core.Length - 1));
                    core = core.Substring(0, core.Length - 1);
                }
                else
                {
                    break;
                }
            }

            foreach (string piece in SplitInner(core))
                SplitContractions(piece, tokens);

            for (int i = trailing.Count - 1; i >= 0; i--)
                tokens.Add(trailing[i]);
        }

        // Splits "--", "..." and commas that are not inside a number ("yes,no" -> "yes" "," "no").
        private static IEnumerable<string> SplitInner(string core)
        {
            int start = 0;
            for (int i = 0; i < core.Length; i++)
            {
                int len = 0;
                if (string.CompareOrdinal(core, i, "--", 0, 2) == 0)
                    len = 2;
                else if (string.CompareOrdinal(core, i, "...", 0, 3) == 0)
                    len = 3;
                else if (core[i] == ',' && !(i > 0 && i + 1 < core.Length && char.IsDigit(core[i - 1]) && char.IsDigit(core[i + 1])))
                    len = 1;
                if (len == 0)
                    continue;
                if (i > start)
                    yield return core.Substring(start, i - start);
                yield return core.Substring(i, len);
                start = i + len;
                i += len - 1;
            }
            if (start < core.Length)
                yield return core.Substring(start);
        }

        private static void SplitContractions(string word, List<string> tokens)
        {
            string lower = word.ToLowerInvariant().Replace('’', '\'');

            if (lower == "cannot")
            {
                tokens.Add(word.Substring(0, 3));
                tokens.Add(word.Substring(3));
                return;
            }
            if (lower.Length > 3 && lower.EndsWith("n't", StringComparison.Ordinal))
            {
                tokens.Add(word.Substring(0, word.Length - 3));
                tokens.Add(word.Substring(word.Length - 3));
                return;
            }
            foreach (string clitic in Clitics)
            {
                if (lower.Length > clitic.Length && lower.EndsWith(clitic, StringComparison.Ordinal))
                {
                    tokens.Add(word.Substring(0, word.Length - clitic.Length));
                    tokens.Add(word.Substring(word.Length - clitic.Length));
                    return;
                }
            }
            tokens.Add(word);
        }

        private static bool IsClitic(string s)
        {
            string lower = s.ToLowerInvariant().Replace('’', '\'');
            if (lower == "n't")
                return true;
            foreach (string clitic in Clitics)
            {
                if (lower == clitic)
                    return true;
            }
            return false;
        }

        private static bool IsAbbreviation(string word)
        {
            string lower = word.ToLowerInvariant();
            if (Abbreviations.Contains(lower))
                return true;
            // Initials and dotted abbreviations: "J.", "U.S.", "e.g.", "i.e."
            if (word.Length < 2)
                return false;
            for (int i = 0; i < word.Length; i += 2)
            {
                if (i + 1 >= word.Length || !char.IsLetter(word[i]) || word[i + 1] != '.')
                    return false;
            }
            return true;
        }
    }
}
