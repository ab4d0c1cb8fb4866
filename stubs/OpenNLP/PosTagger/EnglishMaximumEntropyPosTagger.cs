// Stand-in for OpenNLP.Tools.PosTagger.EnglishMaximumEntropyPosTagger of the OpenNLP .NET library, written
// for this program from its callers (src/PartOfSpeech.cs: ctor(string modelPath, string tagDictPath),
// string[] Tag(string[])). Instead of a trained model it looks each token up in a plain-text tag
// dictionary (one "word TAG [TAG...]" a line, most likely tag first; the stub ships NLP/tagdict.txt),
// picks among a word's tags with a few rules on the previous word, and tags unknown words by their form:
// digits CD, -ly RB, -ing VBG, -ed VBD/VBN, -s NNS, capitalised NNP, punctuation as itself, else NN
// (and a few more suffixes: -est JJS, -able/-ous/-ful/-ive... JJ, -ize/-ify VB).
// Tags are Penn Treebank tags.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OpenNLP.Tools;

namespace OpenNLP.Tools.PosTagger
{
    public class EnglishMaximumEntropyPosTagger
    {
        private readonly Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>(StringComparer.Ordinal);

        private static readonly HashSet<string> HaveOrBe = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "have", "has", "had", "having", "'ve", "be", "is", "are", "was", "were", "been", "being", "am",
            "'re", "'m", "get", "gets", "got", "gotten"
        };

