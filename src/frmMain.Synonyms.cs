/*
 * Provides the main form's sentence and paragraph synonym panels, which work on the spin editor of
 * the active document. A load method takes the sentence or paragraph at the cursor, or the current
 * selection, strips the spin-selection markers, and parses it with SpinEngine.GetSynsFromSpin into
 * an original plus a list of choices. The loaded editor range is kept in the start/length fields,
 * and the choices become the list box's DataSource. Adding or removing a choice edits that list in
 * place, and InsertSynonymChoices then writes "{original|choice|...}" back over the range.
 * StoreEditorSelection and ResetEditorSelection keep one editor selection while focus is in a side
 * panel, and the rated commands spin whole documents.
 */
namespace TalvoDex
{
	using DevComponents.DotNetBar;
	using TalvoDex.Controls;
	using TalvoDex.Spinning;
	using TalvoDex.Support;
	using TalvoDex.Thesaurus;
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public sealed partial class frmMain : Office2007RibbonForm
	{
		#region Sentence synonyms

		/// <summary>
		/// Moves focus between the spin editor and the fourth control of panelSentence. Before
		/// leaving the editor it stores the selection, so ResetEditorSelection can restore it later
		/// for the same document.
		/// </summary>
		void ToggleSentencePanelFocus()
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			// The count check of more than three controls keeps the Controls[3] lookup below in
			// range.
			if (document == null || !document.SpinEditor.Visible || !this.panelSentence.Visible || this.panelSentence.Controls.Count <= 3)
			{
				return;
			}

			if (document.SpinEditor.Focused)
			{
				this.StoreEditorSelection();
				this.panelSentence.Controls[3].Focus();
				return;
			}

			document.SpinEditor.Focus();
		}

		void OnSentencePanelShown(object sender, EventArgs e)
		{
			// The panel is built only when it is visible, so this handler does nothing if it is
			// hidden.
			if (this.panelSentence.Visible)
			{
				this.BuildSentencePanel(true);
			}
		}

		void SelectSentenceText(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			// A negative start or a length of zero means no sentence range has been loaded, so
			// nothing is selected.
			if (document == null || this.sentencePanelStart < 0 || this.sentencePanelLength <= 0)
			{
				return;
			}

			document.SpinEditor.Select(this.sentencePanelStart, this.sentencePanelLength);
		}

		/// <summary>
		/// Replaces the word range held in the list's SpinRecord tag with a spin group made from
		/// the selected items. The range starts at the caret plus record.Offset and runs for
		/// record.Length characters. Example: with ChoiceCount 1, OriginalText "big" and "large"
		/// and "huge" selected, the choices become "|large|huge", then "big|large|huge", then
		/// "{big|large|huge}".
		/// </summary>
		void ReplaceWordWithSynonym(object sender, EventArgs e)
		{
			ListBoxX list = sender as ListBoxX;
			frmDocument document = this.ActiveMdiChild as frmDocument;

			if (list == null || document == null || !this.panelSentence.Visible)
			{
				return;
			}

			// Only lists whose Tag is a SpinRecord are handled.
			if (list.Tag.GetType() != typeof(SpinRecord))
			{
				return;
			}

			SpinRecord record = (SpinRecord)list.Tag;
			string choices = "";

			foreach (object item in list.SelectedItems)
			{
				choices = string.Concat(choices, '|', (string)item);
			}

			int length = record.Length;

			// If the record has at most one choice, its original text leads the new group.
			if (record.ChoiceCount <= 1)
			{
				choices = string.Concat(record.OriginalText, choices);
			}
			else
			{
				// Otherwise the record already covers a spin group, and its editor text is parsed
				// to choose the lead.
				string spinText = document.SpinEditor.Text.Substring(document.SpinEditor.SelectionStart + record.Offset, length);
				int firstIndex;
				int lastIndex;
				List<string> spinList = SpinEngine.GetSynsFromSpin(spinText, 0, -1, true, out firstIndex, out lastIndex);

				// When the first parsed choice has more than one whitespace-separated word, it
				// leads. Otherwise the whole existing group text leads. Example: "{big|large}"
				// plus "|huge" becomes "{{big|large}|huge}".
				if (spinList[0].Split((char[])null).Length > 1)
				{
					choices = string.Concat(spinList[0], choices);
				}
				else
				{
					choices = string.Concat(spinText, choices);
				}
			}

			// With nothing selected there are no braces, so the range is rewritten with just the
			// lead text.
			if (list.SelectedItems.Count > 0)
			{
				choices = "{" + choices + "}";
			}

			document.SpinEditor.InsertUndoMarker();
			document.SpinEditor.ReplaceAtPosition(choices, document.SpinEditor.SelectionStart + record.Offset, length);
			// After the replacement the document is flagged as changed and the spinners are
			// rebuilt from the new text.
			document.UpdateDocumentChanged(true);
			this.BuildSpinners(true);
		}

