using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using TalvoDex.Controls;
using TalvoDex.Logging;
using TalvoDex.Support;
using TalvoDex.Thesaurus;

namespace TalvoDex {
    public sealed partial class frmMain : DevComponents.DotNetBar.Office2007RibbonForm {

        // The document window that is active, or null
        private frmDocument CurrentDocument {
            get { return this.ActiveMdiChild as frmDocument; }
        }

        // Moves the cursor to the start of the previous sentence or word
        private void PreviousSentenceButton_Click(object sender, System.EventArgs e) {

            // Initialize variables
            frmDocument frm = this.CurrentDocument;
            DevComponents.DotNetBar.ICommandSource commandSource = sender as DevComponents.DotNetBar.ICommandSource;
            if (frm == null || commandSource == null || commandSource.CommandParameter == null) {
                return;
            }
            // Matches only if the resource text is lower case, because the parameter is lowercased
            // with the current culture.
            bool wordMode = commandSource.CommandParameter.ToString().ToLower() == ResourceStrings.GetLocalizedString(54300);
            RichTextBoxX rtbSpinText = frm.SpinEditor;

            // Go back until a delimiter is found
            int offset = Math.Min(rtbSpinText.SelectionStart, rtbSpinText.TextLength - 1);
            for (; offset > 0; offset--) {
                if (!wordMode) {
                    if (ResourceStrings.GetLocalizedString(54317).IndexOf(rtbSpinText.Text[offset]) >= 0) {
                        break;
                    }
                }
                else {
                    if (ResourceStrings.GetLocalizedString(54326).IndexOf(rtbSpinText.Text[offset]) >= 0) {
                        break;
                    }
                }
            }

            // Go back until a letter or digit is found
            for (; offset > 0; offset--) {
                if (char.IsLetterOrDigit(rtbSpinText.Text[offset])) {
                    break;
                }
            }
            TextMarker marker = rtbSpinText.FindDelimitedText(offset, wordMode ? RichTextBoxX.TextDelimiterType.Word : RichTextBoxX.TextDelimiterType.Sentence);
            rtbSpinText.Select(marker.StartPos, 0);
            // The reselection below runs after this refresh, and only when the stored start is 0 or
            // more.
            this.BuildSpinners(true);
            if (!wordMode) {
                if (this.sentenceSynonymStart >= 0) {
                    frm.SpinEditor.Select(this.sentenceSynonymStart, this.sentenceSynonymLength);
                }
            }
            else {
                if (this.quickSpinWordStart >= 0) {
                    frm.SpinEditor.Select(this.quickSpinWordStart, this.quickSpinWordLength);
                }
            }
        }

        // Moves the cursor to the start of the next sentence or word
        private void NextSentenceButton_Click(object sender, System.EventArgs e) {

            // Initialize variables
            frmDocument frm = this.CurrentDocument;
            DevComponents.DotNetBar.ICommandSource commandSource = sender as DevComponents.DotNetBar.ICommandSource;
            if (frm == null || commandSource == null || commandSource.CommandParameter == null) {
                return;
            }
            bool wordMode = commandSource.CommandParameter.ToString().ToLower() == ResourceStrings.GetLocalizedString(54300);
            RichTextBoxX rtbSpinText = frm.SpinEditor;

            // Go forward until a sentence delimiter is found
            int offset = Math.Max(0, Math.Min(rtbSpinText.SelectionStart + rtbSpinText.SelectionLength, rtbSpinText.TextLength - 1));
            // In word mode this loop is skipped, so the cursor moves only to the next letter or
            // digit.
            for (; offset < rtbSpinText.Text.Length && !wordMode; offset++) {
                if (ResourceStrings.GetLocalizedString(54317).IndexOf(rtbSpinText.Text[offset]) >= 0) {
                    break;
                }
            }

            // Go forward until a letter or digit is found
            for (; offset < rtbSpinText.Text.Length; offset++) {
                if (char.IsLetterOrDigit(rtbSpinText.Text[offset])) {
                    break;
                }
            }
            rtbSpinText.Select(offset, 0);
            this.BuildSpinners(true);
            if (!wordMode) {
                if (this.sentenceSynonymStart >= 0) {
                    frm.SpinEditor.Select(this.sentenceSynonymStart, this.sentenceSynonymLength);
                }
            }
            else {
                if (this.quickSpinWordStart >= 0) {
                    frm.SpinEditor.Select(this.quickSpinWordStart, this.quickSpinWordLength);
                }
            }
        }

