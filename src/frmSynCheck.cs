/*
 * Walks through the text of the RichTextBoxX given to ShowDialog(RichTextBoxX), stopping at each
 * word that the spin engine returns with alternatives or that the thesaurus has synonyms for. Each
 * stop selects the word in that box, previews its paragraph with the word in blue, and lists the
 * engine's alternatives (preselected) followed by thesaurus synonyms. Add, Replace and Ignore each
 * end in loadSynonyms, which resumes the scan from the box's current selection start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Controls;
using TalvoDex.Support;
using TalvoDex.Spinning;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
	public sealed class frmSynCheck : Office2007Form
	{
		private const string Stop = "[Synonym Check Complete]";

		private IContainer components;

		private LabelX lbl_context;

		private ButtonX btn_Undo;

		private ButtonX btn_ignore;

		private LabelX lbl_synonyms;

		private ButtonX btn_add;

		private ListBoxX list_synonyms;

		private RichTextBox highlighted_text_box;

		private ButtonX btn_Cancel;

		private ButtonX btn_Replace;

		private RichTextBoxX _rtbTextBox;

		private string _lastWord = "";

		private int _otp_pos;
		
		/// <summary>
		/// Makes the first loadSynonyms call scan from the top of the text (nextpos -1) instead of
		/// from the caller's caret; that call clears it.
		/// </summary>
		private bool _firstrun = true;

		public frmSynCheck()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			lbl_context = new LabelX();
			btn_ignore = new ButtonX();
			btn_add = new ButtonX();
			lbl_synonyms = new LabelX();
			btn_Undo = new ButtonX();
			highlighted_text_box = new RichTextBox();
			btn_Cancel = new ButtonX();
			btn_Replace = new ButtonX();
			list_synonyms = new ListBoxX();
			SuspendLayout();
			lbl_context.BackgroundStyle.Class = "";
			lbl_context.BackgroundStyle.CornerType = eCornerType.Square;
			lbl_context.Location = new Point(2, 4);
			lbl_context.Name = ResourceStrings.GetLocalizedString(1476);
			lbl_context.Size = new Size(286, 19);
			lbl_context.TabIndex = 0;
			lbl_context.Text = ResourceStrings.GetLocalizedString(59488);
			btn_ignore.AccessibleRole = AccessibleRole.PushButton;
			btn_ignore.ColorTable = eButtonColor.OrangeWithBackground;
			btn_ignore.Location = new Point(343, 23);
			btn_ignore.Name = ResourceStrings.GetLocalizedString(59525);
			btn_ignore.Size = new Size(95, 26);
			btn_ignore.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_ignore.TabIndex = 1;
			btn_ignore.Text = ResourceStrings.GetLocalizedString(69988);
			btn_ignore.Click += btn_ignore_Click;
			btn_add.AccessibleRole = AccessibleRole.PushButton;
			btn_add.ColorTable = eButtonColor.OrangeWithBackground;
			btn_add.Enabled = false;
			btn_add.Location = new Point(344, 142);
			btn_add.Name = ResourceStrings.GetLocalizedString(68470);
			btn_add.Size = new Size(95, 26);
			btn_add.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_add.TabIndex = 5;
			btn_add.Text = ResourceStrings.GetLocalizedString(10649);
			btn_add.Click += btn_add_Click;
			lbl_synonyms.BackgroundStyle.Class = "";
			lbl_synonyms.BackgroundStyle.CornerType = eCornerType.Square;
			lbl_synonyms.Location = new Point(3, 123);
			lbl_synonyms.Name = ResourceStrings.GetLocalizedString(3071);
			lbl_synonyms.Size = new Size(286, 19);
			lbl_synonyms.TabIndex = 5;
			lbl_synonyms.Text = ResourceStrings.GetLocalizedString(59725);
			btn_Undo.AccessibleRole = AccessibleRole.PushButton;
			btn_Undo.ColorTable = eButtonColor.OrangeWithBackground;
			btn_Undo.Location = new Point(1, 283);
			btn_Undo.Name = ResourceStrings.GetLocalizedString(59798);
			btn_Undo.Size = new Size(95, 26);
			btn_Undo.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_Undo.TabIndex = 8;
			btn_Undo.Text = ResourceStrings.GetLocalizedString(12452);
			btn_Undo.Click += btn_Undo_Click;
			highlighted_text_box.BackColor = Color.White;
			highlighted_text_box.BorderStyle = BorderStyle.FixedSingle;
			highlighted_text_box.DetectUrls = false;
			highlighted_text_box.Location = new Point(1, 27);
			highlighted_text_box.Name = ResourceStrings.GetLocalizedString(60013);
			highlighted_text_box.ReadOnly = true;
			highlighted_text_box.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
			highlighted_text_box.Size = new Size(335, 96);
			highlighted_text_box.TabIndex = 20;
			highlighted_text_box.TabStop = false;
			highlighted_text_box.Text = "";
			btn_Cancel.AccessibleRole = AccessibleRole.PushButton;
			btn_Cancel.ColorTable = eButtonColor.OrangeWithBackground;
			btn_Cancel.DialogResult = DialogResult.Cancel;
			btn_Cancel.Location = new Point(343, 283);
			btn_Cancel.Name = ResourceStrings.GetLocalizedString(1154);
			btn_Cancel.Size = new Size(95, 26);
			btn_Cancel.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_Cancel.TabIndex = 23;
			btn_Replace.AccessibleRole = AccessibleRole.PushButton;
			btn_Replace.ColorTable = eButtonColor.OrangeWithBackground;
			btn_Replace.Enabled = false;
			btn_Replace.Location = new Point(344, 174);
			btn_Replace.Name = ResourceStrings.GetLocalizedString(54972);
			btn_Replace.Size = new Size(95, 26);
			btn_Replace.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_Replace.TabIndex = 24;
			btn_Replace.Text = ResourceStrings.GetLocalizedString(49744);
			btn_Replace.Click += btn_Replace_Click;
			list_synonyms.DrawMode = DrawMode.OwnerDrawVariable;
			list_synonyms.FormattingEnabled = true;
			list_synonyms.Location = new Point(1, 142);
			list_synonyms.Name = ResourceStrings.GetLocalizedString(60096);
			list_synonyms.ScrollAlwaysVisible = true;
			list_synonyms.SelectionMode = SelectionMode.MultiSimple;
			list_synonyms.Size = new Size(335, 134);
			list_synonyms.TabIndex = 4;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btn_Cancel;
			ClientSize = new Size(442, 314);
			Controls.Add(btn_Replace);
			Controls.Add(btn_Cancel);
			Controls.Add(highlighted_text_box);
			Controls.Add(list_synonyms);
			Controls.Add(btn_Undo);
			Controls.Add(btn_add);
			Controls.Add(lbl_synonyms);
			Controls.Add(btn_ignore);
			Controls.Add(lbl_context);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceStrings.GetLocalizedString(70009);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = ResourceStrings.GetLocalizedString(70032);
			Load += frmSynCheck_Load;
			ResumeLayout(false);
		}

		/// <summary>
		/// Writes the word and every selected item as a spin group over the current selection: word
		/// "fast" with "quick" and "rapid" selected gives "{fast|quick|rapid}". With nothing
		/// selected, the bare word is written back.
		/// </summary>
		private void btn_add_Click(object sender, EventArgs e)
		{
			string text = _lastWord;
			if (list_synonyms.SelectedItems.Count != 0)
			{
				text = new StringBuilder().Append("{").Append(_lastWord).ToString();
				foreach (string item in list_synonyms.SelectedItems)
				{
					text = new StringBuilder().Append(text).Append("|").Append(item).ToString();
				}
				text = new StringBuilder().Append(text).Append("}").ToString();
			}
			_rtbTextBox.InsertUndoMarker();
			_rtbTextBox.SelectedText = text;
			loadSynonyms();
		}

		private void btn_Undo_Click(object sender, EventArgs e)
		{
			if (_rtbTextBox.CanUndo)
			{
				// SelectionStart is reset to 0 after undoing, so the following loadSynonyms call
				// rescans from the start of the text.
				_rtbTextBox.Undo();
				_rtbTextBox.SelectionStart = 0;
				_otp_pos = _rtbTextBox.SelectionStart - 1;
				if (_otp_pos < 0)
				{
					_otp_pos = 0;
				}
				loadSynonyms();
			}
		}

		private void checkSelectedIndex(object sender, EventArgs e)
		{
			// Replace needs exactly one chosen item because it writes only SelectedItems[0], while
			// Add takes one or more.
			btn_Replace.Enabled = list_synonyms.SelectedItems.Count == 1;
			btn_add.Enabled = (list_synonyms.SelectedItems.Count >= 1);
		}

		public DialogResult ShowDialog(RichTextBoxX richTextBox)
		{
			_rtbTextBox = richTextBox;
			return ShowDialog();
		}

		private void frmSynCheck_Load(object sender, EventArgs e)
		{
			loadSynonyms();
		}

		private void loadSynonyms()
		{
			if (btn_Cancel.Text == ResourceStrings.GetLocalizedString(5087))
			{
				btn_Cancel.Text = ResourceStrings.GetLocalizedString(2124);
			}
			else if (string.Equals(btn_Cancel.Text, ResourceStrings.GetLocalizedString(2124)))
			{
				btn_Cancel.Text = ResourceStrings.GetLocalizedString(5087);
			}
			btn_Replace.Enabled = false;
			// Detached while the list is refilled and reattached only once a word is found. When
			// the scan reaches the end of the text it stays detached, so Add and Replace stay
			// disabled.
			list_synonyms.SelectedIndexChanged -= checkSelectedIndex;
			List<string> options;
			TextMarker marker;
			int nextpos = _rtbTextBox.SelectionStart;
			if (_firstrun)
			{
				_rtbTextBox.SelectionStart = 0;
				_rtbTextBox.SelectionLength = 0;
				nextpos = -1;
				_firstrun = false;
			}
			bool found = false;
			while (true)
			{
				// A word with no alternatives and no thesaurus synonyms moves nextpos to its start
				// and loops again. A null options list or a zero-length marker means the text is
				// exhausted.
				marker = SpinEngine.FindNextWordPosition(_rtbTextBox.Text, nextpos, 0, out options);
				if (marker.Length > 0 && options != null)
				{
					found = options.Count > 1 || SCThesaurus.HasSynonym(options[0]);
					nextpos = marker.StartPos;
				}
				if (found || options == null || marker.Length <= 0)
				{
					break;
				}
			}
			list_synonyms.Clear();
			if (options == null || marker.Length <= 0)
			{
				list_synonyms.Items.Add(ResourceStrings.GetLocalizedString(70049));
				return;
			}
			_rtbTextBox.Select(marker);
			TextMarker wordForContext = _rtbTextBox.FindDelimitedText(marker, RichTextBoxX.TextDelimiterType.Paragraph);
			highlighted_text_box.Text = _rtbTextBox.Substring(wordForContext);
			highlighted_text_box.Select(0, highlighted_text_box.Text.Length - 1);
			highlighted_text_box.SelectionColor = Color.Black;
			// The preview holds only the paragraph, so the word's offset there is its position in
			// the whole text minus the paragraph start. A word at 120 in a paragraph starting at
			// 100 is highlighted from 20.
			highlighted_text_box.Select(marker.StartPos - wordForContext.StartPos, marker.Length);
			highlighted_text_box.SelectionColor = Color.Blue;
			highlighted_text_box.DeselectAll();
			// Reattached before the engine's alternatives are added to SelectedItems, so those
			// selections run checkSelectedIndex and enable the buttons to match.
			list_synonyms.SelectedIndexChanged += checkSelectedIndex;
			// options[0] is the word itself. The stored synonyms follow it and start out selected.
			if (options.Count > 1)
			{
                for (int i = 1; i < options.Count; i++)
                {
                    list_synonyms.Items.Add(options[i]);
                    list_synonyms.SelectedItems.Add(options[i]);
                }
            }
            List<string> words = SCThesaurus.GetSynonyms(options[0], true);
            if (words != null)
            {
                foreach (string item in words)
                {
                    // Thesaurus results that are already in options are not added a second time.
                    if (!options.Contains(item))
                    {
                        list_synonyms.Items.Add(item);
                    }
                }
            }
            _lastWord = options[0];
		}

		private void btn_ignore_Click(object sender, EventArgs e)
		{
			loadSynonyms();
		}

		private void btn_Replace_Click(object sender, EventArgs e)
		{
			_rtbTextBox.InsertUndoMarker();
			_rtbTextBox.SelectedText = list_synonyms.SelectedItems[0].ToString();
			loadSynonyms();
		}
	}
}