		/// <summary>
		/// Loads the sentence at the cursor, or the selection, into the sentence panel. If force is
		/// false, the list is not rebuilt when the editor text at the loaded range matches the last
		/// load. It is also not rebuilt when neither the editor has focus nor the documents menu is
		/// expanded.
		/// </summary>
		void LoadSentenceSynonyms(bool force)
		{
			// Continues if either the list or the panel is visible.
			if (!this.lstSentenceSynonyms.Visible && !this.panelSentence.Visible)
			{
				return;
			}

			List<string> choices = null;
			string original = null;
			frmDocument document = this.ActiveMdiChild as frmDocument;

			if (document != null && document.ActiveEditor == document.SpinEditor)
			{
				TextMarker marker;
				if (document.SpinEditor.SelectionLength == 0)
				{
					this.GetTextAtCursor(document, out marker, RichTextBoxX.TextDelimiterType.Sentence, true);
				}
				else
				{
					marker = new TextMarker(document.SpinEditor.SelectionStart, document.SpinEditor.SelectionLength);
				}

				string text = this.CleanSpinText(document.SpinEditor.Substring(marker));
				int offset;
				choices = SpinEngine.GetSynsFromSpin(text, 0, -1, true, true, out offset, out this.sentenceSynonymLength);
				// GetSynsFromSpin returns an offset within the cleaned text, so the marker start is
				// added to make it an editor position.
				this.sentenceSynonymStart = marker.StartPos + offset;

				// The parsed group is accepted only if it covers all but at most two characters of
				// the text. Example: for text of length 20, a group length of 18 is accepted and
				// 17 is not. When accepted, choice 0 becomes the original and the rest fill the
				// list.
				if (choices != null && this.sentenceSynonymLength >= text.Length - 2)
				{
					original = choices[0];
					choices.RemoveAt(0);
				}
				else
				{
					// No group was found, so the whole sentence is the original with no choices,
					// and the range falls back to the marker.
					original = text;
					choices = new List<string>();
					this.sentenceSynonymStart = marker.StartPos;
					this.sentenceSynonymLength = marker.Length;
				}
			}

			// The controls are enabled only if there is a document and a non-empty original. A
			// document whose active editor is not the spin editor leaves original null and
			// disables everything.
			bool enabled = document != null && !string.IsNullOrEmpty(original);
			this.btnSynonymsPrevious.Enabled = enabled;
			this.btnSynonymsNext.Enabled = enabled;
			this.replaceTextBox.Enabled = enabled;
			this.lblSentenceOriginal.Enabled = enabled;
			this.lstSentenceSynonyms.Enabled = enabled;

			if (!enabled)
			{
				this.AddSynonymButton.Enabled = false;
				this.btnSpinSentenceSynonym.Enabled = false;
			}

			// The text at the loaded range is read from the editor, and it is an empty string when
			// there is no document.
			string current = document != null ? document.SpinEditor.Substring(this.sentenceSynonymStart, this.sentenceSynonymLength) : "";

			if (!enabled)
			{
				return;
			}

			if (!force && (current == this.lastSentenceSynonymText || (!document.SpinEditor.Focused && !this.popupDocsMenu.Expanded)))
			{
				return;
			}

			this.lastSentenceSynonymText = current;
			this.lblSentenceOriginal.Text = original;
			this.lstSentenceSynonyms.Refresh();
			// The handler is detached while DataSource is replaced and the selection is cleared.
			// Otherwise the rebinding would raise SelectedIndexChanged and copy an item into
			// replaceTextBox.
			this.lstSentenceSynonyms.SelectedIndexChanged -= this.OnSentenceSynonymsChanged;
			this.lstSentenceSynonyms.DataSource = choices;
			this.lstSentenceSynonyms.ClearSelected();
			this.lstSentenceSynonyms.SelectedIndexChanged += this.OnSentenceSynonymsChanged;
			this.replaceTextBox.Text = "";
			this.UpdateSentenceButtons(this, EventArgs.Empty);
		}