        // Removes blank characters from both ends of the selection
        private void TrimSelection() {

            // Initialize variables
            frmDocument frm = this.CurrentDocument;
            if (frm == null || frm.SpinEditor.SelectionLength <= 0) {
                return;
            }
            RichTextBoxX rtbSpinText = frm.SpinEditor;

            // Drop a leading blank
            if (rtbSpinText.SelectionLength > 0 && char.IsWhiteSpace(rtbSpinText.SelectedText[0])) {
                rtbSpinText.SelectionStart = rtbSpinText.SelectionStart + 1;
                rtbSpinText.SelectionLength = rtbSpinText.SelectionLength - 1;
            }

            // Drop a trailing blank
            if (rtbSpinText.SelectionLength > 1 && char.IsWhiteSpace(rtbSpinText.SelectedText[rtbSpinText.SelectionLength - 1])) {
                rtbSpinText.SelectionLength = rtbSpinText.SelectionLength - 1;
            }
        }

        // Trims the selection and limits it to its first line
        private void TrimSelectionToFirstLine() {
            this.TrimSelection();
            if (this.CurrentDocument == null || this.CurrentDocument.SpinEditor.SelectionLength <= 0) {
                return;
            }
            if (this.CurrentDocument.SpinEditor.SelectionLength > 0) {
                int newLineIndex = this.CurrentDocument.SpinEditor.SelectedText.IndexOf('\n');
                if (newLineIndex != -1) {
                    // A selection that starts with '\n' collapses to length 0 here.
                    this.CurrentDocument.SpinEditor.SelectionLength = newLineIndex;
                }
            }
        }

        // Returns the text up to the first newline
        private string GetFirstLine(string text) {
            int newLineIndex = text.IndexOf('\n');
            if (newLineIndex != -1) {
                return text.Substring(0, newLineIndex);
            }
            return text;
        }

        // Returns the text of every row in the given list
        private List<string> GetRowTexts(ListBoxX listBox) {
            List<string> rowTexts = new List<string>();
            foreach (ListBoxXRow row in listBox.Items) {
                rowTexts.Add(row.Value);
            }
            return rowTexts;
        }

        // Gets the synonyms of the given word without duplicates
        private List<string> GetSynonymList(string word) {
            // May return null. The null is passed on to the caller unchanged.
            List<string> synonyms = SCThesaurus.GetSynonyms(word, true);
            if (synonyms != null) {
                for (int i = 0; i < synonyms.Count; i++) {
                    synonyms[i] = CaseTools.Map(word, synonyms[i]);
                    // MatchCase can make two different entries equal. IndexOf finds an earlier
                    // equal entry, so the first one is kept, and i-- rechecks the entry that moves
                    // into the freed slot.
                    if (synonyms.IndexOf(synonyms[i]) != i) {
                        synonyms.RemoveAt(i);
                        i--;
                    }
                }
            }
            return synonyms;
        }

        // Gets the sentence at the cursor position within the given editor
        private string GetCurrentSentence(frmDocument frm) {
            TextMarker marker;
            return this.GetTextAtCursor(frm, out marker, RichTextBoxX.TextDelimiterType.Sentence, false);
        }

