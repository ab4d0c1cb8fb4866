using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Thesaurus;
using TalvoDex.Controls;
using TalvoDex.Spinning;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed partial class frmMain : Office2007RibbonForm
	{
		#region Methods
		/// <summary>
		/// Rebuilds the alternatives list for the word at the cursor of the active document. Unless
		/// forceUpdate is true, it returns early when the word area has not changed since the last
		/// build, or when neither the editor has focus nor the docs popup is open.
		/// </summary>
		public void buildQuickSpin(bool forceUpdate)
		{
			if (!this.lstQuickSpin.Visible)
			{
				return;
			}
			List<string> choices = null;
			string word = null;
			frmDocument document = this.ActiveMdiChild as frmDocument;
			if (document != null)
			{
				RichTextBoxX spinEditor = document.SpinEditor;
				// ActiveEditor, as Mono clears the document's ActiveControl while the focus is in a side panel.
				if (spinEditor == document.ActiveEditor)
				{
					// SelectionStart is clamped to TextLength so that the Text[caret - 1] reads
					// below stay inside the string.
					int caret = Math.Min(document.SpinEditor.SelectionStart, document.SpinEditor.TextLength);
					// With a caret and no selection, up to two trailing characters that are
					// neither letters nor newlines are stepped back over. A cursor sitting just
					// after "word, " therefore still resolves to "word". The caret > 1 check keeps
					// caret - 1 at zero or above for the first read. The second read is not guarded
					// again, so caret may already be 1 when it happens. A caret on a letter (at the
					// start of a word, where the navigation commands put it) keeps that word.
					if (caret > 1 && document.SpinEditor.SelectionLength == 0 && (caret == document.SpinEditor.TextLength || !char.IsLetter(document.SpinEditor.Text[caret])))
					{
						char c = document.SpinEditor.Text[caret - 1];
						if (c != '\n' && !char.IsLetter(document.SpinEditor.Text[caret - 1]))
						{
							caret--;
						}
						c = document.SpinEditor.Text[caret - 1];
						if (c != '\n' && !char.IsLetter(document.SpinEditor.Text[caret - 1]))
						{
							caret--;
						}
					}
					TextMarker paragraph = document.SpinEditor.FindDelimitedText(caret, RichTextBoxX.TextDelimiterType.Paragraph);
					// The cursor position is passed relative to the paragraph start. quickSpinWordStart and
					// quickSpinWordLength come back as the word area inside that paragraph text.
					word = SpinEngine.GetCurrentWord(document.SpinEditor.Substring(paragraph), caret - paragraph.StartPos, document.SpinEditor.SelectionLength, out this.quickSpinWordStart, out this.quickSpinWordLength, out choices);
					// A negative quickSpinWordStart is left as is, so it keeps its not-found meaning. Only
					// a found start is moved back into document coordinates. For example,
					// paragraph start 120 plus local 7 gives 127.
					if (this.quickSpinWordStart >= 0)
					{
						this.quickSpinWordStart = this.quickSpinWordStart + paragraph.StartPos;
					}
				}
			}
			// Every control on the panel is enabled only when an active document gives a non-empty
			// word. Otherwise they are all disabled, and the method stops after reading the area
			// text.
			bool hasWord = false;
			if (document != null)
			{
				hasWord = !string.IsNullOrEmpty(word);
			}
			this.btnQuickSpinRateUp.Enabled = hasWord;
			this.btnQuickSpinPrevious.Enabled = hasWord;
			this.btnQuickSpinNext.Enabled = hasWord;
			this.txtQuickSpinSynonym.Enabled = hasWord;
			this.btnQuickSpinAdd.Enabled = hasWord;
			this.btnModeSingle.Enabled = hasWord;
			this.btnModeWord.Enabled = hasWord;
			this.btnModeAll.Enabled = hasWord;
			this.btnModeWords.Enabled = hasWord;
			this.lstQuickSpin.Enabled = hasWord;
			this.ContextLabel.Enabled = hasWord;
			string wordAreaText = "";
			if (document != null)
			{
				wordAreaText = document.SpinEditor.Substring(this.quickSpinWordStart, this.quickSpinWordLength);
			}
			if (!hasWord)
			{
				return;
			}
			if (!forceUpdate && (this.LastQuickSpinText == wordAreaText || (!document.SpinEditor.Focused && !this.popupDocsMenu.Expanded)))
			{
				return;
			}
			this.LastQuickSpinText = wordAreaText;
			// Auto-learn runs before PreviousWords is replaced. The words from the previous build
			// are stored against the label text, which is still the previous word at this point.
			// Only combinations that have no user rating yet are added, once the caret has moved on
			// to another word.
			if (Options.Instance.Miscellaneous.AutoLearn && word.ToLower() != this.ContextLabel.Text.ToLower())
			{
				if (this.PreviousWords != null && this.PreviousWords.Count > 0)
				{
					foreach (string previousWord in this.PreviousWords)
					{
						QualityRating learnRating = SCThesaurus.GetSingleSynonymDetails(this.ContextLabel.Text, previousWord);
						if (learnRating == QualityRating.None)
						{
							SCThesaurus.AddLocalSynonym(this.ContextLabel.Text, previousWord);
						}
					}
				}
			}
			this.PreviousWords = choices;
			string contextName = GetContextName(this.GetDocumentContext(document), false);
			if (!string.IsNullOrEmpty(contextName))
			{
				// The picture is shown only when a context name exists and IsCancelled is set.
				// When no context name exists, the picture is left exactly as it was.
				if (this.IsCancelled)
				{
					if (!this.PictureBox.Visible)
					{
						this.PictureBox.Visible = true;
					}
					string contextWord = GetContextWord(word, contextName);
					Image image = GetContextImage(contextWord, 19, 10);
					this.PictureBox.Width = image.Width;
					this.PictureBox.Image = image;
					// The picture width changes here, so the label is moved right after the new
					// picture width.
					this.UpdateLabelPosition(null, null);
					SuperTooltipInfo superTooltip = this.SuperTooltip.GetSuperTooltip(this.PictureBox);
					if (superTooltip != null)
					{
						string domainName = GetDomainName(contextWord);
						superTooltip.BodyText = string.Concat(new string[]
						{
							"Find ",
							(domainName == "picsearch.com" || domainName == "gettyimages." || domainName == "biography.com" || domainName == "hulu.com" || domainName == "youtube.com") ? "Something About " : "",
							"'",
							domainName,
							"'"
						});
					}
					this.CurrentWord = contextWord;
				}
				else
				{
					if (this.PictureBox.Visible)
					{
						this.PictureBox.Visible = false;
						this.PictureBox.Width = 0;
						this.UpdateLabelPosition(null, null);
					}
				}
			}
			// isFillingQuickSpinList stays true while the list is rebuilt and its selection is set.
			// OnQuickSpinSelectionChanged checks it to skip replacements caused by this method rather than
			// by the user. The handler is also detached for the same span.
			this.ContextLabel.Text = word;
			this.isFillingQuickSpinList = true;
			this.lstQuickSpin.SelectedItems.Clear();
			this.lstQuickSpin.SelectedIndexChanged -= this.OnQuickSpinSelectionChanged;
			this.lstQuickSpin.BeginUpdate();
			ResourceManager resources = new ResourceManager(typeof(frmMain).FullName, Assembly.GetExecutingAssembly());
			this.lstQuickSpin.EnableImage = Options.Instance.Miscellaneous.QuickSynShowQuality;
			this.lstQuickSpin.EnableImage2 = Options.Instance.Miscellaneous.QuickSynShowFav;
			Dictionary<string, QualityRating> synonyms = SCThesaurus.GetSynonymDetails(word);
			this.ListRows = new List<ListBoxXRow>();
			// Words returned by the text lookup that are not already keys of the source dictionary
			// are added first, with the user-added icon. Keys are compared after the same
			// capitalisation step that is applied to the displayed word.
			if (choices != null)
			{
				foreach (string choice in choices)
				{
					bool inThesaurus = false;
					if (synonyms != null)
					{
						foreach (string synonym in synonyms.Keys)
						{
							if (CaseTools.Map(word, synonym) == choice)
							{
								inThesaurus = true;
								break;
							}
						}
					}
					if (!inThesaurus)
					{
						this.ListRows.Add(new ListBoxXRow(choice, (Image)resources.GetObject("userAddedSyn"), (Image)resources.GetObject("bookPencil"), false));
					}
				}
			}
			if (synonyms != null)
			{
				// The flag passed to a row is true for the first dictionary row that follows any
				// earlier row, and also for the row that follows the thesaurus break entry. The break
				// itself never becomes a row, and the flag is cleared after each row that is
				// reached.
				bool startsGroup = this.ListRows.Count > 0;
				foreach (KeyValuePair<string, QualityRating> entry in synonyms)
				{
					if (entry.Key == "—")
					{
						startsGroup = true;
						continue;
					}
					// Entries flagged as deleted are skipped entirely.
					if ((entry.Value & QualityRating.Deleted) == QualityRating.Deleted)
					{
						continue;
					}
					Image qualityImage = (Image)resources.GetObject("userAddedSyn");
					// Icon precedence follows the order of these checks: best, hated, all,
					// better, good, average. When none of these bits is set, as for the
					// user's own synonyms, the user-added icon stays.
					if ((entry.Value & QualityRating.Best) == QualityRating.Best)
					{
						qualityImage = (Image)resources.GetObject("thumbsUpSyn");
					}
					else
					{
						if ((entry.Value & QualityRating.Hated) == QualityRating.Hated)
						{
							qualityImage = (Image)resources.GetObject("thumbsDownSyn");
						}
						else
						{
							if ((entry.Value & QualityRating.All) == QualityRating.All)
							{
								qualityImage = (Image)resources.GetObject("offensiveSyn");
							}
							else
							{
								if ((entry.Value & QualityRating.Better) == QualityRating.Better)
								{
									qualityImage = (Image)resources.GetObject("singleArrow");
								}
								else
								{
									if ((entry.Value & QualityRating.Good) == QualityRating.Good)
									{
										qualityImage = (Image)resources.GetObject("doubleArrow");
									}
									else
									{
										if ((entry.Value & QualityRating.Average) == QualityRating.Average)
										{
											qualityImage = (Image)resources.GetObject("keyword");
										}
									}
								}
							}
						}
					}
					Image favoriteImage;
					if ((entry.Value & QualityRating.Favorite) == QualityRating.Favorite)
					{
						favoriteImage = (Image)resources.GetObject("thumbsUpSyn");
					}
					else
					{
						favoriteImage = (Image)resources.GetObject("bookPencil");
					}
					string key = CaseTools.Map(word, entry.Key);
					bool listed = false;
					foreach (ListBoxXRow row in this.ListRows)
					{
						if (row.Value == key)
						{
							listed = true;
							break;
						}
					}
					// A key that is already listed is dropped, so each display text appears in
					// at most one row.
					if (!listed)
					{
						this.ListRows.Add(new ListBoxXRow(key, qualityImage, favoriteImage, startsGroup));
					}
					startsGroup = false;
				}
			}
			this.lstQuickSpin.Clear();
			this.lstQuickSpin.Items.AddRange(this.ListRows.ToArray());
			this.lstQuickSpin.EndUpdate();
			if (choices != null)
			{
				// Items are walked from the end, and each one that matches a word from the text
				// lookup becomes selected. In single-selection mode the lowest matching index wins
				// because it is set last.
				int index = this.lstQuickSpin.Items.Count - 1;
				while (index >= 0)
				{
					foreach (string choice in choices)
					{
						if (choice == ((ListBoxXRow)this.lstQuickSpin.Items[index]).Value)
						{
							this.lstQuickSpin.SelectedIndex = index;
							break;
						}
					}
					index--;
				}
			}
			this.lstQuickSpin.Refresh();
			// The handler is reattached only after all selection changes are done, so none of them
			// trigger a replacement.
			this.lstQuickSpin.SelectedIndexChanged += this.OnQuickSpinSelectionChanged;
			this.isFillingQuickSpinList = false;
		}
		private void UpdateLabelPosition(object sender, EventArgs e)
		{
			// The label starts right after the picture, which may have zero width, and stretches
			// up to btnQuickSpinPrevious.
			this.ContextLabel.Left = this.PictureBox.Left + this.PictureBox.Width;
			this.ContextLabel.Top = this.PictureBox.Top;
			this.ContextLabel.Width = this.btnQuickSpinPrevious.Left - this.ContextLabel.Left;
		}
		private void HandleListKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Delete)
			{
				return;
			}
			// The Delete key removes the selected alternative from what has been learned for the
			// current word, going through the confirmation path.
			if (this.lstQuickSpin.SelectedIndex >= 0 && this.lstQuickSpin.SelectedIndex < this.lstQuickSpin.Items.Count && !string.IsNullOrEmpty(this.ContextLabel.Text) && !string.IsNullOrEmpty(((ListBoxXRow)this.lstQuickSpin.Items[this.lstQuickSpin.SelectedIndex]).Value))
			{
				this.RemoveLearnedSynonym(this.ContextLabel.Text, ((ListBoxXRow)this.lstQuickSpin.Items[this.lstQuickSpin.SelectedIndex]).Value);
			}
		}
		private void OnQuickSpinSynonymKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
			{
				return;
			}
			this.AddQuickSpinSynonym(this, EventArgs.Empty);
		}
		private void AddQuickSpinSynonym(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.txtQuickSpinSynonym.Text) && !string.IsNullOrEmpty(this.ContextLabel.Text))
			{
				// If the typed word equals its own capitalised form for the current word, the
				// simple forms of both words are learned. Otherwise both texts are learned exactly
				// as shown.
				if (CaseTools.Map(this.ContextLabel.Text, this.txtQuickSpinSynonym.Text) == this.txtQuickSpinSynonym.Text)
				{
					SCThesaurus.AddLocalSynonym(this.ContextLabel.Text.ToLower(), this.txtQuickSpinSynonym.Text.ToLower());
				}
				else
				{
					SCThesaurus.AddLocalSynonym(this.ContextLabel.Text, this.txtQuickSpinSynonym.Text);
				}
				frmDocument document = this.ActiveMdiChild as frmDocument;
				if (document != null)
				{
					this.ReplaceAllMatches(document, this.txtQuickSpinSynonym.Text, this.btnModeAll.Checked || this.btnModeWords.Checked, this.btnModeWord.Checked || this.btnModeWords.Checked);
				}
				this.txtQuickSpinSynonym.Text = "";
				// Only calls with a sender rebuild the list. A null sender applies the text
				// without refreshing.
				if (sender != null)
				{
					this.buildQuickSpin(true);
				}
			}
		}
		private void ShowRowContextMenu(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				int index = this.lstQuickSpin.IndexFromPoint(this.lstQuickSpin.PointToClient(Control.MousePosition));
				if (index < 0 || index >= this.lstQuickSpin.Items.Count)
				{
					return;
				}
				ResourceManager resources = new ResourceManager(typeof(frmMain).FullName, Assembly.GetExecutingAssembly());
				QualityRating rating = SCThesaurus.GetSingleSynonymDetails(this.ContextLabel.Text, ((ListBoxXRow)this.lstQuickSpin.Items[index]).Value);
				if ((rating & QualityRating.Favorite) == QualityRating.Favorite)
				{
					this.btnQuickSpinFavorite.Text = "Add to &Favorites";
					this.btnQuickSpinFavorite.Image = (Image)resources.GetObject("thumbsUpSyn");
				}
				else
				{
					this.btnQuickSpinFavorite.Text = "bookPencil";
					this.btnQuickSpinFavorite.Image = (Image)resources.GetObject("bookPencil");
				}
				this.btnQuickSpinRemoveLearned.Visible = (rating == QualityRating.None);
				this.ContextWordItem.Text = ((ListBoxXRow)this.lstQuickSpin.Items[index]).Value;
				this.popupQuickSpinMenu.Expanded = false;
				this.popupQuickSpinMenu.Popup(Control.MousePosition);
			}
		}
		private void OnQuickSpinListClick(object sender, MouseEventArgs e)
		{
			int index = this.lstQuickSpin.IndexFromPoint(this.lstQuickSpin.PointToClient(Control.MousePosition));
			if (index < 0 || index >= this.lstQuickSpin.Items.Count)
			{
				return;
			}
			if (!this.lstQuickSpin.EnableImage)
			{
				return;
			}
			int height = this.lstQuickSpin.ImageSize.Height;
			// A click counts as a rating toggle only inside the quality icon column. That column
			// is the first icon-width when favourites are hidden, and the second when they are
			// shown. The +1 leaves a one-pixel margin.
			if ((!this.lstQuickSpin.EnableImage2 && e.X < height + 1) || (this.lstQuickSpin.EnableImage2 && e.X > height + 1 && e.X < height * 2 + 1))
			{
				SCThesaurus.ToggleFav(this.ContextLabel.Text, ((ListBoxXRow)this.lstQuickSpin.Items[index]).Value);
			}
		}
		private void OnQuickSpinMenuClick(object sender, EventArgs e)
		{
			ICommandSource commandSource = sender as ICommandSource;
			ButtonItem buttonItem = sender as ButtonItem;
			if (commandSource == null || buttonItem == null)
			{
				return;
			}
			if (!(commandSource.CommandParameter is string))
			{
				return;
			}
			string text = commandSource.CommandParameter.ToString();
			if (text != null)
			{
				if (text == "btnSetLearnTypeSimilarConcepts")
				{
					SCThesaurus.ToggleFav(this.ContextLabel.Text, this.ContextWordItem.Text);
					return;
				}
				if (text == "btnRemoveLearnedWord")
				{
					this.RemoveLearnedSynonym(this.ContextLabel.Text, this.ContextWordItem.Text);
					return;
				}
				if (text == "btnSetLearnTypeExactWord")
				{
					SCThesaurus.AddLocalSynonym(this.ContextLabel.Text, this.ContextWordItem.Text);
				}
			}
		}
		private void RateUpQuickSpinWords(object sender, EventArgs e)
		{
			List<string> words = new List<string>();
			foreach (ListBoxXRow row in this.lstQuickSpin.Items)
			{
				words.Add(row.Value);
			}
			SCThesaurus.RateUp(this.ContextLabel.Text, words);
		}
		private void UpdateToggleButtons(object sender, EventArgs e)
		{
			ButtonX buttonX = sender as ButtonX;
			if (buttonX == null || this.IsButtonsUpdating)
			{
				return;
			}
			this.IsButtonsUpdating = true;
			// The four mode buttons act as a radio group, and the clicked button is identified by
			// its name. IsButtonsUpdating stops the Checked changes made here from re-entering
			// this method. When everything ends up unchecked, btnModeSingle is checked again, so one
			// mode is always active.
			this.btnModeSingle.Checked = buttonX.Name == ResourceStrings.GetLocalizedString(49321) && buttonX.Checked;
			this.btnModeWord.Checked = buttonX.Name == ResourceStrings.GetLocalizedString(49605) && buttonX.Checked;
			this.btnModeAll.Checked = buttonX.Name == ResourceStrings.GetLocalizedString(49161) && buttonX.Checked;
			this.btnModeWords.Checked = buttonX.Name == ResourceStrings.GetLocalizedString(49421) && buttonX.Checked;
			if (!this.btnModeSingle.Checked && !this.btnModeWord.Checked && !this.btnModeAll.Checked && !this.btnModeWords.Checked)
			{
				this.btnModeSingle.Checked = true;
			}
			// Modes btnModeWord and btnModeWords allow only a single selection. The other modes allow
			// several.
			if (this.btnModeWord.Checked || this.btnModeWords.Checked)
			{
				this.lstQuickSpin.SelectedItem = null;
				this.lstQuickSpin.SelectionMode = SelectionMode.One;
			}
			else
			{
				this.lstQuickSpin.SelectionMode = SelectionMode.MultiSimple;
			}
			this.IsButtonsUpdating = false;
		}
		private void ToggleQuickSpinFocus()
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;
			if (document == null || !document.SpinEditor.Visible || !this.lstQuickSpin.Visible)
			{
				return;
			}
			// Pressing the command toggles focus. If the editor has focus, focus moves to the
			// list. Otherwise focus goes back to the editor, which then runs its next command.
			if (document.SpinEditor.Focused)
			{
				this.CloseTooltips();
				this.lstQuickSpin.Focus();
				return;
			}
			document.SpinEditor.Focus();
			document.docCommandNext.Execute();
		}
		private void OnQuickSpinListShown(object sender, EventArgs e)
		{
			if (this.lstQuickSpin.Visible)
			{
				this.buildQuickSpin(true);
			}
		}
		private void OnQuickSpinSelectionChanged(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;
			if (document == null || !this.lstQuickSpin.Visible)
			{
				return;
			}
			// No replacement is made unless a mode is active. Replacement is also skipped while
			// buildQuickSpin is filling the list.
			if (!this.btnModeSingle.Checked && !this.btnModeAll.Checked && !this.btnModeWord.Checked && !this.btnModeWords.Checked)
			{
				return;
			}
			if (this.isFillingQuickSpinList)
			{
				return;
			}
			this.ReplaceAllMatches(document, null, this.btnModeAll.Checked || this.btnModeWords.Checked, this.btnModeWord.Checked || this.btnModeWords.Checked);
			if (sender != null)
			{
				this.buildQuickSpin(true);
			}
		}
		private void SelectQuickSpinWord(object sender, EventArgs e)
		{
			frmDocument document = this.ActiveMdiChild as frmDocument;
			this.CloseTooltips();
			// The remembered word area is selected only when the editor has no selection of its
			// own, so a user selection is never overwritten.
			if (document == null || document.SpinEditor.SelectionLength > 0)
			{
				return;
			}
			document.SpinEditor.Select(this.quickSpinWordStart, this.quickSpinWordLength);
			this.buildQuickSpin(true);
		}
		/// <summary>
		/// This returns without any change for empty input, or when the warning dialog is shown and
		/// not confirmed with OK.
		/// </summary>
		private void RemoveLearnedSynonym(string strKeyWordText, string altStrWord)
		{
			if (string.IsNullOrEmpty(strKeyWordText) || string.IsNullOrEmpty(altStrWord))
			{
				return;
			}
			if (Options.Instance.Miscellaneous.ShowWarnings)
			{
				frmWarning warning = new frmWarning();
				try
				{
					warning.SetMessage("Warning: You have entered data in the 'Add a Keyword Synonym' box.\n\nBut the keyword you entered '" + altStrWord + "'.\n\nIs this an error?\n\nAuto-Learning will be disabled if applicable, to prevent weird synonyms.");
					warning.ShowDialog();
					if (warning.DialogResult != DialogResult.OK)
					{
						return;
					}
				}
				finally
				{
					if (warning != null)
					{
						warning.Dispose();
					}
				}
			}
			SCThesaurus.RemoveLocalSynonym(strKeyWordText, altStrWord);
		}
		/// <summary>
		/// An explicit findWord takes priority over the list selection. With neither one, the
		/// result is an empty string.
		/// </summary>
		private string GetSelectedWord(frmDocument doc, string findWord)
		{
			string result = "";
			if (!string.IsNullOrEmpty(findWord))
			{
				result = findWord;
			}
			else
			{
				if (this.lstQuickSpin.SelectedItem != null)
				{
					result = this.lstQuickSpin.SelectedItem.ToString();
				}
			}
			return result;
		}
		/// <summary>
		/// Hides a super tooltip that is still showing before the focus moves.
		/// </summary>
		private void CloseTooltips()
		{
			this.SuperTooltip.HideTooltip();
		}
		/// <summary>
		/// The context of a document is its title, which holds the web address when the document
		/// came from one.
		/// </summary>
		private object GetDocumentContext(frmDocument doc)
		{
			if (doc == null)
			{
				return null;
			}
			return doc.Text;
		}
		/// <summary>
		/// The site name of a context that is a web address, with its path when withPath is set;
		/// an empty string for any other context.
		/// </summary>
		private static string GetContextName(object context, bool withPath)
		{
			Uri uri;
			if (!Uri.TryCreate(context as string, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return "";
			}
			return withPath ? uri.Host + uri.AbsolutePath.TrimEnd('/') : uri.Host;
		}
		/// <summary>
		/// The address of the word on the context site.
		/// </summary>
		private static string GetContextWord(string word, string contextName)
		{
			return "http://" + contextName + "/" + Uri.EscapeDataString(word);
		}
		/// <summary>
		/// The picture that links to a context address: a blank placeholder of the given size.
		/// </summary>
		private static Image GetContextImage(string contextWord, int width, int height)
		{
			return new Bitmap(width, height);
		}
		/// <summary>
		/// The site name of an address.
		/// </summary>
		private static string GetDomainName(string contextWord)
		{
			Uri uri;
			if (!Uri.TryCreate(contextWord, UriKind.Absolute, out uri))
			{
				return "";
			}
			return uri.Host;
		}
		#endregion
	}
}