		/// <summary>
		/// Reloads with force, so the check against the last loaded text is skipped.
		/// </summary>
		void RefreshSentenceSynonyms(object sender, EventArgs e)
		{
			if (this.lstSentenceSynonyms.Visible)
			{
				this.LoadSentenceSynonyms(true);
			}
		}

		/// <summary>
		/// With no editor selection, selects the loaded sentence range. With a selection, it hands
		/// over to ResetEditorSelection, which restores a stored selection only for the same
		/// document.
		/// </summary>
		void SelectSentenceSynonymText(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			// A negative start is treated as no loaded range.
			if (document == null || this.sentenceSynonymStart < 0)
			{
				return;
			}

			if (document.SpinEditor.SelectionLength == 0)
			{
				document.SpinEditor.Select(this.sentenceSynonymStart, this.sentenceSynonymLength);
				return;
			}

			this.ResetEditorSelection();
		}

		void OnSynonymTextKeyDown(object sender, KeyEventArgs e)
		{
			// Enter applies the text only while the add button is enabled. SuppressKeyPress stops
			// the key from reaching the text box.
			if (e.KeyCode == Keys.Enter && this.AddSynonymButton.Enabled)
			{
				this.ApplySynonymSelection(this, EventArgs.Empty);
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Edits the list box's DataSource list in place. The text is inserted before the selected
		/// item, or appended if nothing is selected. Example: [a,b,c] with index 1 selected and
		/// text "x" gives [a,x,b,c]. The group is then written over the sentence range.
		/// </summary>
		void ApplySynonymSelection(object sender, EventArgs e)
		{
			List<string> choices = (List<string>)this.lstSentenceSynonyms.DataSource;

			if (this.lstSentenceSynonyms.SelectedIndex >= 0)
			{
				choices.Insert(this.lstSentenceSynonyms.SelectedIndex, this.replaceTextBox.Text);
			}
			else
			{
				choices.Add(this.replaceTextBox.Text);
			}

			this.replaceTextBox.Text = "";
			this.InsertSynonymChoices(this.lblSentenceOriginal.Text, choices, this.sentenceSynonymStart, this.sentenceSynonymLength);
		}

		/// <summary>
		/// Replaces the text box content with a SpinAll pass of its own text, at the Best rating
		/// with the protected words, and puts the caret at the start. The 0 argument is passed
		/// straight through.
		/// </summary>
		void LookupSentenceSynonyms(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.replaceTextBox.Text))
			{
				return;
			}

			string spun = SpinEngine.SpinAll(this.replaceTextBox.Text, false, 0, QualityRating.Best, this.random, Options.Instance.Miscellaneous.ProtectedWords, this.protectedKeywords);
			this.replaceTextBox.Clear();
			this.replaceTextBox.AppendText(spun);
			this.replaceTextBox.Select(0, 0);
		}

