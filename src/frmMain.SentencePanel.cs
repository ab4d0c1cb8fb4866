/*
 * Builds a panel of synonym lists for the sentence at the caret and writes chosen synonyms back
 * into the editor, either as plain words or as spintax nodes. BuildSentencePanel hands the
 * sentence to SpinEngine.AnalyseDocumentContent, whose callbacks (AddPlainSegment,
 * AddSpunSegments, AddUnspunSegment) fill the shared SpinRecords list. It then adds known
 * multi-word phrases, sorts the records and lays out header labels and lists named by column and
 * row, so later rebuilds can reuse or remove them. Replacement runs from ReplaceAllMatches through
 * FindWholeWord to ApplySpinResult. ApplySpinResult leaves the new text selected, and the caller
 * reads that selection to advance and to keep the user's selection in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using TalvoDex.Controls;
using TalvoDex.Spinning;
using TalvoDex.Support;

namespace TalvoDex {

	// main spinner class
	public sealed partial class frmMain : Office2007RibbonForm {

		#region Private Methods

		// build single spintext node from list
		private string SpinWords(string text, List<string> spintax, bool title) {

			// make sure spintaxes exist
			if (spintax == null) {
				// A null list returns the text unchanged, without braces.
				return text;
			}

			// apply spintax cases
			bool found = false;
			string spintext = text;

			// go through spintax list
			foreach (string synonym in spintax) {
				// Each synonym that differs exactly from the text is appended after a pipe, passed
				// through CaseTools.Map with the text; an exact duplicate is skipped, so the text
				// stays the first option.
				if (synonym != text) {
					spintext = spintext + '|' + CaseTools.Map(text, synonym);
					found = true;
				}
			}
			// add spintax result tags
			if (found) {
				// Braces are added only when at least one alternative was appended: "big" with
				// ["big","large"] gives "{big|large}" after case mapping, while ["big"] or an
				// empty list leaves plain "big".
				spintext = '{' + spintext + '}';
			}
			// done
			return spintext;
		}

		// replace the context word once or everywhere in the document
		private void ReplaceAllMatches(frmDocument document, string findWord, bool replaceAll, bool singleWord) {

			// check document exists
			if (document == null) {
				// done
				return;
			}
			// get noun text
			string spinNoun = ContextLabel.Text;

			// update document editor
			document.SpinEditor.SuspendLayout();

			// Without replaceAll only the current selection is rewritten, using the context
			// label's text.
			if (!replaceAll) {
				ApplySpinResult(document, spinNoun, findWord, singleWord);
			} else {
				// The marker records where the user's selection started, so it can be restored
				// after replacements shift the text.
				TextMarker textMarker = new TextMarker(document.SpinEditor.SelectionStart, 0);
				int position = 0;
				do {
					// Searching starts at the document start; FindWholeWord selects each match,
					// and a non-empty selection keeps the loop going.
					position = FindWholeWord(document.SpinEditor, spinNoun, position);
					if (position > -1 && document.SpinEditor.SelectionLength > 0) {
						int wordStart, wordLength, replacedLength;
						List<string> words = SpinEngine.GetSynsFromSpin(document.SpinEditor.Text, document.SpinEditor.SelectionStart, -1, false, true, out wordStart, out wordLength);
						// If the match is not inside a spin node whose first option equals the
						// noun (ignoring case), only the matched word is replaced. Otherwise the
						// whole node is selected, so it is rebuilt rather than nested. Either way
						// spinNoun changes here and becomes the search term of the next pass.
						if (words == null || words.Count == 0 || words[0].ToLower() != spinNoun.ToLower()) {
							spinNoun = document.SpinEditor.SelectedText;
							replacedLength = spinNoun.Length;
						} else {
							spinNoun = CaseTools.Map(words[0], spinNoun);
							document.SpinEditor.Select(wordStart, wordLength);
							replacedLength = wordLength;
						}
						ApplySpinResult(document, spinNoun, findWord, singleWord);

						// keep the original selection in place
						if (position >= textMarker.StartPos - 1 && (textMarker.Length == 0 || position == textMarker.StartPos)) {
							textMarker = new TextMarker(textMarker.StartPos, document.SpinEditor.SelectionLength);
						} else if (position < textMarker.StartPos) {
							textMarker = new TextMarker(textMarker.StartPos + document.SpinEditor.SelectionLength - replacedLength, textMarker.Length);
						}
						// Skipping past the inserted text keeps the new node, which contains the
						// word again, from being matched on the next pass.
						position += document.SpinEditor.SelectionLength;
					}
				} while (position > -1 && document.SpinEditor.SelectionLength > 0 && position < document.SpinEditor.Text.Length);

				document.SpinEditor.Select(textMarker);
			}
			document.SpinEditor.ResumeLayout();

			// The document is flagged as changed once, after all replacements.
			document.UpdateDocumentChanged(true);

			if (singleWord) {
				RichTextBoxX editor = document.SpinEditor;
				// In single-word mode the selection start moves to the end of the replacement
				// before the document's next command is clicked.
				editor.SelectionStart = editor.SelectionStart + document.SpinEditor.SelectionLength;
				document.docCommandNext.RaiseClick();
			}
		}

		// Finds the next whole word from start and selects it, as the framework's RichTextBox.Find
		// does with WholeWord; Mono's Find only returns the position, and takes only blanks and
		// brackets for word breaks (not punctuation or spin syntax).
		private static int FindWholeWord(RichTextBoxX editor, string word, int start) {
			int position = start;
			// RichTextBoxFinds.None makes Find case-insensitive; the loop ends at the text's end
			// or when no occurrence remains.
			while (position < editor.TextLength && (position = editor.Find(word, position, RichTextBoxFinds.None)) > -1) {
				int end = position + word.Length;
				// A hit counts only if no letter or digit touches it on either side. Searching
				// "cat" in "concat cat" first finds 3, which is rejected because 'n' precedes it,
				// then finds 7, which ends at the text's end and is selected.
				if ((position == 0 || !char.IsLetterOrDigit(editor.Text[position - 1])) && (end >= editor.TextLength || !char.IsLetterOrDigit(editor.Text[end]))) {
					editor.Select(position, word.Length);
					return position;
				}
				// Advancing one character, not the word length, keeps overlapping hits reachable.
				position++;
			}
			return -1;
		}

		// replace the selection with a synonym or a spintax node
		private void ApplySpinResult(frmDocument document, string nounText, string findWord, bool singleWord) {
			string newArticle = string.Empty;
			// The start is saved before the text changes so the replacement can be reselected from
			// the same place.
			int startSelect = document.SpinEditor.SelectionStart;

			List<string> nouns = GetSelectedSynonyms(lstQuickSpin);
			// The typed word is removed once and put at index 0, so it becomes the first
			// alternative and appears only once if it was also checked.
			if (!string.IsNullOrEmpty(findWord) && nouns != null) {
				// A word the user typed comes first among the checked synonyms.
				nouns.Remove(findWord);
				nouns.Insert(0, findWord);
			}
			if (singleWord) {
				if (nouns != null && nouns.Count > 0) {
					// With a single-word replace, a typed word is used, else the checked synonym;
					// with none, the context word is kept.
					nounText = GetSelectedWord(document, findWord);
				}
				// Single-word mode writes a plain word carrying the casing of the current
				// selection; the other branch builds a spin node from nounText and the checked
				// synonyms.
				newArticle = CaseTools.Map(document.SpinEditor.SelectedText, nounText);
			} else {
				newArticle = SpinWords(nounText, nouns, true);
			}

			// inject new spintext and select it
			document.SpinEditor.SelectedText = newArticle;
			document.SpinEditor.UpdateDirtyTextRange(document.SpinEditor.SelectionStart, document.SpinEditor.SelectionLength);
			// The replacement stays selected; ReplaceAllMatches reads its length from
			// SelectionLength.
			document.SpinEditor.Select(startSelect, newArticle.Length);
		}

		// the texts of the checked rows of a synonym list
		private List<string> GetSelectedSynonyms(ListBoxX list) {
			// Returns an empty list when nothing is checked; ListBoxXRow items give their Value,
			// other items give their ToString text.
			List<string> synonyms = new List<string>();
			foreach (object item in list.SelectedItems) {
				ListBoxXRow row = item as ListBoxXRow;
				synonyms.Add(row != null ? row.Value : item.ToString());
			}
			return synonyms;
		}

		// build the synonym lists for the current sentence
		private void BuildSentencePanel(bool force) {

			// get document window
			frmDocument document = ActiveMdiChild as frmDocument;
			if (document == null || !panelSentence.Visible) {
				// done
				return;
			}
			// try get text line
			TextMarker line;
			// GetTextAtCursor returns the sentence and its range in line; GetSynsFromSpin then
			// writes the span of a spin node found in it into the sentencePanelStart and
			// sentencePanelLength fields.
			string sentence = GetTextAtCursor(document, out line, RichTextBoxX.TextDelimiterType.Sentence, false);

			// refine line
			List<string> splitSentence = SpinEngine.GetSynsFromSpin(sentence, 0, -1, true, true, out sentencePanelStart, out sentencePanelLength);
			string spinSentence = "";
			if (line.Length > 0) {
				// With no node, or a node shorter than the sentence minus two characters, the
				// whole sentence is used and the panel range is the line. A 40-character sentence
				// needs a node of at least 38 characters.
				if (splitSentence == null || sentencePanelLength < sentence.Length - 2) {
					spinSentence = sentence;
					sentencePanelStart = line.StartPos;
					sentencePanelLength = line.Length;
				} else {
					// Otherwise the panel shows the node's first option; the line start moves one
					// character ahead and is added to make the node start absolute.
					spinSentence = splitSentence[0];
					if (line.Length > 0 && line.StartPos < document.SpinEditor.Text.Length - 1) {
						line.StartPos = line.StartPos + 1;
						line.Length -= 1;
					}
					if (sentencePanelStart >= 0) {
						sentencePanelStart += line.StartPos;
					}
				}
			}

			// An empty line leaves spinSentence empty, which disables every panel control and
			// stops here.
			bool hasSentence = document != null && !string.IsNullOrEmpty(spinSentence);
			foreach (Control control in panelSentence.Controls) {
				control.Enabled = hasSentence;
			}
			if (!hasSentence) {
				return;
			}
			if (!force) {
				// An unforced call skips the rebuild when the text is unchanged, the editor lacks
				// focus or the panel is hidden.
				if (spinSentence == lastSentencePanelText || !document.SpinEditor.Focused || !panelSentence.Visible) {
					return;
				}
			}

			// spin the sentence and collect its parts
			lastSentencePanelText = spinSentence;
			// SpinRecords is shared with the three callbacks that AnalyseDocumentContent calls for
			// spun nodes, unspun text and plain words.
			SpinRecords = new List<SpinRecord>();
			SpinEngine.AnalyseDocumentContent(spinSentence + ResourceStrings.GetLocalizedString(54245), false, false, -1, random, new SpinEngine.SpinContentFound(AddSpunSegments), new SpinEngine.HTMLContentFound(AddUnspunSegment), new SpinEngine.WordContentFound(AddPlainSegment), null);

			SpinCursor cursor = new SpinCursor();
			cursor.Owner = this;
			for (cursor.Index = 0; cursor.Index < SpinRecords.Count; cursor.Index++) {
				// Records below top level are dropped unless cursor.Matches, which reads the
				// current index through the cursor, accepts some record. The index steps back
				// after a removal so the next record is not skipped.
				if (SpinRecords[cursor.Index].Depth > 0 && !SpinRecords.Exists(new Predicate<SpinRecord>(cursor.Matches))) {
					SpinRecords.RemoveAt(cursor.Index);
					cursor.Index--;
				}
			}
			SpinRecords.Sort();

			// add known phrases made of following words
			SpinIndexState indexState = new SpinIndexState();
			// Each single-word record starts a phrase that grows by every following single-word
			// record; multi-word records in between are passed over.
			for (indexState.Index = 0; indexState.Index < SpinRecords.Count - 1; indexState.Index++) {
				if (SpinRecords[indexState.Index].WordCount == 1) {
					Predicate<SpinRecord> phraseMatch = null;
					SpinMatchState matchState = new SpinMatchState();
					matchState.IndexState = indexState;
					matchState.Owner = this;
					matchState.Phrase = new StringBuilder(SpinRecords[indexState.Index].Text);
					int wordCount = 1;
					for (int next = indexState.Index + 1; next < SpinRecords.Count; next++) {
						if (SpinRecords[next].WordCount == 1) {
							matchState.Phrase.Append(ResourceStrings.GetLocalizedString(38721) + SpinRecords[next].Text);
							wordCount++;
							if (phraseMatch == null) {
								// The predicate is created once per starting word and bound to
								// matchState, whose Phrase keeps growing.
								phraseMatch = new Predicate<SpinRecord>(matchState.Matches);
							}
							// A phrase not yet recorded is added only if GetSynonymList knows it.
							// Its span runs from the first word's start to the last word's end:
							// first at 0 and last at 8 with length 3 gives 11. Added records have
							// a WordCount above one, so they never start or extend a phrase.
							if (!SpinRecords.Exists(phraseMatch)) {
								List<string> synonyms = GetSynonymList(matchState.Phrase.ToString());
								if (synonyms != null) {
									SpinRecord first = SpinRecords[indexState.Index];
									SpinRecords.Add(new SpinRecord(matchState.Phrase.ToString(), wordCount, first.Start, first.Offset, SpinRecords[next].Start - first.Start + SpinRecords[next].Length, first.Depth, null, synonyms));
								}
							}
						}
					}
				}
			}
			// Sorting again places the new phrase records among the others.
			SpinRecords.Sort();

			// A header label is named prefix+column and a list prefix+column+separator+row; these
			// names are parsed back below to reuse or remove controls.
			string spinPrefix = ResourceStrings.GetLocalizedString(54248);
			string spinSeparator = ResourceStrings.GetLocalizedString(54267);
			string sentenceName = ResourceStrings.GetLocalizedString(54270);

			panelSentence.SuspendLayout();
			panelSentence.UseWaitCursor = true;
			// Locations add AutoScrollPosition so controls created while the panel is scrolled
			// land at the right place in its content.
			Point scroll = panelSentence.AutoScrollPosition;
			// Slot n of rowSpans belongs to phrase row n+1 and holds how many more columns its
			// phrase still covers; zero means the row is free.
			List<int> rowSpans = new List<int>();
			int column = -1;
			int row = 0;

			for (int index = 0; index < SpinRecords.Count; index++) {
				SpinRecord record = SpinRecords[index];
				if (record.WordCount == 1) {

					// remove surplus lists of the previous column
					for (int controlIndex = 0; controlIndex < panelSentence.Controls.Count; controlIndex++) {
						Control control = panelSentence.Controls[controlIndex];
						// Here column and row still describe the previous column, so its lists
						// below the last row used are removed; the index steps back after each
						// removal.
						string columnName = spinPrefix + column + spinSeparator;
						if (control.GetType() == typeof(ListBoxX) && control.Name.StartsWith(columnName)) {
							int controlRow = int.Parse(control.Name.Substring(columnName.Length, control.Name.Length - columnName.Length));
							if (controlRow > row) {
								panelSentence.Controls.Remove(control);
								control.Dispose();
								controlIndex--;
							}
						}
					}
					// Each new column uses up one column of every open phrase: a 3-word phrase
					// goes 3, 2, 1, 0, freeing its row from the column after its last word.
					for (int span = 0; span < rowSpans.Count; span++) {
						if (rowSpans[span] > 0) {
							rowSpans[span] = rowSpans[span] - 1;
						}
					}

					// column header
					row = 0;
					column++;
					string labelName = spinPrefix + column;
					if (panelSentence.Controls.ContainsKey(labelName)) {
						if (panelSentence.Controls[labelName].Text != record.Text) {
							panelSentence.Controls[labelName].Text = record.Text;
						}
					} else {
						Label label = new Label();
						label.Text = record.Text;
						label.AutoEllipsis = true;
						label.ForeColor = Color.Navy;
						label.TextAlign = ContentAlignment.MiddleLeft;
						// Columns sit 100 px apart.
						label.Location = new Point(column * 100 + 2 + scroll.X, 2 + scroll.Y);
						label.Size = new Size(100, 17);
						label.Font = new Font(ResourceStrings.GetLocalizedString(1), 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
						label.Name = labelName;
						panelSentence.Controls.Add(label);
					}
				} else {

					// find a free row for the phrase
					row = 0;
					// A phrase takes the first free slot, whose row is the slot index plus one;
					// with none free, a new slot is added.
					bool placed = false;
					for (int span = 0; span < rowSpans.Count; span++) {
						row++;
						if (rowSpans[span] == 0) {
							placed = true;
							rowSpans[span] = record.WordCount;
							break;
						}
					}
					if (!placed) {
						row++;
						rowSpans.Add(record.WordCount);
					}

					// remove lists covered by the phrase
					for (int controlIndex = 0; controlIndex < panelSentence.Controls.Count; controlIndex++) {
						Control control = panelSentence.Controls[controlIndex];
						if (control.Name.StartsWith(spinPrefix) && control.Name.IndexOf(spinSeparator) >= 0) {
							int separatorIndex = control.Name.IndexOf(spinSeparator);
							int controlColumn = int.Parse(control.Name.Substring(spinPrefix.Length, separatorIndex - spinPrefix.Length));
							int controlRow = int.Parse(control.Name.Substring(separatorIndex + spinSeparator.Length, control.Name.Length - separatorIndex - spinSeparator.Length));
							// Lists in the same row of the other columns the phrase spans are
							// removed, since the phrase list is drawn across them; a 3-word phrase
							// in column 2 removes that row's lists in columns 3 and 4.
							if (controlRow == row && controlColumn > column && controlColumn < column + record.WordCount) {
								panelSentence.Controls.Remove(control);
								control.Dispose();
								controlIndex--;
							}
						}
					}
				}

				// Only row 0 (words) and row 1 (the first phrase row) get lists; phrases in later
				// rows keep their slot but are not shown.
				if (row <= 1) {
					string listName = spinPrefix + column + spinSeparator + row;
					ListBoxX list = null;
					if (panelSentence.Controls.ContainsKey(listName)) {
						list = (ListBoxX)panelSentence.Controls[listName];
						// The handler is detached while the list is cleared and refilled, so these
						// changes trigger no replacement; reattaching at the end leaves one
						// subscription.
						list.SelectedIndexChanged -= ReplaceWordWithSynonym;
						list.ClearSelected();
						// Items and size are renewed only when the new record's hash code differs
						// from that of the list's previous record.
						if (((SpinRecord)list.Tag).GetHashCode() != record.GetHashCode()) {
							list.Items.Clear();
							if (record.Synonyms != null) {
								list.Items.AddRange(record.Synonyms.ToArray());
							} else {
								list.Items.Clear();
							}
							// Width spans WordCount columns less 2 px; height is 100 for words and
							// 60 for phrases.
							list.Size = new Size(100 * record.WordCount - 2, record.WordCount > 1 ? 60 : 100);
						}
					} else {
						list = new ListBoxX();
						// Row 0 starts at y 20 and row 1 at 122; each later row would sit 62 px
						// lower.
						list.Location = new Point(column * 100 + 2 + scroll.X, scroll.Y + 20 + (row > 0 ? 102 + (row - 1) * 62 : 0));
						list.Size = new Size(100 * record.WordCount - 2, record.WordCount > 1 ? 60 : 100);
						list.Name = listName;
						list.SelectionMode = SelectionMode.MultiSimple;
						list.Enter += SelectSentenceText;
						if (record.Synonyms != null) {
							list.Items.AddRange(record.Synonyms.ToArray());
						}
						panelSentence.Controls.Add(list);
					}
					list.Tag = record;

					// keep only the spun variants and select them
					if (record.Variants != null && record.Synonyms != null) {
						// For a spun record only its variants stay listed, each selected; walking
						// backwards keeps RemoveAt from shifting unvisited items.
						for (int item = list.Items.Count - 1; item >= 0; item--) {
							bool selected = false;
							foreach (string variant in record.Variants) {
								if (variant == list.Items[item].ToString()) {
									list.SelectedIndex = item;
									selected = true;
									break;
								}
							}
							if (!selected) {
								list.Items.RemoveAt(item);
							}
						}
					}
					list.SelectedIndexChanged += ReplaceWordWithSynonym;
				}
			}

			// spacer after the last column
			if (panelSentence.Controls.ContainsKey(sentenceName)) {
				// The spacer is replaced on each rebuild and placed 20 px past the last column.
				panelSentence.Controls[sentenceName].Dispose();
				panelSentence.Controls.RemoveByKey(sentenceName);
			}
			Label spacer = new Label();
			spacer.Text = "";
			spacer.Size = new Size(20, 1);
			spacer.Location = new Point((column + 1) * 100 + 20 + scroll.X, 1 + scroll.Y);
			spacer.Name = sentenceName;
			panelSentence.Controls.Add(spacer);

			// remove controls left over from a longer sentence
			for (int controlIndex = 0; controlIndex < panelSentence.Controls.Count; controlIndex++) {
				Control control = panelSentence.Controls[controlIndex];
				if (control.Name.StartsWith(spinPrefix)) {
					string name = control.Name;
					int separatorIndex = name.IndexOf(spinSeparator);
					// Header labels have no separator, so their row comes from a localized string.
					int controlColumn = int.Parse(name.Substring(spinPrefix.Length, (separatorIndex >= 0 ? separatorIndex : name.Length) - spinPrefix.Length));
					int controlRow = int.Parse(separatorIndex >= 0 ? name.Substring(separatorIndex + spinSeparator.Length, name.Length - separatorIndex - spinSeparator.Length) : ResourceStrings.GetLocalizedString(3715));
					// Controls past the last column, or in it below its final row other than row
					// 0, remain from a longer sentence and are removed.
					if (controlColumn > column || (controlColumn == column && controlRow > row && controlRow > 0)) {
						panelSentence.Controls.Remove(control);
						control.Dispose();
						controlIndex--;
					}
				}
			}

			panelSentence.ResumeLayout();
			panelSentence.UseWaitCursor = false;
		}

		// record a single word
		private void AddPlainSegment(StringBuilder text, bool flag, int start, int end, out int skip, int depth) {
			// A plain word becomes a single-word record whose start and offset are both its
			// position, with dictionary synonyms and no variants.
			string word = text.ToString(start, end - start);
			SpinRecords.Add(new SpinRecord(word, 1, start, start, end - start, depth, null, GetSynonymList(word)));
			skip = 0;
		}

		// record a spun node and the words of its first option
		private void AddSpunSegments(StringBuilder text, bool flag, int start, int end, out int skip, int depth, bool nested, Random randomizer, bool keepCase) {
			SpinRange range = new SpinRange();
			range.Start = start;
			range.Depth = depth;
			if (end - range.Start > 0) {
				int optionStart, optionLength;
				// The node text is split into its options; the first is the one shown and the rest
				// become variants.
				List<string> variants = SpinEngine.GetSynsFromSpin(text.ToString(range.Start, end - range.Start), 0, -1, true, out optionStart, out optionLength);
				if (variants != null) {
					string firstVariant = variants[0];
					string phrase = SpinEngine.GetOriginalFromSpin(firstVariant, false);
					// Splitting with an empty char array splits on white space, giving the word
					// count.
					string[] words = phrase.Split(new char[0]);
					variants.RemoveAt(0);

					// Dictionary synonyms are kept, with each missing variant inserted at the
					// front, so variants a and b end up as b, a ahead of them. Without dictionary
					// synonyms the variants alone are used.
					List<string> synonyms = GetSynonymList(phrase);
					if (synonyms == null) {
						synonyms = new List<string>(variants);
					} else {
						foreach (string variant in variants) {
							if (!synonyms.Contains(variant)) {
								synonyms.Insert(0, variant);
							}
						}
					}
					// The record's start is the node start less its depth, and its depth is one
					// less than the callback's.
					SpinRecords.Add(new SpinRecord(phrase, words.Length, range.Start - range.Depth, range.Start, end - range.Start, range.Depth - 1, variants, synonyms));

					// Each word of a multi-word option also gets a single-word record unless
					// handler.Matches finds one. Words are searched in the first option from the
					// end of the previous word: in "red dog", "red" is found at 0 and "dog" at 4.
					// A word that is not found ends the loop.
					if (words.Length > 1) {
						SpinRunState runState = new SpinRunState();
						runState.Position = 0;
						Predicate<SpinRecord> wordMatch = null;
						SpinHandler handler = new SpinHandler();
						handler.RunState = runState;
						handler.Range = range;
						foreach (string word in words) {
							handler.Word = word;
							runState.Position = firstVariant.IndexOf(handler.Word, runState.Position);
							if (runState.Position < 0) {
								break;
							}
							if (wordMatch == null) {
								wordMatch = new Predicate<SpinRecord>(handler.Matches);
							}
							if (!SpinRecords.Exists(wordMatch)) {
								SpinRecords.Add(new SpinRecord(handler.Word, 1, range.Start + runState.Position - range.Depth - 1, range.Start + runState.Position + range.Depth, handler.Word.Length, range.Depth - 1, null, GetSynonymList(handler.Word)));
							}
							runState.Position += handler.Word.Length;
						}
					}
				}
			}
			skip = 0;
		}

		// record text outside spin nodes
		private void AddUnspunSegment(StringBuilder text, bool flag, int start, int end, out int skip, int depth, bool nested) {
			// Only top-level text outside nodes is recorded, with no synonyms.
			if (depth == 0) {
				SpinRecords.Add(new SpinRecord(text.ToString(start, end - start), 1, start - depth, start, end - start, depth, null, null));
			}
			skip = 0;
		}

		#endregion

	}

}