        // Gets the text at the cursor position within the given editor
        private string GetTextAtCursor(frmDocument frm, out TextMarker marker, RichTextBoxX.TextDelimiterType delimiterType, bool spinnerText) {

            // Initialize variables
            marker = default(TextMarker);
            // Returns empty text unless the spin editor is the document's editor in use (not
            // ActiveControl, which Mono clears while the focus is in a side panel).
            if (frm == null || frm.ActiveEditor != frm.SpinEditor) {
                return string.Empty;
            }
            // Get current text and start position
            if (frm.SpinEditor.Text.Length == 0) {
                return string.Empty;
            }
            int pos = frm.SpinEditor.SelectionStart;
            // SelectionStart can equal Length when the cursor is at the end. Clamping keeps
            // Text[pos] in range.
            if (pos > frm.SpinEditor.Text.Length - 1) {
                pos = frm.SpinEditor.Text.Length - 1;
            }
            // Step back off characters that don't belong to the text
            if (pos > 1) {
                // Steps back at most twice over a character that is not a letter, digit or '{',
                // and never across a line start. The check pos > 1 keeps pos - 1 at zero or above
                // for both steps.
                for (int i = 0; i < 2; i++) {
                    if (frm.SpinEditor.Text[pos - 1] != '\n' && !char.IsLetterOrDigit(frm.SpinEditor.Text[pos]) && frm.SpinEditor.Text[pos] != '{') {
                        pos--;
                    }
                }
            }
            // Get the text around the cursor
            marker = frm.SpinEditor.FindDelimitedText(pos, delimiterType);
            // Pulls a marker that starts past the text back onto the last character.
            if (marker.StartPos != 0 && marker.StartPos >= frm.SpinEditor.TextLength) {
                marker.StartPos = frm.SpinEditor.TextLength - 1;
                marker.Length = 1;
            }

            // Make selection markers respect the spin separators
            if (marker.Length > 1 && marker.StartPos < frm.SpinEditor.Text.Length) {
                // A marker that starts on a spin separator or closing brace is shifted right by
                // one, so that character is not returned as text.
                if (frm.SpinEditor.Text[marker.StartPos] == '|' || frm.SpinEditor.Text[marker.StartPos] == '}') {
                    marker = new TextMarker(marker.StartPos + 1, marker.Length - 1);
                }
            }
            // The end is trimmed only when the marker stops before the end of the text. A marker
            // that runs to the last character keeps its final separator.
            if (marker.Length > 1 && marker.StartPos + marker.Length < frm.SpinEditor.Text.Length) {
                if (frm.SpinEditor.Text[marker.StartPos + marker.Length - 1] == '|' || frm.SpinEditor.Text[marker.StartPos + marker.Length - 1] == '}') {
                    marker = new TextMarker(marker.StartPos, marker.Length - 1);
                }
            }
            if (spinnerText) {
                if (marker.Length > 1 && marker.StartPos < frm.SpinEditor.Text.Length) {
                    if (frm.SpinEditor.Text[marker.StartPos] == '{') {

                        int spinEnd = marker.StartPos;
                        // The first character is the opening '{', so the depth becomes 1 right
                        // away. Nested pairs raise and lower it, and only a '}' at depth 1 ends
                        // the scan. A line break also ends it, so a spin never reaches past its
                        // line.
                        for (int bracketDepth = 0; spinEnd < frm.SpinEditor.Text.Length; spinEnd++) {
                            if (frm.SpinEditor.Text[spinEnd] == '}' && bracketDepth == 1 ||
                                frm.SpinEditor.Text[spinEnd] == '\r' || frm.SpinEditor.Text[spinEnd] == '\n') {
                                break;
                            }
                            if (frm.SpinEditor.Text[spinEnd] == '}') {
                                bracketDepth--;
                            }
                            else if (frm.SpinEditor.Text[spinEnd] == '{') {
                                bracketDepth++;
                            }
                        }
                        // The marker grows to include the closing brace (+1), or to the end of the
                        // text when none closes the spin, and only when the scan ended past the cursor.
                        if (spinEnd > pos) {
                            marker = new TextMarker(marker.StartPos, Math.Min(spinEnd + 1, frm.SpinEditor.Text.Length) - marker.StartPos);
                        }
                    }
                }
            }
            // Make selection markers respect blank characters
            if (marker.Length > 1 && marker.StartPos < frm.SpinEditor.Text.Length) {
                // Trims only one blank at each end, after the separator and brace trimming above.
                if (char.IsWhiteSpace(frm.SpinEditor.Text[marker.StartPos])) {
                    marker = new TextMarker(marker.StartPos + 1, marker.Length - 1);
                }
            }
            if (marker.Length > 1 && marker.StartPos + marker.Length < frm.SpinEditor.Text.Length) {
                if (char.IsWhiteSpace(frm.SpinEditor.Text[marker.StartPos + marker.Length - 1])) {
                    marker = new TextMarker(marker.StartPos, marker.Length - 1);
                }
            }
            // Get text from marker
            return frm.SpinEditor.Substring(marker);
        }