        private static readonly HashSet<string> ThirdPersonSubjects = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "he", "she", "it", "this", "that", "who", "which", "what", "there", "here", "where"
        };

        // Tags after which a word starts a new sentence or clause opening (so a capital letter means little).
        private static readonly HashSet<string> OpeningTags = new HashSet<string>(StringComparer.Ordinal)
        {
            ".", ":", "``", "("
        };

        // Tags that come before a noun phrase's head.
        private static readonly HashSet<string> NounPhraseTags = new HashSet<string>(StringComparer.Ordinal)
        {
            "DT", "PDT", "PRP$", "WP$", "POS", "JJ", "JJR", "JJS", "CD"
        };

        /// <summary>
        /// Creates a tagger. The model path (file or folder) must exist; the tag dictionary is the file at
        /// tagDictPath, or tagdict.txt inside it when tagDictPath is a folder.
        /// </summary>
        /// <exception cref="ArgumentNullException">A path is null.</exception>
        /// <exception cref="FileNotFoundException">The model path or the tag dictionary is missing.</exception>
        /// <exception cref="FormatException">A dictionary line has a word but no tag.</exception>
        public EnglishMaximumEntropyPosTagger(string modelPath, string tagDictPath)
        {
            ModelFiles.Existing(modelPath, nameof(modelPath));
            LoadDictionary(ModelFiles.TagDictionary(tagDictPath, nameof(tagDictPath)));
        }

        private void LoadDictionary(string file)
        {
            int lineNumber = 0;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                lineNumber++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";;", StringComparison.Ordinal))
                    continue;
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 2)
                    throw new FormatException(file + "(" + lineNumber + "): a word without a tag");

                string[] tags = new string[fields.Length - 1];
                Array.Copy(fields, 1, tags, 0, tags.Length);
                string[] earlier;
                if (dictionary.TryGetValue(fields[0], out earlier))
                {
                    List<string> merged = new List<string>(earlier);
                    foreach (string tag in tags)
                    {
                        if (!merged.Contains(tag))
                            merged.Add(tag);
                    }
                    tags = merged.ToArray();
                }
                dictionary[fields[0]] = tags;
            }
        }

        /// <summary>
        /// Tags the tokens of one sentence; the result is parallel to the input. A null array gives null.
        /// </summary>
        public string[] Tag(string[] tokens)
        {
            if (tokens == null)
                return null;
            string[] tags = new string[tokens.Length];
            int doubleQuotes = 0;
            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i];
                string prevWord = i > 0 ? tokens[i - 1] : null;
                string prevTag = i > 0 ? tags[i - 1] : null;

                if (string.IsNullOrEmpty(token))
                    tags[i] = "SYM";
                else if (token == "\"")
                    tags[i] = doubleQuotes++ % 2 == 0 ? "``" : "''";
                else if (token == "'" || token == "’")
                    tags[i] = prevWord != null && prevTag != null && prevTag.StartsWith("NN", StringComparison.Ordinal)
                        && prevWord.EndsWith("s", StringComparison.OrdinalIgnoreCase) ? "POS"
                        : (prevTag == null || OpeningTags.Contains(prevTag) ? "``" : "''");
                else
                    tags[i] = TagWord(token, prevWord, prevTag);
            }
            return tags;
        }

        private string TagWord(string token, string prevWord, string prevTag)
        {
            bool sentenceStart = prevTag == null || OpeningTags.Contains(prevTag);
            string[] candidates = Lookup(token);

            if (candidates == null && char.IsUpper(token[0]))
            {
                string[] lower = Lookup(token.ToLowerInvariant());
                if (sentenceStart)
                {
                    if (lower != null)
                        candidates = lower;
                    else
                    {
                        string guess = GuessUnknown(token.ToLowerInvariant(), prevWord, prevTag);
                        return guess == "NN" ? "NNP" : guess;
                    }
                }
                else
                {
                    // Mid-sentence capitals are names, unless the word is a closed-class one ("I", "The").
                    if (lower != null && IsClosedClass(lower))
                        candidates = lower;
                    else
                        return IsAlphaNumeric(token) && !HasDigit(token) ? "NNP" : GuessUnknown(token, prevWord, prevTag);
                }
            }

            if (candidates == null)
                return GuessUnknown(token, prevWord, prevTag);
            return Choose(token, candidates, prevWord, prevTag);
        }

        private string[] Lookup(string word)
        {
            string[] tags;
            if (dictionary.TryGetValue(word, out tags))
                return tags;
            string plain = word.Replace('’', '\'').Replace('‘', '\'');
            if (plain != word && dictionary.TryGetValue(plain, out tags))
                return tags;
            string lower = plain.ToLowerInvariant();
            if (lower != plain && !char.IsUpper(word[0]) && dictionary.TryGetValue(lower, out tags))
                return tags;
            return null;
        }

        private static bool IsClosedClass(string[] tags)
        {
            foreach (string tag in tags)
            {
                char c = tag[0];
                if (c == 'N' || c == 'V' || c == 'J' || c == 'R')
                    return false;
            }
            return true;
        }

        // Picks one of a known word's tags from the previous word and tag.
        private static string Choose(string word, string[] candidates, string prevWord, string prevTag)
        {
            if (candidates.Length == 1 || prevTag == null)
                return candidates[0];

            string lowerWord = word.ToLowerInvariant().Replace('’', '\'');
            string found;

            // "'s" after a pronoun or "there"/"here" is "is"/"has"; after a noun it marks the possessive.
            if (lowerWord == "'s")
                return prevTag.StartsWith("NN", StringComparison.Ordinal) ? "POS" : "VBZ";

            // After "to" or a modal: the base form.
            if ((prevTag == "TO" || prevTag == "MD") && (found = First(candidates, "VB")) != null)
                return found;

            // After a determiner, possessive or adjective: a noun or adjective.
            if (NounPhraseTags.Contains(prevTag) && (found = FirstStartingWith(candidates, 'N', 'J')) != null)
                return found;

            // After a form of "have" or "be": the past participle, else the gerund.
            if (prevWord != null && HaveOrBe.Contains(prevWord) && (found = First(candidates, "VBN", "VBG")) != null)
                return found;

            // After a subject pronoun or a noun: a finite verb.
            if (prevTag == "PRP" || prevTag == "EX" || prevTag == "WP" || prevTag.StartsWith("NN", StringComparison.Ordinal))
            {
                bool third = prevTag == "NN" || prevTag == "NNP" || prevTag == "EX"
                    || (prevWord != null && ThirdPersonSubjects.Contains(prevWord));
                found = third ? First(candidates, "VBZ", "VBD", "MD") : First(candidates, "VBP", "VBD", "MD");
                if (found != null)
                    return found;
            }

            // "that" after a noun opens a relative clause.
            if (lowerWord == "that" && prevTag.StartsWith("NN", StringComparison.Ordinal) && (found = First(candidates, "WDT")) != null)
                return found;

            return candidates[0];
        }

        private static string First(string[] candidates, params string[] wanted)
        {
            foreach (string w in wanted)
            {
                if (Array.IndexOf(candidates, w) >= 0)
                    return w;
            }
            return null;
        }

        private static string FirstStartingWith(string[] candidates, params char[] letters)
        {
            foreach (string c in candidates)
            {
                if (Array.IndexOf(letters, c[0]) >= 0)
                    return c;
            }
            return null;
        }

        // Tags a word that is not in the dictionary from its form.
        private static string GuessUnknown(string word, string prevWord, string prevTag)
        {
            if (!HasLetterOrDigit(word))
                return word; // punctuation and symbols tag as themselves

            string lower = word.ToLowerInvariant();
            if (IsNumber(lower))
                return "CD";
            if (HasDigit(lower))
                return EndsWithAny(lower, "st", "nd", "rd", "th") && char.IsDigit(lower[0]) ? "JJ" : "CD";
            if (lower.IndexOf('-') > 0 && lower.IndexOf('-') < lower.Length - 1)
                return "JJ";

            bool afterHaveOrBe = prevWord != null && HaveOrBe.Contains(prevWord);
            bool inNounPhrase = prevTag != null && NounPhraseTags.Contains(prevTag);

            if (lower.Length > 4 && lower.EndsWith("ly", StringComparison.Ordinal))
                return "RB";
            if (lower.Length > 4 && lower.EndsWith("ing", StringComparison.Ordinal))
                return inNounPhrase ? "NN" : "VBG";
            if (lower.Length > 3 && lower.EndsWith("ed", StringComparison.Ordinal))
                return afterHaveOrBe || inNounPhrase ? "VBN" : "VBD";
            if (lower.Length > 5 && lower.EndsWith("est", StringComparison.Ordinal))
                return "JJS";
            if (EndsWithAny(lower, "able", "ible", "ous", "ful", "ive", "less", "ical", "ial", "ual", "ish") && lower.Length > 5)
                return "JJ";
            if (EndsWithAny(lower, "ize", "ify") && lower.Length > 5 && !inNounPhrase)
                return prevTag == "TO" || prevTag == "MD" || prevTag == null ? "VB" : "VBP";
            if (lower.Length > 3 && lower.EndsWith("s", StringComparison.Ordinal)
                && !EndsWithAny(lower, "ss", "us", "is", "'s"))
                return prevWord != null && ThirdPersonSubjects.Contains(prevWord) && prevTag != null && prevTag != "WDT"
                    ? "VBZ" : "NNS";
            if (prevTag == "TO" || prevTag == "MD")
                return "VB";
            return "NN";
        }

        private static bool IsNumber(string s)
        {
            // 12, -3, 3.14, 1,000, 1/2, 10:30, 1990s
            int i = 0;
            if (s.Length > 1 && (s[0] == '-' || s[0] == '+'))
                i = 1;
            if (s.EndsWith("s", StringComparison.Ordinal))
                s = s.Substring(0, s.Length - 1);
            if (i >= s.Length || !(char.IsDigit(s[i]) || s[i] == '.'))
                return false;
            bool digit = false;
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (char.IsDigit(c))
                    digit = true;
                else if (".,:/".IndexOf(c) < 0)
                    return false;
            }
            return digit;
        }

        private static bool EndsWithAny(string s, params string[] endings)
        {
            foreach (string e in endings)
            {
                if (s.EndsWith(e, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        private static bool HasDigit(string s)
        {
            foreach (char c in s)
            {
                if (char.IsDigit(c))
                    return true;
            }
            return false;
        }

        private static bool HasLetterOrDigit(string s)
        {
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c))
                    return true;
            }
            return false;
        }

        private static bool IsAlphaNumeric(string s)
        {
            foreach (char c in s)
            {
                if (!char.IsLetterOrDigit(c) && c != '-' && c != '.' && c != '&' && c != '\'')
                    return false;
            }
            return true;
        }
    }
}
