using System;
using System.Collections.Generic;
using OpenNLP.Tools.Tokenize;
using OpenNLP.Tools.PosTagger;
using System.Drawing;

namespace TalvoDex {
    /// <summary>
    /// Provides tokenizers, POS taggers and POS tag information.
    /// </summary>
    public static class PartOfSpeech {
        #region POS Tokens
        /// <summary>
        /// Public constant that represents the unknown token.
        /// </summary>
        public const string UNKNOWN_TOKEN = "UNK";
        #endregion

        #region Fields
        //Instances of the tokenizer and pos tagger
        private static EnglishMaximumEntropyTokenizer tokenizer;
        private static EnglishMaximumEntropyPosTagger posTagger;
        #endregion
        
        #region Tokenizer Functions
        /// <summary>
        /// Registers the tokenizer model for the tokenizer.
        /// </summary>
        /// <param name="tokenizerModelFilename">The tokenizer model file.</param>
        /// <returns>True if successful, false if not.</returns>
        public static bool RegisterTokenizer(string tokenizerModelFilename) {
            // Any failure while loading the model is swallowed and reported only as false, and the
            // previously registered tokenizer is then kept.
            try {
                tokenizer = new EnglishMaximumEntropyTokenizer(tokenizerModelFilename);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Tokenizes a sentence.
        /// </summary>
        /// <param name="sentence">The input sentence.</param>
        /// <returns>A list of tokens corresponding to the input sentence.</returns>
        public static string[] TokenizeSentence(string sentence) {
            // Returns null until RegisterTokenizer has succeeded, so callers must handle a null
            // array.
            return tokenizer == null ? null : tokenizer.Tokenize(sentence);
        }
        #endregion

        #region POS Tagger Functions
        /// <summary>
        /// Registers the POS model and dictionary with the POS tagger.
        /// </summary>
        /// <param name="posModelPath">The POS model path.</param>
        /// <param name="tagDictPath">The POS tag dictionary.</param>
        /// <returns>True if successful, false if not.</returns>
        public static bool RegisterPOSTagger(string posModelPath, string tagDictPath) {
            // On failure the previously registered tagger stays in place and only false reports
            // the error.
            try {
                posTagger = new EnglishMaximumEntropyPosTagger(posModelPath, tagDictPath);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// POS tags a group of tokens.
        /// </summary>
        /// <param name="tokens">List of tokens to POS tag.</param>
        /// <returns>A list of corresponding POS tags.</returns>
        public static string[] POSTagTokens(string[] tokens) {
            return posTagger == null ? null : posTagger.Tag(tokens);
        }

        /// <summary>
        /// POS tags a specific token by searching for the token in the tokens array, and then
        /// returning the corresponding tag as located in the tags array at the same index. The index
        /// of the token and the tag are the same.
        /// </summary>
        /// <param name="token">The token to POS tag.</param>
        /// <param name="tokens">The tokens of the sentence that contains the token that needs to be POS tagged.</param>
        /// <param name="tags">The POS tags of the sentence that contains the token that needs to be POS tagged.</param>
        /// <returns>A POS tag if possible; PartOfSpeech.UNKNOWN_TOKEN if not.</returns>
        public static string POSTagToken(string token, string[] tokens, string[] tags) {
            if (String.IsNullOrEmpty(token) || tokens == null || tags == null)
                return UNKNOWN_TOKEN;

            // The loop is bounded by tags.Length and reads tokens at the same index, so both
            // arrays are expected to be parallel output of one tokenize and tag pass. The first
            // equal token wins, so a word repeated in the sentence always gets the tag of its
            // first occurrence.
            for (int i = 0; i < tags.Length; i++) {
                // The comparison is ordinal and case-sensitive, so "The" does not find "the".
                if (tokens[i].Equals(token))
                    return tags[i];
            }

            return UNKNOWN_TOKEN;
        }

        /// <summary>
        /// POS tags a specific token by first taking the sentence that the token belongs to and
        /// passing it to the POS tagger. This is less efficient than POSTagToken(token, tokens, tags) because
        /// with that function, the POS tagger only POS tags the sentence once. In this function, the POS tagger POS tags
        /// the sentence for every token supplied.
        /// </summary>
        /// <param name="token">The token to POS tag.</param>
        /// <param name="sentence">The sentence with the desired token.</param>
        /// <returns>A POS tag if possible; PartOfSpeech.UNKNOWN_TOKEN if not.</returns>
        public static string POSTagFromSentence(string token, string sentence) {
            // If no tokenizer or tagger is registered, these return null and POSTagToken below
            // turns that into UNKNOWN_TOKEN.
            string[] tokens = TokenizeSentence(sentence);
            string[] tags = POSTagTokens(tokens);
            return POSTagToken(token, tokens, tags);
        }
        #endregion

        #region POS Tag Functions
        /// <summary>
        /// POS tag match types used by POSTagMatch; None matches any two tags.
        /// </summary>
        public enum POSTagMatchType { None, ExtremelyLoose, Loose, Full };

        /// <summary>
        /// Checks two POS tags to see if they match, or if they are part of the same category.
        /// </summary>
        /// <param name="posTag1">The first POS tag.</param>
        /// <param name="posTag2">The second POS tag.</param>
        /// <param name="type">The type of matching required.</param>
        /// <returns>True if the tags match with the specified matching type.</returns>
        public static bool POSTagMatch(string posTag1, string posTag2, POSTagMatchType type) {
            // A null or empty tag never matches, whatever the match type, and the check runs
            // before indexing [0] below.
            if (String.IsNullOrEmpty(posTag1) || String.IsNullOrEmpty(posTag2))
                return false;

            // Comparison is case-insensitive, so "nn" and "NN" count as equal and the first
            // letters are compared in upper case.
            posTag1 = posTag1.ToUpper();
            posTag2 = posTag2.ToUpper();
            char firstChar1 = posTag1[0];
            char firstChar2 = posTag2[0];

            // Identical tags match under every type, and None accepts any pair of non-empty tags.
            if (posTag1.Equals(posTag2) || type == POSTagMatchType.None)
                return true;

            // For ExtremelyLoose and Loose, a tag starting with N, J, R, V or W requires the other
            // tag to start with the same letter. Only posTag1's letter picks the rule, so ("DT",
            // "NN") passes this block while ("NN", "DT") fails.
            if (type != POSTagMatchType.Full) {
                if (firstChar1 == 'N' && firstChar2 != 'N')
                    return false;
                else if (firstChar1 == 'J' && firstChar2 != 'J')
                    return false;
                else if (firstChar1 == 'R' && firstChar2 != 'R')
                    return false;
                else if (firstChar1 == 'V' && firstChar2 != 'V')
                    return false;
                else if (firstChar1 == 'W' && firstChar2 != 'W')
                    return false;
            }

            // ExtremelyLoose needs only the shared first letter: "NN" vs "NNS" is true here. Loose
            // and Full go on below, where differing tags match only when both start with 'P', so
            // Full "PRP" vs "PRP$" is true but Full "NN" vs "NNS" is false.
            if (type == POSTagMatchType.ExtremelyLoose)
                return true;
            else if (firstChar1 == 'P' && firstChar2 == 'P')
                return true;

            return false;
        }
        #endregion

        #region POS Tag to English
        /// <summary>
        /// Takes the POS tag of a token and returns its English translation.
        /// </summary>
        /// <param name="posTag">The POS tag to be translated</param>
        /// <returns>English translation of the POS tag; "UNKNOWN" if not possible.</returns>
        public static string POSTagToEnglish(string posTag) {
            if (String.IsNullOrEmpty(posTag))
                return "UNKNOWN";

            int keyVal;
            Dictionary<string, int> posTags = new Dictionary<string, int>() {
                {"cc", 0}, {"cd", 1}, {"dt", 2}, {"ex", 3}, {"fw", 4},
                {"in", 5}, {"jj", 6}, {"jjr", 7}, {"jjs", 8}, {"ld", 9},
                {"ls", 10}, {"md", 11}, {"nn", 12}, {"nns", 13}, {"np", 14},
                {"nps", 15}, {"pdt", 16}, {"pos", 17}, {"prp", 18}, {"prp$", 19},
                {"rb", 20}, {"rbr", 21}, {"rbs", 22}, {"rp", 23}, {"sym", 24},
                {"to", 25}, {"uh", 26}, {"vb", 27}, {"vbd", 28}, {"vbg", 29},
                {"vbn", 30}, {"vbp", 31}, {"vbz", 32}, {"wdt", 33}, {"wp", 34},
                {"wp$", 35}, {"wrb", 36}, {".", 37}, {"none", 38}, {"$", 39},
                {"unk", 40}, {"hl", 41}, {",", 42}, {":", 43}, {UNKNOWN_TOKEN, 44}
            };

            // The keys are lowercase, so a tag is looked up as given and then in lowercase: the
            // tagger's "NN" finds "nn", "UNK" hits the UNKNOWN_TOKEN entry (44) while "unk" hits 40.
            if (!posTags.TryGetValue(posTag, out keyVal) && !posTags.TryGetValue(posTag.ToLower(), out keyVal))
                return "UNKNOWN";

            // Tag text is mapped to a number first and the number to English; a new tag needs both
            // a dictionary entry and a case here.
            switch(keyVal) {
                case 0: return "Coordinating conjunction";
                case 1: return "Cardinal number";
                case 2: return "Determiner";
                case 3: return "Existential there";
                case 4: return "Foreign word";
                case 5: return "Preposition or subordinating conjunction";
                case 6: return "Adjective";
                case 7: return "Adjective, comparative";
                case 8: return "Adjective, superlative";
                case 9: return "List item marker";
                case 10: return "List item marker";
                case 11: return "Modal";
                case 12: return "Noun, singular or mass";
                case 13: return "Noun, plural";
                case 14: return "Proper noun, singular";
                case 15: return "Proper noun, plural";
                case 16: return "Predeterminer";
                case 17: return "Possessive ending";
                case 18: return "Personal pronoun";
                case 19: return "Possessive pronoun";
                case 20: return "Adverb";
                case 21: return "Adverb, comparative";
                case 22: return "Adverb, superlative";
                case 23: return "Particle";
                case 24: return "Symbol";
                case 25: return "to";
                case 26: return "Interjection";
                case 27: return "Verb, base form";
                case 28: return "Verb, past tense";
                case 29: return "Verb, gerund or present participle";
                case 30: return "Verb, past participle";
                case 31: return "Verb, non - 3rd person singular present";
                case 32: return "Verb, 3rd person singular present";
                case 33: return "Wh - determiner";
                case 34: return "Wh - pronoun";
                case 35: return "Possessive wh - pronoun";
                case 36: return "Wh - adverb";
                case 37: return "Sentence-final punctuation";
                case 38: return "Grammatical Category not present";
                case 39: return "Currency";
                case 40: return "Unknown Token";
                case 41: return "Hyperlink";
                case 42: return "Comma";
                case 43: return "Colon";
                // Entry 44 returns the tag itself rather than a description.
                case 44: return UNKNOWN_TOKEN;
                default: break;
            }

            return "UNKNOWN";
        }
        #endregion

        #region POS Tag to Bitmap
        /// <summary>
        /// Translates a POS tag into a bitmap icon containing the POS tag
        /// in sans-serif text.
        /// </summary>
        /// <param name="posTag">The POS tag to be translated to a bitmap.</param>
        /// <param name="height">The desired height of the bitmap.</param>
        /// <param name="fontSize">Text size in pixels.</param>
        /// <returns>A bitmap icon containing the POS tag in sans-serif; null if unsuccessful.</returns>
        public static Image POSTagToIcon(string posTag, int height, int fontSize) {
            // Zero or negative sizes would make an invalid bitmap or font, so they return null up
            // front.
            if (String.IsNullOrEmpty(posTag) || height < 1 || fontSize < 1)
                return null;

            Color tagColor;
            // The fill colour depends only on the first letter of the tag, so "NN", "NNS" and "NP"
            // all share one colour; any letter not listed gets ExtraPOSTagColor.
            char firstChar = posTag.ToUpper()[0];
            switch (firstChar) {
                case 'N': tagColor = Colors.NounPOSTagColor; break;
                case 'R': tagColor = Colors.AdverbPOSTagColor; break;
                case 'V': tagColor = Colors.VerbPOSTagColor; break;
                case 'J': tagColor = Colors.AdjectivePOSTagColor; break;
                case 'P': tagColor = Colors.PronounPOSTagColor; break;
                case 'W': tagColor = Colors.JunctionalPOSTagColor; break;
                default: tagColor = Colors.ExtraPOSTagColor; break;
            }

            //Calculate bitmap width using text size
            Bitmap bmp = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bmp);
            Font drawFont = new Font("Microsoft Sans Serif", fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            // The width is the measured text width truncated to whole pixels plus 6 px of padding:
            // text measuring 20.7 px gives an icon 26 px wide. The height is the caller's, not the
            // text's.
            Bitmap measureBmp = bmp;
            bmp = new Bitmap(measureBmp, new Size((int)g.MeasureString(posTag, drawFont).Width + 6, height));
            g.Dispose();
            measureBmp.Dispose();
            g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            //Create bitmap and draw text
            Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);
            // The category colour is passed as the start colour, so it sits on the left of the
            // gradient and POSTagEndColor on the right.
            Pen borderPen = new Pen(Color.Black);
            DrawRoundedBorderGradientBox(g, r, 6, borderPen, tagColor, Colors.POSTagEndColor);
            borderPen.Dispose();
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            // The text is centred on the middle point of the box in both directions, so the 6 px
            // padding is split evenly left and right.
            g.DrawString(posTag, drawFont, Brushes.Black, Maths.GetCenter(r), sf);
            sf.Dispose();
            drawFont.Dispose();
            g.Dispose();
            
            return bmp;
        }

        /// <summary>
        /// Draws a rectangle in which all four corners are rounded. It also fills the rectangle with a left-to-right linear
        /// gradient.
        /// </summary>
        /// <param name="g">The graphics to draw with.</param>
        /// <param name="r">The bounds of the rounded rectangle.</param>
        /// <param name="radius">The radius to use when rounding corners of the rounded rectangle.</param>
        /// <param name="borderPen">Border pen of the background.</param>
        /// <param name="startColor">Left side color of the linear gradient.</param>
        /// <param name="endColor">Right side color of the linear gradient.</param>
        private static void DrawRoundedBorderGradientBox(Graphics g, Rectangle r, int radius, Pen borderPen, Color startColor, Color endColor) {
            /*
             * Draw On Some Rounded Corners!!
             * 
             * This function can be reused when you need rounded corners.
            */
            int adj = (int)((borderPen.Width / 2) + .5);
            // The box is shrunk by half the pen width, rounded up, so the border stroke stays
            // inside the bitmap: a 1 px pen gives adj = (int)(0.5 + 0.5) = 1.
            r.Inflate(-adj, -adj);
            borderPen.EndCap = borderPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            // Each arc's bounding square is radius by radius, so the visible corner curve has a
            // radius of half that value; a radius of 6 gives 3 px corners.
            gp.AddArc(r.X, r.Y, radius, radius, 180, 90);//Left Top Corner
            gp.AddArc(r.X + r.Width - radius, r.Y, radius, radius, 270, 90);//Right Top Corner
            gp.AddArc(r.X + r.Width - radius, r.Y + r.Height - radius, radius, radius, 0, 90);//Right Bottom Corner
            gp.AddArc(r.X, r.Y + r.Height - radius, radius, radius, 90, 90);//Left Bottom Corner
            gp.CloseFigure();

            // The gradient runs left to right across the shrunk rectangle, and the path is filled
            // before the border so the border is drawn on top.
            using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, startColor, endColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                g.FillPath(brush, gp);
            g.DrawPath(borderPen, gp);
            gp.Dispose();
        }
        #endregion
    }
}