        // Compares key-value pairs by descending value
        private static int SortWordDensityKeyValuePair(KeyValuePair<string, float> x, KeyValuePair<string, float> y) {
            // Negating the CompareTo result sorts from highest to lowest. Single.CompareTo returns
            // only -1, 0 or 1, so the negation cannot overflow, and NaN values sort last.
            return -1 * x.Value.CompareTo(y.Value);
        }

        internal sealed class SpinRecord : IComparable<SpinRecord> {
            public string Text;
            public int WordCount;
            public int Start;
            public int Offset;
            public int Length;
            public int Depth;
            public List<string> Variants;
            public List<string> Synonyms;
            public SpinRecord(string text, int wordCount, int start, int offset, int length, int depth, List<string> variants, List<string> synonyms) {
                this.Text = text;
                this.WordCount = wordCount;
                this.Start = start;
                this.Offset = offset;
                this.Length = length;
                this.Depth = depth;
                this.Variants = variants;
                this.Synonyms = synonyms;
            }
            // The text as written in the document, before any spin choice
            public string OriginalText {
                get { return this.Text; }
            }
            // The number of choices of the spin block: the text itself and its spun variants
            public int ChoiceCount {
                get { return this.Variants != null ? this.Variants.Count + 1 : 1; }
            }
            public override string ToString() {
                // The record text starts with the hash code, so it changes whenever GetHashCode
                // inputs change.
                string recordString = string.Concat(new string[] {
                    this.GetHashCode().ToString(ResourceStrings.GetLocalizedString(54739)),
                    ResourceStrings.GetLocalizedString(54742),
                    this.Text,
                    ResourceStrings.GetLocalizedString(54747),
                    this.WordCount.ToString(),
                    ResourceStrings.GetLocalizedString(54754),
                    this.Start.ToString(),
                    ResourceStrings.GetLocalizedString(1258),
                    this.Offset.ToString(),
                    ResourceStrings.GetLocalizedString(52219),
                    this.Length.ToString(),
                    ResourceStrings.GetLocalizedString(54759),
                    this.Depth.ToString(),
                    ResourceStrings.GetLocalizedString(54742)
                });
                if (this.Variants != null && this.Variants.Count > 0) {
                    foreach (string tag in this.Variants) {
                        recordString += tag + ResourceStrings.GetLocalizedString(52219);
                    }
                    // Drops the last character, which works only while the separator from 52219 is
                    // one character long.
                    recordString = recordString.Substring(0, recordString.Length - 1);
                }
                recordString += ResourceStrings.GetLocalizedString(54768);
                if (this.Synonyms != null && this.Synonyms.Count > 0) {
                    foreach (string keyWord in this.Synonyms) {
                        recordString += keyWord + ResourceStrings.GetLocalizedString(52219);
                    }
                    recordString = recordString.Substring(0, recordString.Length - 1);
                }
                recordString += ResourceStrings.GetLocalizedString(54777);
                return recordString;
            }
            public int CompareTo(SpinRecord other) {
                int orderByRank = this.Start.CompareTo(other.Start);
                // Sorts by Start, then by WordCount when starts are equal. Length, Depth and
                // Offset do not affect the order. other must not be null.
                return orderByRank != 0 ? orderByRank : this.WordCount.CompareTo(other.WordCount);
            }
            public override int GetHashCode() {
                // Text must not be null, or this throws. ToString calls GetHashCode, so it
                // carries the same requirement.
                int primeHashCode = this.Text.GetHashCode();
                // Each part is shifted into its own byte: WordCount << 24, Length << 16, variant
                // count << 8, synonym count in the low byte. For example, WordCount 1, Length 2, 3
                // variants and 4 synonyms give 16777216 + 131072 + 768 + 4 = 16909060
                // (0x01020304). Values above 255 carry into the next byte, and a large WordCount
                // wraps silently in unchecked int arithmetic.
                int combineMajorAndMinor = (this.WordCount * 16777216) + (this.Length * 65536);
                int combineTagsHash = (this.Variants != null ? (this.Variants.Count * 256) : 0);
                int combineKeywordsHash = this.Synonyms != null ? this.Synonyms.Count : 0;
                return primeHashCode ^ (combineMajorAndMinor + combineTagsHash + combineKeywordsHash);
            }
        }
        private delegate void LogHandler(string logFilename, LogMessageTypes type, string message, bool showInMemoryLog);