		/// <summary>
		/// Keeps the add and spin buttons in step with the text box. Both are enabled only if the
		/// box is enabled and holds text. The add button's caption depends on whether a list item
		/// is selected.
		/// </summary>
		void UpdateSentenceButtons(object sender, EventArgs e)
		{
			// The four localized replacements run only when the text contains a carriage return or
			// a line feed.
			if (this.replaceTextBox.Text.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
			{
				this.replaceTextBox.Text = this.replaceTextBox.Text
					.Replace(ResourceStrings.GetLocalizedString(54287), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54292), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54245), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54297), ResourceStrings.GetLocalizedString(38721));
			}

			this.AddSynonymButton.Enabled = this.replaceTextBox.Enabled && this.replaceTextBox.Text.Length > 0;
			this.btnSpinSentenceSynonym.Enabled = this.AddSynonymButton.Enabled;

			if (this.lstSentenceSynonyms.SelectedItems.Count == 0)
			{
				this.AddSynonymButton.Text = ResourceStrings.GetLocalizedString(47375);
			}
			else
			{
				this.AddSynonymButton.Text = ResourceStrings.GetLocalizedString(49744);
			}
		}

		/// <summary>
		/// On a right-click over a list row, tags the shared Find and Remove menu buttons with this
		/// list and the row index, then opens the popup. The handlers later read both from the
		/// button.
		/// </summary>
		void ShowSynonymContextMenu(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			// The mouse position is converted to list coordinates. The range check ignores clicks
			// that land below the last row.
			int index = this.lstSentenceSynonyms.IndexFromPoint(this.lstSentenceSynonyms.PointToClient(Control.MousePosition));
			if (index < 0 || index >= this.lstSentenceSynonyms.Items.Count)
			{
				return;
			}

			this.btnSynonymsMenuFind.Tag = this.lstSentenceSynonyms;
			this.btnSynonymsMenuRemove.Tag = this.lstSentenceSynonyms;
			this.btnSynonymsMenuFind.CommandParameter = index;
			this.btnSynonymsMenuRemove.CommandParameter = index;
			this.popupSynonymsMenu.SubItems[ResourceStrings.GetLocalizedString(43983)].Text = ResourceStrings.GetLocalizedString(44038);
			this.popupSynonymsMenu.Expanded = false;
			this.popupSynonymsMenu.Popup(Control.MousePosition);
			// The clicked row is selected, and the loaded sentence range is selected in the
			// editor.
			this.lstSentenceSynonyms.SelectedIndex = index;
			this.SelectSentenceSynonymText(this, EventArgs.Empty);
		}

		/// <summary>
		/// Keeps at most one row selected by collapsing a multiple selection to CurrentIndex, then
		/// copies the selected row into the text box.
		/// </summary>
		void OnSentenceSynonymsChanged(object sender, EventArgs e)
		{
			if (!this.lstSentenceSynonyms.Visible)
			{
				return;
			}

			if (this.lstSentenceSynonyms.SelectedItems.Count > 1)
			{
				this.lstSentenceSynonyms.ClearSelected();
				this.lstSentenceSynonyms.SelectedIndex = this.lstSentenceSynonyms.CurrentIndex;
				return;
			}

			if (this.lstSentenceSynonyms.SelectedIndex >= 0)
			{
				this.replaceTextBox.Text = this.lstSentenceSynonyms.SelectedItem.ToString();
			}

			this.UpdateSentenceButtons(this, EventArgs.Empty);
		}
		#endregion // Sentence synonyms

		#region Paragraph synonyms

		/// <summary>
		/// Same focus switch as for the sentence panel, with ParagraphTextBox as the target.
		/// </summary>
		void ToggleParagraphFocus()
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			if (document == null || !document.SpinEditor.Visible || !this.ParagraphTextBox.Visible)
			{
				return;
			}

			if (document.SpinEditor.Focused)
			{
				this.StoreEditorSelection();
				this.ParagraphTextBox.Focus();
				return;
			}

			document.SpinEditor.Focus();
		}

		/// <summary>
		/// Paragraph version of LoadSentenceSynonyms, with the same two-character coverage rule and
		/// the same skip rules. It runs only when the paragraph list is visible.
		/// </summary>
		void LoadParagraphSynonyms(bool force)
		{
			if (!this.lstParagraphSynonyms.Visible)
			{
				return;
			}

			frmDocument document = this.ActiveMdiChild as frmDocument;
			List<string> choices = null;
			string original = null;

			if (document != null && document.ActiveEditor == document.SpinEditor)
			{
				TextMarker marker;
				if (document.SpinEditor.SelectionLength == 0)
				{
					this.GetTextAtCursor(document, out marker, RichTextBoxX.TextDelimiterType.Paragraph, true);
				}
				else
				{
					marker = new TextMarker(document.SpinEditor.SelectionStart, document.SpinEditor.SelectionLength);
				}

				string text = this.CleanSpinText(document.SpinEditor.Substring(marker));
				// The group offset is written straight into paragraphSynonymStart and is relative
				// to the cleaned text until it is shifted below.
				choices = SpinEngine.GetSynsFromSpin(text, 0, -1, true, true, out this.paragraphSynonymStart, out this.paragraphSynonymLength);

				if (choices != null && this.paragraphSynonymLength >= text.Length - 2)
				{
					original = choices[0];
					choices.RemoveAt(0);

					// Unlike the sentence loader, this adds the marker start only if the offset is
					// not negative. A negative start is left as it is.
					if (this.paragraphSynonymStart >= 0)
					{
						this.paragraphSynonymStart += marker.StartPos;
					}
				}
				else
				{
					original = text;
					choices = new List<string>();
					this.paragraphSynonymStart = marker.StartPos;
					this.paragraphSynonymLength = marker.Length;
				}
			}

			bool enabled = document != null && !string.IsNullOrEmpty(original);
			this.btnParagraphNext.Enabled = enabled;
			this.btnParagraphPrevious.Enabled = enabled;
			this.ParagraphTextBox.Enabled = enabled;
			this.lstParagraphSynonyms.Enabled = enabled;
			this.lblParagraphOriginal.Enabled = enabled;

			if (!enabled)
			{
				this.AddParagraphSynonymButton.Enabled = false;
				this.btnSpinParagraphSynonym.Enabled = false;
			}

			string current = document != null ? document.SpinEditor.Substring(this.paragraphSynonymStart, this.paragraphSynonymLength) : "";

			if (!enabled)
			{
				return;
			}

			if (!force && (current == this.lastParagraphSynonymText || (!document.SpinEditor.Focused && !this.popupDocsMenu.Expanded)))
			{
				return;
			}

			this.lastParagraphSynonymText = current;
			this.lblParagraphOriginal.Text = original;
			this.lstParagraphSynonyms.Refresh();
			this.lstParagraphSynonyms.SelectedIndexChanged -= this.OnParagraphSynonymsChanged;
			this.lstParagraphSynonyms.DataSource = choices;
			this.lstParagraphSynonyms.ClearSelected();
			this.lstParagraphSynonyms.SelectedIndexChanged += this.OnParagraphSynonymsChanged;
			this.ParagraphTextBox.Text = "";
			this.UpdateParagraphButtons(this, EventArgs.Empty);
		}

		void OnParagraphSynonymsChanged(object sender, EventArgs e)
		{
			if (!this.lstParagraphSynonyms.Visible)
			{
				return;
			}

			if (this.lstParagraphSynonyms.SelectedItems.Count > 1)
			{
				this.lstParagraphSynonyms.ClearSelected();
				this.lstParagraphSynonyms.SelectedIndex = this.lstParagraphSynonyms.CurrentIndex;
				return;
			}

			if (this.lstParagraphSynonyms.SelectedIndex >= 0)
			{
				this.ParagraphTextBox.Text = this.lstParagraphSynonyms.SelectedItem.ToString();
			}

			this.UpdateParagraphButtons(this, EventArgs.Empty);
		}

		void SelectParagraphSynonymText(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			// Here the guard checks for a negative length, not for a negative start.
			if (document == null || this.paragraphSynonymLength < 0)
			{
				return;
			}

			if (document.SpinEditor.SelectionLength == 0)
			{
				document.SpinEditor.Select(this.paragraphSynonymStart, this.paragraphSynonymLength);
				return;
			}

			this.ResetEditorSelection();
		}

		/// <summary>
		/// Paragraph counterpart of UpdateSentenceButtons, with the same line-break replacement and
		/// button rules.
		/// </summary>
		public void UpdateParagraphButtons(object sender, EventArgs e)
		{
			if (this.ParagraphTextBox.Text.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
			{
				this.ParagraphTextBox.Text = this.ParagraphTextBox.Text
					.Replace(ResourceStrings.GetLocalizedString(54287), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54292), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54245), ResourceStrings.GetLocalizedString(38721))
					.Replace(ResourceStrings.GetLocalizedString(54297), ResourceStrings.GetLocalizedString(38721));
			}

			this.AddParagraphSynonymButton.Enabled = this.ParagraphTextBox.Enabled && this.ParagraphTextBox.Text.Length > 0;
			this.btnSpinParagraphSynonym.Enabled = this.AddParagraphSynonymButton.Enabled;

			if (this.lstParagraphSynonyms.SelectedItems.Count == 0)
			{
				this.AddParagraphSynonymButton.Text = ResourceStrings.GetLocalizedString(47375);
			}
			else
			{
				this.AddParagraphSynonymButton.Text = ResourceStrings.GetLocalizedString(49744);
			}
		}

		void OnParagraphTextKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && this.AddParagraphSynonymButton.Enabled)
			{
				this.ApplyParagraphSynonymSelection(this, EventArgs.Empty);
				e.SuppressKeyPress = true;
			}
		}

		void RefreshParagraphSynonyms(object sender, EventArgs e)
		{
			if (this.lstParagraphSynonyms.Visible)
			{
				this.LoadParagraphSynonyms(true);
			}
		}

		void ShowParagraphContextMenu(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			int index = this.lstParagraphSynonyms.IndexFromPoint(this.lstParagraphSynonyms.PointToClient(Control.MousePosition));
			if (index < 0 || index >= this.lstParagraphSynonyms.Items.Count)
			{
				return;
			}

			this.btnSynonymsMenuFind.Tag = this.lstParagraphSynonyms;
			this.btnSynonymsMenuRemove.Tag = this.lstParagraphSynonyms;
			this.btnSynonymsMenuFind.CommandParameter = index;
			this.btnSynonymsMenuRemove.CommandParameter = index;
			// The shared popup's sub-item gets a different localized caption than the one the
			// sentence list sets.
			this.popupSynonymsMenu.SubItems[ResourceStrings.GetLocalizedString(43983)].Text = ResourceStrings.GetLocalizedString(48839);
			this.popupSynonymsMenu.Expanded = false;
			this.popupSynonymsMenu.Popup(Control.MousePosition);
			this.lstParagraphSynonyms.SelectedIndex = index;
			this.SelectParagraphSynonymText(this, EventArgs.Empty);
		}

		/// <summary>
		/// Inserts into or appends to the paragraph DataSource list in place, like
		/// ApplySynonymSelection, then writes the group over the paragraph range.
		/// </summary>
		void ApplyParagraphSynonymSelection(object sender, EventArgs e)
		{
			List<string> choices = (List<string>)this.lstParagraphSynonyms.DataSource;

			if (this.lstParagraphSynonyms.SelectedIndex >= 0)
			{
				choices.Insert(this.lstParagraphSynonyms.SelectedIndex, this.ParagraphTextBox.Text);
			}
			else
			{
				choices.Add(this.ParagraphTextBox.Text);
			}

			this.ParagraphTextBox.Text = "";
			this.InsertSynonymChoices(this.lblParagraphOriginal.Text, choices, this.paragraphSynonymStart, this.paragraphSynonymLength);
		}

		/// <summary>
		/// Spins the paragraph text box content at the Best rating and replaces it, in the same way
		/// as the sentence lookup.
		/// </summary>
		void LookupParagraphSynonyms(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.ParagraphTextBox.Text))
			{
				return;
			}

			string spun = SpinEngine.SpinAll(this.ParagraphTextBox.Text, false, 0, QualityRating.Best, this.random, Options.Instance.Miscellaneous.ProtectedWords, this.protectedKeywords);
			this.ParagraphTextBox.Clear();
			this.ParagraphTextBox.AppendText(spun);
			this.ParagraphTextBox.Select(0, 0);
		}
		#endregion // Paragraph synonyms

		#region Shared help

		void OnBestSynonymCommand(object sender, EventArgs e)
		{
			ICommandSource source = sender as ICommandSource;
			// Run without a source (the pipe's commands), the parameter is missing.
			string parameter = source != null ? source.CommandParameter as string : null;

			// A null parameter or exactly "True" spins only the active document, and only if its
			// spin editor is active. Any other string spins every MDI child. The comparison is
			// case-sensitive, so "true" takes the all-documents path.
			if (parameter == null || parameter == bool.TrueString)
			{
				frmDocument document = this.ActiveMdiChild as frmDocument;

				if (document != null && document.ActiveEditor == document.SpinEditor)
				{
					this.ApplyRatedSynonyms(QualityRating.Best, document);
				}

				return;
			}

			// In the all-documents path every child is cast to frmDocument, and the active-editor
			// check is not applied.
			Form[] children = this.MdiChildren;
			for (int index = 0; index < children.Length; index++)
			{
				this.ApplyRatedSynonyms(QualityRating.Best, (frmDocument)children[index]);
			}
		}

		/// <summary>
		/// Same dispatch as OnBestSynonymCommand, using the Favorite rating.
		/// </summary>
		void OnFavoriteSynonymCommand(object sender, EventArgs e)
		{
			ICommandSource source = sender as ICommandSource;
			string parameter = source != null ? source.CommandParameter as string : null;

			if (parameter == null || parameter == bool.TrueString)
			{
				frmDocument document = this.ActiveMdiChild as frmDocument;

				if (document != null && document.ActiveEditor == document.SpinEditor)
				{
					this.ApplyRatedSynonyms(QualityRating.Favorite, document);
				}

				return;
			}

			Form[] children = this.MdiChildren;
			for (int index = 0; index < children.Length; index++)
			{
				this.ApplyRatedSynonyms(QualityRating.Favorite, (frmDocument)children[index]);
			}
		}

		/// <summary>
		/// Replaces the entire text of one document with a SpinAll result at the given rating. The
		/// undo history is cleared first, and then an undo marker is set just before the
		/// replacement.
		/// </summary>
		void ApplyRatedSynonyms(QualityRating rating, frmDocument document)
		{
			document.SpinEditor.ClearUndo();
			document.SpinEditor.Select(0, document.SpinEditor.Text.Length);
			// Spins the entire plain text with the given rating; the 8 is passed straight to the
			// engine.
			string spun = SpinEngine.SpinAll(document.SpinEditor.SelectedText, false, 8, rating, this.random, Options.Instance.Miscellaneous.ProtectedWords, this.protectedKeywords);
			// HideSelection is set to false so the selection stays visible when the editor is not
			// focused.
			document.SpinEditor.HideSelection = false;
			document.SpinEditor.InsertUndoMarker();
			document.SpinEditor.SelectedText = spun;
			// The caret goes back to the start, and the whole new text is marked dirty before the
			// document is flagged as changed.
			document.SpinEditor.Select(0, 0);
			document.SpinEditor.UpdateDirtyTextRange(0, document.SpinEditor.Text.Length);
			document.UpdateDocumentChanged(true);
		}

		/// <summary>
		/// Finds the right-clicked row's text in the editor. The list and row index come from the
		/// button's Tag and CommandParameter, which the context menu set.
		/// </summary>
		void OnSynonymsMenuFind(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;
			ICommandSource source = sender as ICommandSource;
			ButtonItem item = sender as ButtonItem;
			ListBoxX list = null;

			if (item != null)
			{
				list = item.Tag as ListBoxX;
			}

			if (document != null && source != null && source.CommandParameter != null && list != null)
			{
				string text = list.Items[(int)source.CommandParameter].ToString();
				// The search is case-sensitive and starts at the current selection start, so a
				// match before the caret is not found.
				int position = document.SpinEditor.Find(text, document.SpinEditor.SelectionStart, RichTextBoxFinds.MatchCase);
				// Mono's Find only returns the position: the hit is selected here.
				if (position >= 0)
				{
					document.SpinEditor.Select(position, text.Length);
				}
				document.SpinEditor.Focus();
			}

			// The spinners are rebuilt even when nothing was found or a value was missing.
			this.BuildSpinners(true);
		}

		/// <summary>
		/// Removes the right-clicked row from the list's DataSource in place, then rewrites the
		/// group for that list's range.
		/// </summary>
		void OnSynonymsMenuRemove(object sender, EventArgs e)
		{
			ICommandSource source = sender as ICommandSource;
			ButtonItem item = sender as ButtonItem;
			ListBoxX list = null;

			if (item != null)
			{
				list = item.Tag as ListBoxX;
			}

			if (source != null && source.CommandParameter != null && list != null)
			{
				List<string> choices = (List<string>)list.DataSource;
				choices.RemoveAt((int)source.CommandParameter);

				// The list is matched by Name, and any list whose name differs from the sentence
				// list's is handled as the paragraph list.
				if (list.Name == this.lstSentenceSynonyms.Name)
				{
					this.InsertSynonymChoices(this.lblSentenceOriginal.Text, choices, this.sentenceSynonymStart, this.sentenceSynonymLength);
				}
				else
				{
					this.InsertSynonymChoices(this.lblParagraphOriginal.Text, choices, this.paragraphSynonymStart, this.paragraphSynonymLength);
				}
			}

			this.BuildSpinners(true);
		}

		/// <summary>
		/// Writes "{original|c1|c2...}" over the given range and then selects the written text.
		/// Example: "big" with ["large","huge"] gives "{big|large|huge}", 16 characters. With null
		/// or no choices only the original is written, so removing the last choice turns the group
		/// back into plain text.
		/// </summary>
		void InsertSynonymChoices(string original, List<string> choices, int startIndex, int length)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			// Nothing is written unless the editor already has a non-empty selection. The check
			// runs before the range is selected.
			if (document == null || document.SpinEditor.SelectionLength <= 0)
			{
				return;
			}

			string spinText;
			if (choices != null && choices.Count > 0)
			{
				spinText = "{" + original;
				foreach (string choice in choices)
				{
					spinText = string.Concat(spinText, '|', choice);
				}

				spinText = spinText + "}";
			}
			else
			{
				spinText = original;
			}

			// The selection start is read after Select, so the new text is reselected and marked
			// dirty from that position.
			document.SpinEditor.Select(startIndex, length);
			int selectionStart = document.SpinEditor.SelectionStart;
			document.SpinEditor.InsertUndoMarker();
			document.SpinEditor.SelectedText = spinText;
			document.SpinEditor.Select(selectionStart, spinText.Length);
			document.SpinEditor.UpdateDirtyTextRange(selectionStart, spinText.Length);
			document.UpdateDocumentChanged(true);
			this.BuildSpinners(true);
		}

		// The editor selection kept while the focus is in a side panel, and its document
		TextMarker StoredSelection = new TextMarker(-1, 0);
		/// <summary>
		/// Compared by reference with the active document, so a selection stored in one document is
		/// not applied to another.
		/// </summary>
		frmDocument StoredDocument;

		/// <summary>
		/// Overwrites any selection stored earlier, and does nothing without an active document.
		/// </summary>
		void StoreEditorSelection()
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			if (document != null)
			{
				this.StoredSelection = new TextMarker(document.SpinEditor.SelectionStart, document.SpinEditor.SelectionLength);
				this.StoredDocument = document;
			}
		}

		/// <summary>
		/// Restores the stored selection only when the active document is the stored one and a
		/// start of zero or more is held, since -1 means nothing is stored.
		/// </summary>
		void ResetEditorSelection()
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;

			if (document == null || document != this.StoredDocument || this.StoredSelection.StartPos < 0)
			{
				return;
			}

			document.SpinEditor.Select(this.StoredSelection);
			// Restored once, so a later click does not bring back a selection from long before.
			this.StoredSelection = new TextMarker(-1, 0);
		}

		// Drops the spin-selection markers from text taken out of the editor, as the engine does
		// before it parses spins
		string CleanSpinText(string text)
		{
			// Every occurrence of each of the three marker strings is removed.
			return text.Replace(SelectSpin.REPLACER_COMPLETE, "").Replace(SelectSpin.REPLACER_OPEN, "").Replace(SelectSpin.REPLACER_CLOSE, "");
		}
		#endregion // Shared help
	}
}
