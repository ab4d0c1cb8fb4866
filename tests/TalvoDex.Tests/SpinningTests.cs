using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Controls;
using TalvoDex.Thesaurus;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    /// <summary>
    /// Spinning from the main window (issue 6): the quick-spin, synonyms, sentence and paragraph panels,
    /// spinning documents, best and favourite synonyms, the density report.
    /// </summary>
    public class SpinningTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static T Field<T>(string name) { return (T)typeof(frmMain).GetField(name, Any).GetValue(TestSupport.Main); }
        static object Call(string name, params object[] args) { return typeof(frmMain).GetMethod(name, Any).Invoke(TestSupport.Main, args); }
        static void Raise(Control control, string method, EventArgs e) { typeof(Control).GetMethod(method, Any).Invoke(control, new object[] { e }); TestSupport.Pump(); }

        static ListBoxX QuickList { get { return Field<ListBoxX>("lstQuickSpin"); } }
        static string Word { get { return Field<Label>("ContextLabel").Text; } }
        static string[] Rows { get { return QuickList.Items.Cast<ListBoxXRow>().Select(r => r.Value).ToArray(); } }

        /// <summary>Lets the document's timer run (it refreshes the side panels every third tick of 220 ms).</summary>
        static void Wait(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        /// <summary>A key pressed in the main window (it previews the keys of the documents).</summary>
        static void Key(Keys keys)
        {
            Call("HandleEditorKeyDown", TestSupport.Main, new KeyEventArgs(keys));
            TestSupport.Pump();
        }

        /// <summary>Presses a quick-spin mode button; the four act as a radio group of toggle buttons.</summary>
        static void PressMode(string name)
        {
            ButtonX button = Field<ButtonX>(name);
            button.PerformClick();
            TestSupport.Pump();
        }

        /// <summary>File > New, the text typed, the caret put at the given place and the panels refreshed.</summary>
        static frmDocument NewDocument(string text, int caret)
        {
            Field<ButtonItem>("btnMenuNew").PerformClick();
            TestSupport.Pump();
            frmDocument doc = (frmDocument)TestSupport.Main.ActiveMdiChild;
            doc.SpinEditor.AutoBraceMatching = false; // its highlighting overflows the stack under Mono for now (reported)
            doc.SpinEditor.Text = text;
            MoveCaret(doc, caret);
            return doc;
        }

        static void MoveCaret(frmDocument doc, int caret)
        {
            doc.SpinEditor.Focus();
            doc.SpinEditor.Select(caret, 0);
            Wait(1200);
        }

        /// <summary>
        /// The licensed state with the user's own synonyms, warnings off (they are modal) and the
        /// quick-spin panel shown; everything is put back and the
        /// documents closed at the end.
        /// </summary>
        sealed class Session : IDisposable
        {
            readonly List<string[]> pairs = new List<string[]>();
            readonly bool warnings = Options.Instance.Miscellaneous.ShowWarnings, autoLearn = Options.Instance.Miscellaneous.AutoLearn;

            public Session(params string[] teach)
            {
                frmMain main = TestSupport.Main;
                main.Activate();
                TestSupport.License(true);
                Options.Instance.Miscellaneous.ShowWarnings = false;
                foreach (string pair in teach)
                    Teach(pair.Split('=')[0], pair.Split('=')[1]);
            }

            public void Teach(string word, string synonym)
            {
                SCThesaurus.AddLocalSynonym(word, synonym);
                Forget(word, synonym);
            }

            /// <summary>A pair the test may teach, removed at the end.</summary>
            public void Forget(string word, string synonym)
            {
                pairs.Add(new[] { word, synonym });
            }

            public void Dispose()
            {
                try
                {
                    CloseDocuments();
                    foreach (string[] pair in pairs)
                    {
                        SCThesaurus.RemoveLocalSynonym(pair[0], pair[1]);
                        SCThesaurus.RemoveLocalSynonym(pair[1], pair[0]);
                    }
                    Options.Instance.Miscellaneous.ShowWarnings = warnings;
                    Options.Instance.Miscellaneous.AutoLearn = autoLearn;
                    Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockQuickSpin");
                    Field<Bar>("barParagraph").AutoHide = true;
                    PressMode("btnModeSingle");
                    TestSupport.Pump();
                }
                finally
                {
                    TestSupport.License(false);
                }
            }
        }

        // Job 1: Ctrl+Q takes the word at the caret into the quick-spin list; picked rows become a spin,
        // once, or in the whole document in the "All" mode.
        [Fact]
        public void QuickSpinWritesThePickedSynonymsAsASpinOnceOrThroughTheDocument()
        {
            using (new Session("brisk=nimble", "brisk=spry"))
            {
                frmDocument doc = NewDocument("A brisk dog. The cat is brisk, too.", 4);
                Assert.Equal("brisk", Word);
                Assert.Equal(new[] { "nimble", "spry" }, Rows);

                Key(Keys.Control | Keys.Q);
                Assert.True(QuickList.Focused);
                Assert.Equal("brisk", doc.SpinEditor.SelectedText);
                QuickList.SetSelected(0, true);
                Assert.Equal("A {brisk|nimble} dog. The cat is brisk, too.", doc.SpinEditor.Text);

                PressMode("btnModeAll");
                QuickList.SetSelected(1, true);
                Assert.Equal("A {brisk|nimble|spry} dog. The cat is {brisk|nimble|spry}, too.", doc.SpinEditor.Text);
            }
        }

        // The single-replacement modes: "Word" writes the picked synonym in place and goes on to the next
        // word with synonyms, "Words" does so through the document; a word typed in the box is learned and
        // comes first in the spin.
        [Fact]
        public void SingleReplacementAndTypedSynonymsInTheQuickSpinPanel()
        {
            using (Session session = new Session("brisk=nimble", "brisk=spry"))
            {
                frmDocument doc = NewDocument("A brisk dog. The brisk cat is brisk.", 4);
                PressMode("btnModeWord");
                Key(Keys.Control | Keys.Q);
                QuickList.SetSelected(1, true);
                Assert.Equal("A spry dog. The brisk cat is brisk.", doc.SpinEditor.Text);
                Assert.Equal(16, doc.SpinEditor.SelectionStart);

                PressMode("btnModeWords");
                QuickList.SetSelected(0, true);
                Assert.Equal("A spry dog. The nimble cat is nimble.", doc.SpinEditor.Text);

                PressMode("btnModeSingle");
                MoveCaret(doc, 8);
                TextBoxX box = Field<TextBoxX>("txtQuickSpinSynonym");
                box.Focus();
                box.Text = "hound";
                session.Forget("dog", "hound");
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("A spry {dog|hound}. The nimble cat is nimble.", doc.SpinEditor.Text);
                Assert.Contains("hound", SCThesaurus.GetSynonyms("dog", true));
            }
        }

        // A whole-word search through the document also finds the word next to punctuation or inside a
        // spin, never inside another word (Mono's own whole-word search takes only blanks as breaks).
        [Fact]
        public void AllModeFindsWholeWordsNextToPunctuationAndInSpins()
        {
            using (new Session("brisk=nimble"))
            {
                PressMode("btnModeAll");
                frmDocument doc = NewDocument("A {brisk|quick} (brisk). Brisk! unbrisk brisker", 4);
                Assert.Equal("brisk", Word);
                Assert.Equal(new[] { "quick", "nimble" }, Rows);
                Key(Keys.Control | Keys.Q);
                QuickList.SetSelected(1, true);
                Assert.Equal("A {brisk|quick|nimble} ({brisk|quick|nimble}). {Brisk|Quick|Nimble}! unbrisk brisker", doc.SpinEditor.Text);
            }
        }

        // Job 2: the Delete key removes a learned synonym, the row menu favours one.
        [Fact]
        public void TheQuickSpinListTeachesAndRatesSynonyms()
        {
            using (new Session("brisk=nimble", "brisk=spry"))
            {
                NewDocument("A brisk dog.", 4);
                ListBoxX list = QuickList;
                Cursor.Position = list.PointToScreen(list.GetItemRectangle(1).Location + new Size(40, 2));
                Raise(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 40, 2, 0));
                Assert.Equal("spry", Field<LabelItem>("ContextWordItem").Text);
                Field<ButtonItem>("btnQuickSpinFavorite").PerformClick();
                Field<ButtonItem>("popupQuickSpinMenu").Expanded = false;
                Assert.Equal(QualityRating.Favorite, SCThesaurus.GetSingleSynonymDetails("brisk", "spry") & QualityRating.Favorite);

                Key(Keys.Control | Keys.Q);
                list.SelectedIndex = Array.IndexOf(Rows, "nimble");
                Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.DoesNotContain("nimble", SCThesaurus.GetSynonyms("brisk", true));
            }
        }

        // A click in the quality icon column toggles the favourite; with favourites shown that column is
        // the second icon.
        [Fact]
        public void TheIconColumnTogglesTheFavourite()
        {
            using (new Session("brisk=nimble"))
            {
                NewDocument("A brisk dog.", 4);
                ListBoxX list = QuickList;
                list.EnableImage = true;
                list.EnableImage2 = true;
                int icon = list.ImageSize.Height;
                Cursor.Position = list.PointToScreen(list.GetItemRectangle(0).Location + new Size(icon + icon / 2, 2));
                Call("OnQuickSpinListClick", list, new MouseEventArgs(MouseButtons.Left, 1, icon / 2, 2, 0));
                Assert.Equal(QualityRating.None, SCThesaurus.GetSingleSynonymDetails("brisk", "nimble") & QualityRating.Favorite);
                Call("OnQuickSpinListClick", list, new MouseEventArgs(MouseButtons.Left, 1, icon + icon / 2, 2, 0));
                Assert.Equal(QualityRating.Favorite, SCThesaurus.GetSingleSynonymDetails("brisk", "nimble") & QualityRating.Favorite);
            }
        }

        // Auto-learn: the options of a spin are learned as synonyms of its word once the caret moves on.
        [Fact]
        public void AutoLearnKeepsTheOptionsOfASpinWhenTheCaretMovesOn()
        {
            using (Session session = new Session())
            {
                Options.Instance.Miscellaneous.AutoLearn = true;
                frmDocument doc = NewDocument("A {glum|dour} dog.", 4);
                Assert.Equal("glum", Word);
                session.Forget("glum", "dour");
                Assert.Null(SCThesaurus.GetSynonyms("glum", true));
                MoveCaret(doc, 16);
                Assert.Contains("dour", SCThesaurus.GetSynonyms("glum", true));
            }
        }

        // Job 3: a synonym picked in the sentence panel (reached by its tab) spins that word; a sentence
        // alternative typed in the synonyms panel makes the sentence a spin, and the list menu removes it again.
        [Fact]
        public void TheSentencePanelsSpinWordsAndWholeSentences()
        {
            using (new Session("brisk=nimble", "brisk=spry"))
            {
                frmDocument doc = NewDocument("A brisk bird. The cat naps.", 4);
                // The bar is too narrow for its three tabs: the Sentence tab is reached through the overflow.
                ToolStrip tabs = (ToolStrip)typeof(Bar).GetField("tabs", Any).GetValue(Field<Bar>("barSpinPanels"));
                ToolStripItem sentence = tabs.Items.Cast<ToolStripItem>().First(t => t.Text == "Sentence");
                Assert.True(sentence.Placement == ToolStripItemPlacement.Main ? sentence.Bounds.Right <= tabs.Width : tabs.OverflowButton.Visible, "the Sentence tab is out of reach");
                sentence.PerformClick();
                TestSupport.Pump();
                Panel panel = Field<Panel>("panelSentence");
                ListBox brisk = (ListBox)panel.Controls[Hidden(54248) + 1 + Hidden(54267) + 0];
                Assert.Equal(new object[] { "nimble", "spry" }, brisk.Items.Cast<object>().ToArray());
                brisk.Focus();
                TestSupport.Pump();
                brisk.SetSelected(1, true);
                TestSupport.Pump();
                Assert.Equal("A {brisk|spry} bird. The cat naps.", doc.SpinEditor.Text);

                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSynonyms");
                MoveCaret(doc, 25);
                Assert.Equal("The cat naps.", Field<Label>("lblSentenceOriginal").Text);
                AddSentenceAlternative("The cat sleeps.");
                Assert.Equal("A {brisk|spry} bird. {The cat naps.|The cat sleeps.}", doc.SpinEditor.Text);
                Assert.True(Field<ListBoxX>("lstSentenceSynonyms").Enabled);

                ButtonItem remove = Field<ButtonItem>("btnSynonymsMenuRemove");
                ListBoxX list = Field<ListBoxX>("lstSentenceSynonyms");
                Cursor.Position = list.PointToScreen(list.GetItemRectangle(0).Location + new Size(20, 2));
                Raise(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 20, 2, 0));
                remove.PerformClick();
                Field<ButtonItem>("popupSynonymsMenu").Expanded = false;
                TestSupport.Pump();
                Assert.Equal("A {brisk|spry} bird. The cat naps.", doc.SpinEditor.Text);

                // A word said twice in a spin's option takes a column each time.
                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSentence");
                NewDocument("A {very very big|huge} dog.", 4);
                TestSupport.WaitFor(() => panel.Controls.ContainsKey(Hidden(54248) + 1) && panel.Controls[Hidden(54248) + 1].Text == "very");
                Assert.Equal(new[] { "A", "very", "very" }, Enumerable.Range(0, 3).Select(c => panel.Controls[Hidden(54248) + c].Text));
            }
        }

        // The alternative typed in the synonyms panel's box and added.
        static void AddSentenceAlternative(string text)
        {
            TextBoxX box = Field<TextBoxX>("replaceTextBox");
            box.Focus();
            box.Text = text;
            Field<ButtonX>("AddSynonymButton").PerformClick();
            TestSupport.Pump();
        }

        // In a window so narrow that a sentence wraps, its alternative takes exactly that
        // sentence and keeps the group after it.
        [Fact]
        public void AWrappedSentenceTakesExactlyItsText()
        {
            using (new Session())
            {
                frmDocument doc = NewDocument("Hi. The red car {drives|moves} over the bridge. {A dog ran.|A hound ran.}", 8);
                doc.WindowState = FormWindowState.Normal;
                doc.Width = 240;
                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSynonyms");
                MoveCaret(doc, 8);
                Assert.True(doc.SpinEditor.GetLineFromCharIndex(46) > doc.SpinEditor.GetLineFromCharIndex(4), "the sentence does not wrap");
                AddSentenceAlternative("A red auto crosses the bridge.");
                Assert.Equal("Hi. {The red car {drives|moves} over the bridge.|A red auto crosses the bridge.} {A dog ran.|A hound ran.}", doc.SpinEditor.Text);
            }
        }

        // Ctrl+T takes the paragraph into its panel, where an alternative is added with Enter; Ctrl+D
        // moves into the sentence panel.
        [Fact]
        public void ParagraphPanelAndTheKeysThatOpenThePanels()
        {
            using (new Session("brisk=nimble"))
            {
                Field<Bar>("barParagraph").AutoHide = false;
                frmDocument doc = NewDocument("A brisk dog. The cat naps.\nAnother line is here.", 4);
                TextBoxX box = Field<TextBoxX>("ParagraphTextBox");
                Key(Keys.Control | Keys.T);
                Assert.True(box.Focused);
                Assert.Equal("A brisk dog. The cat naps.", Field<Label>("lblParagraphOriginal").Text);
                box.Text = "Dogs and cats.";
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("{A brisk dog. The cat naps.|Dogs and cats.}\nAnother line is here.", doc.SpinEditor.Text);

                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSentence");
                MoveCaret(doc, 50);
                Key(Keys.Control | Keys.D);
                Panel panel = Field<Panel>("panelSentence");
                Assert.Contains(panel.Controls.Cast<Control>(), c => c is ListBox && c.Focused);
            }
        }

        // Job 4: the quick-spin ">" and "<" buttons go to the next and previous word with synonyms, and
        // the panel follows.
        [Fact]
        public void NextAndPreviousWordButtons()
        {
            using (new Session("brisk=nimble", "dog=hound"))
            {
                frmDocument doc = NewDocument("A brisk cat and a dog run.", 3);
                Field<ButtonX>("btnQuickSpinNext").PerformClick();
                TestSupport.Pump();
                Assert.Equal(18, doc.SpinEditor.SelectionStart);
                Assert.Equal("dog", Word);
                Assert.Equal(new[] { "hound" }, Rows);
                Field<ButtonX>("btnQuickSpinPrevious").PerformClick();
                TestSupport.Pump();
                Assert.Equal(2, doc.SpinEditor.SelectionStart);
                Assert.Equal("brisk", Word);
            }
        }

        // A caret at the start of a word (where the navigation puts it) is on that word; a caret after
        // "word, " at the end of the text still takes the word before; a caret on the brace of a spin
        // whose options are too long for the panel has no word.
        [Fact]
        public void TheQuickSpinWordAtTheCaret()
        {
            using (new Session("brisk=nimble", "dog=hound"))
            {
                frmDocument doc = NewDocument("A brisk dog, ", 8);
                Assert.Equal("dog", Word);
                MoveCaret(doc, 13);
                Assert.Equal("dog", Word);
                MoveCaret(doc, 7);
                Assert.Equal("brisk", Word);
                doc.SpinEditor.Text = "{big brown dog|large black hound} runs.";
                MoveCaret(doc, 0);
                Assert.False(QuickList.Enabled);
            }
        }

        // Job 5: spinning the document gives every unspun word its synonyms, leaving protected words;
        // "Spin All" spins every open document.
        [Fact]
        public void SpinDocumentAndSpinAllDocuments()
        {
            using (new Session("brisk=nimble", "dog=hound"))
            {
                ProtectedWordDataOptions guarded = new ProtectedWordDataOptions(Options.Instance.Project.ActiveProject, "brisk");
                Options.Instance.Miscellaneous.ProtectedWords.Add(guarded);
                try
                {
                    frmDocument first = NewDocument("A brisk dog. {A|One} dog.", 0);
                    Field<ButtonItem>("btnSpinDocument").PerformClick();
                    TestSupport.Pump();
                    Assert.Equal("A brisk {dog|hound}. {A|One} {dog|hound}.", first.SpinEditor.Text);

                    first.SpinEditor.Text = "Dog.";
                    frmDocument second = NewDocument("A dog.", 0);
                    Field<ButtonItem>("btnSpinAll").PerformClick();
                    TestSupport.Pump();
                    Assert.Equal("{Dog|Hound}.", first.SpinEditor.Text);
                    Assert.Equal("A {dog|hound}.", second.SpinEditor.Text);
                }
                finally
                {
                    Options.Instance.Miscellaneous.ProtectedWords.Remove(guarded);
                }
            }
        }

        // Job 6: the document is rewritten with the best synonyms, or with the favourite ones only.
        [Fact]
        public void RewriteWithTheBestOrTheFavouriteSynonyms()
        {
            using (new Session("brisk=nimble", "brisk=spry"))
            {
                SCThesaurus.ToggleFav("brisk", "spry");
                frmDocument doc = NewDocument("A brisk dog.", 0);
                doc.SpinEditor.Select(2, 5);
                TestSupport.Main.UpdateButtonEnables(doc);
                Field<ButtonItem>("btnSpinFavorites").PerformClick();
                TestSupport.Pump();
                Assert.Equal("A {brisk|spry} dog.", doc.SpinEditor.Text);

                doc.SpinEditor.Text = "A brisk dog.";
                doc.SpinEditor.Select(2, 5);
                TestSupport.Main.UpdateButtonEnables(doc);
                Field<ButtonItem>("btnSpinBest").PerformClick();
                TestSupport.Pump();
                Assert.Equal("A {brisk|spry|nimble} dog.", doc.SpinEditor.Text);

                // Run with no button (as the pipe's commands are), the command takes the active document.
                doc.SpinEditor.Text = "A brisk dog.";
                Field<Command>("cmdSpinFavorites").Execute();
                Assert.Equal("A {brisk|spry} dog.", doc.SpinEditor.Text);
            }
        }

        // Job 7: the density report lists the words by their share of the text; clicking a word opens
        // Replace with it.
        [Fact]
        public void DensityReportAndReplacingAReportedWord()
        {
            using (new Session())
            {
                Field<Bar>("barLogPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockDensity");
                try
                {
                    frmDocument doc = NewDocument("Dogs bark. Cats nap. Dogs run and dogs play.", 0);
                    TestSupport.Main.UpdateButtonEnables(doc);
                    Field<ButtonX>("btnCalculateDensity").PerformClick();
                    DataGridView grid = Field<DataGridView>("gridDensity");
                    Assert.Equal("dogs", grid[0, 0].Value);
                    Assert.Equal(3f / 9f, Convert.ToSingle(grid[1, 0].Value), 3);

                    doc.SpinEditor.Select(0, 4);
                    TestSupport.Main.UpdateButtonEnables(doc);
                    Call("OnResultGridCellClick", grid, new DataGridViewCellEventArgs(0, 0));
                    Form replace = Field<Form>("ReplaceForm");
                    Assert.Equal("dogs", ((TextBox)replace.GetType().GetField("txtSearch", Any).GetValue(replace)).Text);
                    replace.Close();
                }
                finally
                {
                    Field<Bar>("barLogPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockLog");
                }
            }
        }

        // Job 8: the panels follow the caret from word to word and from sentence to sentence.
        [Fact]
        public void ThePanelsFollowTheCaret()
        {
            using (new Session("brisk=nimble", "dog=hound"))
            {
                frmDocument doc = NewDocument("A brisk dog. The cat naps.", 3);
                Assert.Equal("brisk", Word);
                MoveCaret(doc, 9);
                Assert.Equal("dog", Word);
                Assert.Equal(new[] { "hound" }, Rows);

                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSynonyms");
                MoveCaret(doc, 20);
                Assert.Equal("The cat naps.", Field<Label>("lblSentenceOriginal").Text);
            }
        }
    }
}