        private sealed class SpinCursor {
            public int Index;
            public frmMain Owner;
            // A nested record has its counterpart in a shallower record that spans it and whose
            // text holds its text, so it stands in the first choice of the enclosing spin.
            public bool Matches(SpinRecord record) {
                SpinRecord nested = this.Owner.SpinRecords[this.Index];
                return record.Depth < nested.Depth
                    && record.Offset <= nested.Offset && nested.Offset + nested.Length <= record.Offset + record.Length
                    && (" " + record.Text + " ").IndexOf(" " + nested.Text + " ") >= 0;
            }
        }
        private enum helpItems {
            WebsiteHelp = 0,
            WebsiteVideos = 1,
            WebSiteSupport = 2,
            WebsiteAffiliate = 3,
            LicenseUnlock = 4,
            LicenseInfo = 5,
            About = 6
        };
        private sealed class SpinIndexState {
            public int Index;
        }
        private sealed class SpinMatchState {
            public frmMain.SpinIndexState IndexState;
            public System.Text.StringBuilder Phrase;
            public frmMain Owner;
            // The phrase is listed when a record with its text starts where its first word does
            public bool Matches(SpinRecord record) {
                return record.Text == this.Phrase.ToString() && record.Offset == this.Owner.SpinRecords[this.IndexState.Index].Offset;
            }
        }
        private sealed class SpinRange {
            public int Start;
            public int Depth;
        }
        private sealed class SpinRunState {
            public int Position;
        }
        private sealed class SpinHandler {
            public frmMain.SpinRunState RunState;
            public frmMain.SpinRange Range;
            public string Word;
            // The word is listed when a record with its text covers the word's place in the text
            public bool Matches(SpinRecord record) {
                int position = this.Range.Start + this.RunState.Position + this.Range.Depth;
                return record.Text == this.Word && record.Offset <= position && position < record.Offset + record.Length;
            }
        }
    }
}

namespace TalvoDex.Support {

    // Markup tokens and labels
    internal sealed class DelimiterTokens {
        internal const char BacktickChar = '`';
        internal const char TildeChar = '~';
        internal const string BangToken = "!";
        internal const string TildeBangToken = "~!";
        private static readonly string reservedLabel = ResourceStrings.GetLocalizedString(99651);
        internal static string LabelOne = ResourceStrings.GetLocalizedString(99783);
        internal static string LabelTwo = ResourceStrings.GetLocalizedString(99848);
        internal static string LabelThree = ResourceStrings.GetLocalizedString(99851);
        public DelimiterTokens() {
        }
    }

    internal sealed class ReservedType {
        public ReservedType() {
        }
    }

    // State of an MD5 digest computation
    internal sealed partial class DigestContext {
        /// <summary>
        /// 16 words of 32 bits make one 64-byte MD5 input block.
        /// </summary>
        private const int BlockWords = 16;
        private byte[] buffer;
        private int bufferIndex;
        private long byteCount;
        private int stateA;
        private int stateB;
        private int stateC;
        private int stateD;
        private int wordIndex;
        private int[] block = new int[BlockWords];
        internal DigestContext() {
            buffer = new byte[4];
            // Reset sets the chaining state, so a new context is ready to digest right away.
            Reset();
        }

        // Shift amounts for round 1:
        private static readonly int S11 = 7;
        private static readonly int S12 = 12;
        private static readonly int S13 = 17;
        private static readonly int S14 = 22;

        // Shift amounts for round 2:
        private static readonly int S21 = 5;
        private static readonly int S22 = 9;
        private static readonly int S23 = 14;
        private static readonly int S24 = 20;

        // Shift amounts for round 3:
        private static readonly int S31 = 4;
        private static readonly int S32 = 11;
        private static readonly int S33 = 16;
        private static readonly int S34 = 23;

        // Shift amounts for round 4:
        private static readonly int S41 = 6;
        private static readonly int S42 = 10;
        private static readonly int S43 = 15;
        private static readonly int S44 = 21;
    }
}
