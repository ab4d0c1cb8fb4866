/*
 * Drives the document windows end to end by firing the main window's ribbon and menu commands,
 * then checks the editor text, formatting, saved files, dialogs and status bar that result.
 * Private fields and methods of the main window, its dialogs and controls are reached through
 * reflection with the Any flags. Keystrokes go straight to the editor's WndProc so its colouring
 * and undo handling treat them as typing. Every test runs inside WithDocument, which closes all
 * documents, licenses the program, opens one fresh document and undoes both afterwards, so the
 * tests share one main window without leaking windows. A modal dialog is answered by Answer, which
 * must be armed before the command that opens it, because that command blocks until the dialog
 * closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using TalvoDex.Controls;
using TalvoDex.Support;
using TalvoDex.Thesaurus;
using Xunit;
using static TalvoDex.Tests.TestSupport;

namespace TalvoDex.Tests
{
    /// <summary>
    /// The document windows, driven through the main window's ribbon commands, with the options a
    /// user has (colouring on).
    /// </summary>
    public class DocumentTests
    {
        /// <summary>
        /// Covers public and non-public, instance and static members, so one lookup reaches
        /// designer-generated private fields and static members alike.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Several tests locate words in this text with IndexOf and compare exact results, so
        /// changing its words changes their expectations; the line feed makes a second paragraph.
        /// </summary>
        const string Text1 = "The fast dog runs {big|large}. A cat sleeps.\nSecond line here.";

        /// <summary>
        /// A misspelt field name makes GetField return null, so the call throws a
        /// NullReferenceException instead of failing an assertion.
        /// </summary>
        static T Field<T>(string name) { return (T)typeof(frmMain).GetField(name, Any).GetValue(TestSupport.Main); }
        /// <summary>
        /// Looks the field up on the runtime type, and reflection on that type does not return
        /// private fields declared on its base classes.
        /// </summary>
        static T Member<T>(object owner, string name) { return (T)owner.GetType().GetField(name, Any).GetValue(owner); }
        /// <summary>
        /// Executes the button's bound command directly, so it works whether or not the button is
        /// shown, then pumps messages so the command's effects land before the next assertion.
        /// </summary>
        static void Run(string command) { Field<ButtonItem>(command).Command.Execute(); TestSupport.Pump(); }
        /// <summary>
        /// Null when no document is open; throws InvalidCastException if the active MDI child is
        /// another kind of form.
        /// </summary>
        static frmDocument Active { get { return (frmDocument)TestSupport.Main.ActiveMdiChild; } }

        static string Folder()
        {
            // A new GUID in its 32-digit "N" form makes each folder unique, so a test never sees
            // files left by an earlier run.
            string folder = Path.Combine(Path.GetTempPath(), "talvodex-documents-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Waits, pumping the window's work, for the given time.</summary>
        static void Wait(int milliseconds)
        {
            // Uses wall-clock time and processes messages every 10 ms, so timer-driven work such
            // as the delayed colouring pass can run while the test waits.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers the next modal window (message box or dialog) once it shows within ten seconds: the
        /// action may fill it in, then it closes with the result.
        /// </summary>
        static void Answer(DialogResult result, Action<Form> fill = null)
        {
            // A Windows Forms timer ticks on the UI thread, including inside a dialog's modal
            // loop, which is what lets it answer a dialog while the command that showed it is
            // still blocked.
            Timer timer = new Timer { Interval = 100 };
            DateTime end = DateTime.Now.AddSeconds(10);
            timer.Tick += delegate
            {
                // Takes the last modal, visible open form, so when dialogs nest the newest one is
                // answered.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                // Polls every 100 ms until a dialog appears or the ten seconds run out.
                if (dialog == null && DateTime.Now < end)
                    return;
                // Stopped before the fill action runs, so a fill that shows another modal dialog
                // and pumps messages cannot re-enter this tick.
                timer.Stop();
                timer.Dispose();
                // If nothing showed in time the timer simply ends; any dialog opened later stays
                // unanswered.
                if (dialog == null)
                    return;
                if (fill != null)
                    fill(dialog);
                // A result other than None closes a modal form and returns from ShowDialog; with
                // None the form stays open, so a fill passed with None must close the dialog
                // itself.
                dialog.DialogResult = result;
            };
            timer.Start();
        }

        /// <summary>
        /// A licensed run on a new document holding the given text; every document is closed
        /// afterwards.
        /// </summary>
        static void WithDocument(string text, Action<frmDocument> job)
        {
            frmMain main = TestSupport.Main;
            // Closing everything first makes the document opened below the active one, and makes
            // its untitled number 1.
            CloseDocuments();
            TestSupport.License(true);
            try
            {
                // The New command is used rather than constructing a form, so the document is
                // wired into the main window as the user would get it.
                Run("btnMenuNew");
                frmDocument doc = Active;
                // The editor gets focus before its text is set, so commands that act on the
                // focused control reach it.
                doc.SpinEditor.Focus();
                doc.SpinEditor.Text = text;
                // Caret at the start with nothing selected; drops and some searches in the tests
                // below rely on that position.
                doc.SpinEditor.Select(0, 0);
                TestSupport.Pump();
                job(doc);
            }
            finally
            {
                // Runs even when the job throws, so a failing test does not leave documents or the
                // license set for the next test.
                CloseDocuments();
                TestSupport.License(false);
            }
        }

        // 1. New document

        [Fact]
        public void NewOpensAnUntitledDocumentOnlyWhenLicensed()
        {
            frmMain main = TestSupport.Main;
            CloseDocuments();
            // Outside WithDocument the program is not licensed, and the New command must open
            // nothing.
            Run("btnMenuNew");
            Assert.Empty(main.MdiChildren);

            WithDocument("", doc =>
            {
                // The caption is the format string returned by Hidden with 1 filled in, since this
                // is the first untitled document.
                Assert.Equal(string.Format(Hidden(52953), 1), doc.Text);
                Assert.True(doc.SpinEditor.Visible);
                // An empty FileName marks a document that has never been saved.
                Assert.Equal("", doc.FileName);
                Run("btnMenuNew");
                // A second New adds another window rather than reusing the open one.
                Assert.Equal(2, TestSupport.Main.MdiChildren.Length);
            });
        }

        // 2. Open, the recent-files menu, reopening a saved spin file

        [Fact]
        public void OpensTextAndRichTextFilesAndReopensThemFromTheRecentFilesMenu()
        {
            string folder = Folder();
            string txt = Path.Combine(folder, "spin.txt");
            File.WriteAllText(txt, "One {a|b}.\nTwo.");
            WithDocument("", doc =>
            {
                // LoadFile opens the file in a new window, so the assertions read Active rather
                // than doc, and the caption is the bare file name.
                TestSupport.Main.LoadFile(txt);
                TestSupport.Pump();
                Assert.Equal("One {a|b}.\nTwo.", Active.SpinEditor.Text);
                Assert.Equal("spin.txt", Active.Text);
                ButtonItem recent = Field<ButtonItem>("btnRecentDocument1");
                // The newest file takes the first recent-document slot, with its full path as the
                // command parameter.
                Assert.Equal(txt, recent.CommandParameter);

                string rtf = Path.Combine(folder, "spin.rtf");
                // Changing only the name's extension to .rtf makes SaveFile(true) write rich text;
                // reopening it must give back the same plain text.
                Active.FileName = rtf;
                Active.SaveFile(true);
                Active.Close();
                TestSupport.Pump();
                // Opening the RTF file makes it the newest entry, which pushes the text file into
                // the second slot clicked below.
                TestSupport.Main.LoadFile(rtf);
                TestSupport.Pump();
                Assert.Equal("One {a|b}.\nTwo.", Active.SpinEditor.Text);
                Active.Close();
                TestSupport.Pump();

                // The second entry is now the text file: clicking it opens it again.
                Field<ButtonItem>("btnRecentDocument2").PerformClick();
                TestSupport.Pump();
                Assert.Equal("spin.txt", Active.Text);
                Assert.Equal("One {a|b}.\nTwo.", Active.SpinEditor.Text);
            });
        }

        [Fact]
        public void AFileOfAnotherTypeIsRefused()
        {
            // An extension the program does not open, so OpenFile must refuse it.
            string other = Path.Combine(Folder(), "notes.doc");
            File.WriteAllText(other, "x");
            WithDocument("", doc =>
            {
                // Armed first because OpenFile shows a message box before returning false; the
                // FileName must stay empty afterwards.
                Answer(DialogResult.OK);
                Assert.False(doc.OpenFile(other));
                Assert.Equal("", doc.FileName);
            });
        }

        // 3. Save, save all, close with the save prompt

        [Fact]
        public void SaveAndSaveAllWriteWhatReopensAsTheSameText()
        {
            string folder = Folder();
            string rtf = Path.Combine(folder, "doc.rtf");
            string txt = Path.Combine(folder, "doc.txt");
            // Mono writes the last braces of a run this long bare, and a long line wrapped.
            const string braces = "Light the {lantern|lamp}. A {red|blue} {x|y} {z|w}.\nSecond line here.";
            // Twenty copies of a 22-character phrase make one line of 440 characters with spin
            // groups in it, long enough to wrap on screen.
            string wrapped = string.Concat(Enumerable.Repeat("Plain {one|two} text. ", 20));
            WithDocument(braces, doc =>
            {
                // The user's formatting is saved, a word of one letter too, and the highlight
                // colours are not.
                doc.SpinEditor.Select(0, 5);
                doc.SpinEditor.SelectionFont = new Font(doc.SpinEditor.SelectionFont, FontStyle.Bold);
                // IndexOf(" A ") + 1 is the position of the one-letter word A, which gets italic.
                doc.SpinEditor.Select(braces.IndexOf(" A ") + 1, 1);
                doc.SpinEditor.SelectionFont = new Font(doc.SpinEditor.SelectionFont, FontStyle.Italic);
                doc.FileName = rtf;
                // Marked as changed so the save has work to do; the assertion after it checks that
                // saving clears the flag.
                doc.UpdateDocumentChanged(true);
                Field<ButtonItem>("btnMenuSave").PerformClick();
                TestSupport.Pump();
                Assert.False(doc.DocumentChanged);

                // An empty file is written so LoadFile opens it in a second window, whose text is
                // then replaced.
                File.WriteAllText(txt, "");
                TestSupport.Main.LoadFile(txt);
                TestSupport.Pump();
                Active.SpinEditor.Text = wrapped;
                // The RTF document is activated, so Save All must also write the inactive text
                // document.
                doc.Activate();
                Field<ButtonItem>("btnMenuSaveAll").PerformClick();
                TestSupport.Pump();

                // The text file must hold exactly the typed line, with no line breaks added where
                // the editor wraps it.
                Assert.Equal(wrapped, File.ReadAllText(txt));
                RichTextBoxX reader = new RichTextBoxX();
                reader.LoadFile(rtf, RichTextBoxStreamType.RichText);
                Assert.Equal(braces, reader.Text);
                // Reads back inside "Light" to confirm the bold survived the round trip.
                reader.Select(1, 4);
                Assert.True(reader.SelectionFont.Bold);
                reader.Select(braces.IndexOf(" A ") + 1, 1);
                Assert.True(reader.SelectionFont.Italic);
                // The \cf control word sets a colour in RTF, so its absence shows the spin
                // highlight colours were not written to the file.
                Assert.DoesNotContain(@"\cf", File.ReadAllText(rtf));
                reader.Dispose();
            });
        }

        [Fact]
        public void SaveAsWritesTheFileUnderTheChosenName()
        {
            string folder = Folder();
            WithDocument("Saved {as|under} a name.", doc =>
            {
                // The title is set to a full path in the temp folder; accepting the Save As dialog
                // unchanged then saves under it, as the single file found below shows.
                doc.Text = Path.Combine(folder, "chosen.txt");
                // Clicks the dialog's own accept button, so the dialog runs its normal OK handling
                // instead of only being closed.
                Answer(DialogResult.OK, dialog => ((IButtonControl)dialog.AcceptButton).PerformClick());
                Field<ButtonItem>("btnMenuSaveAs").PerformClick();
                TestSupport.Pump();
                // Single throws unless the folder holds exactly one file.
                string saved = Directory.GetFiles(folder).Single();
                Assert.Equal("Saved {as|under} a name.", File.ReadAllText(saved));
                Assert.Equal(saved, doc.FileName);
                Assert.False(doc.DocumentChanged);
            });
            // Save (the File menu's, parameter 0) on a document never saved asks for a name too.
            WithDocument("Saved {once|first}.", doc =>
            {
                doc.Text = Path.Combine(folder, "first.txt");
                Answer(DialogResult.OK, dialog => ((IButtonControl)dialog.AcceptButton).PerformClick());
                // Called through reflection with the Save button as sender; an exception inside
                // arrives wrapped in TargetInvocationException.
                typeof(frmMain).GetMethod("SaveDocuments", Any).Invoke(TestSupport.Main, new object[] { Field<ButtonItem>("btnMenuSave"), EventArgs.Empty });
                TestSupport.Pump();
                Assert.Equal("Saved {once|first}.", File.ReadAllText(doc.FileName));
                // The folder now holds chosen.txt from the first run and first.txt from this one.
                Assert.Equal(2, Directory.GetFiles(folder).Length);
            });
        }

        [Fact]
        public void ClosingAChangedDocumentAsksToSave()
        {
            string txt = Path.Combine(Folder(), "close.txt");
            File.WriteAllText(txt, "Old text.");
            WithDocument("", doc =>
            {
                TestSupport.Main.LoadFile(txt);
                TestSupport.Pump();
                frmDocument opened = Active;
                opened.SpinEditor.Text = "New text.";
                // Setting the text is enough to mark the document as changed.
                Assert.True(opened.DocumentChanged);

                // Cancel aborts the close, so the window must survive undisposed.
                Answer(DialogResult.Cancel);
                opened.Close();
                TestSupport.Pump();
                Assert.False(opened.IsDisposed);

                // No closes without writing, so the file keeps its old text.
                Answer(DialogResult.No);
                opened.Close();
                TestSupport.Pump();
                Assert.True(opened.IsDisposed);
                Assert.Equal("Old text.", File.ReadAllText(txt));

                TestSupport.Main.LoadFile(txt);
                TestSupport.Pump();
                opened = Active;
                opened.SpinEditor.Text = "Saved text.";
                // Yes writes the new text before the window closes.
                Answer(DialogResult.Yes);
                opened.Close();
                TestSupport.Pump();
                Assert.Equal("Saved text.", File.ReadAllText(txt));
            });
        }

        // 4. Edit and format through the document commands

        [Fact]
        public void EditAndFormatCommandsWorkOnTheEditor()
        {
            WithDocument(Text1, doc =>
            {
                RichTextBoxX editor = doc.SpinEditor;
                // With the undo history empty, the first Undo below removes exactly the inserted
                // text.
                editor.ClearUndo();
                // Inserted at the caret, which WithDocument put at position 0.
                editor.SelectedText = "Very ";
                Run("btnQatUndo");
                Assert.DoesNotContain("Very", editor.Text);
                Run("btnQatRedo");
                Assert.StartsWith("Very ", editor.Text);
                editor.Text = Text1;

                // Bold and then Italic on a word leave both, and the full stop at the line's end plain.
                int word = editor.Text.IndexOf("sleeps");
                editor.Select(word, 6);
                Run("btnBold");
                Run("btnItalic");
                editor.Select(word + 1, 1);
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, editor.SelectionFont.Style);
                editor.Select(word + 6, 1);
                Assert.Equal(FontStyle.Regular, editor.SelectionFont.Style);
                // Bold on words in other styles makes them all bold.
                editor.Select(word - 4, 10);
                Run("btnBold");
                editor.Select(word - 4, 3);
                Assert.True(editor.SelectionFont.Bold);
                // Italic on words in fonts of other names makes them italic.
                editor.Select(word, 6);
                // The selection below then spans two font names, a case in which a RichTextBox
                // reports no single SelectionFont.
                editor.SelectionFont = new Font("DejaVu Serif", editor.Font.Size);
                editor.Select(word - 4, 10);
                Run("btnItalic");
                editor.Select(word + 1, 1);
                Assert.True(editor.SelectionFont.Italic);

                // Cuts "The " including its space, which is what the clipboard assertion expects.
                editor.Select(0, 4);
                Run("btnCut");
                Assert.StartsWith("fast dog", editor.Text);
                Assert.Equal("The ", Clipboard.GetText());
                // An empty selection at "dog", so Paste inserts "The " before it, giving "fast The
                // dog".
                editor.Select(editor.Text.IndexOf("dog"), 0);
                Run("btnPaste");
                Assert.StartsWith("fast The dog", editor.Text);
                Assert.True(doc.DocumentChanged);

                // The last word typed over, after a colouring pass, comes back with Undo and goes
                // again with Redo, and the editor still draws.
                editor.Select(editor.Text.IndexOf("here."), 5);
                // The character goes through WndProc as the message a typed key produces, so the
                // editor's own typing and undo grouping handle it; the wait lets the colouring
                // pass run before Undo.
                typeof(Control).GetMethod("WndProc", Any).Invoke(editor, new object[] { Message.Create(editor.Handle, 0x102, (IntPtr)'Q', IntPtr.Zero) });
                Wait(1000);
                Run("btnQatUndo");
                Assert.EndsWith("line here.", editor.Text);
                Run("btnQatRedo");
                Assert.EndsWith("line Q", editor.Text);
                // Paints once after the undo and redo; an exception during painting fails the
                // test.
                typeof(Control).GetMethod("OnPaint", Any).Invoke(editor, new object[] { new PaintEventArgs(editor.CreateGraphics(), editor.ClientRectangle) });

                // A spin group put in before the caret moves it on.
                editor.Text = Text1;
                // The caret sits after the replaced span, so the insertion must move it.
                int caret = editor.Text.IndexOf("Second");
                editor.Select(caret, 0);
                // Replaces the four characters of "fast" with the twelve of "{fast|quick}", so a
                // caret after it moves on by 12 - 4 = 8.
                editor.ReplaceAtPosition("{fast|quick}", editor.Text.IndexOf("fast"), 4);
                Assert.Equal(new[] { caret + 8, 0 }, new[] { editor.SelectionStart, editor.SelectionLength });
            });
        }

        [Fact]
        public void TheHyperlinkDialogWrapsTheSelection()
        {
            WithDocument(Text1, doc =>
            {
                doc.SpinEditor.Select(doc.SpinEditor.Text.IndexOf("cat"), 3);
                // The fill action types the address into the dialog's txtAddress box before OK
                // closes it; the selected word must end up inside the anchor tag.
                Answer(DialogResult.OK, dialog => Member<TextBox>(dialog, "txtAddress").Text = "http://example.com/cat");
                Run("btnHyperlink");
                Assert.Contains("A <a href=\"http://example.com/cat\">cat</a> sleeps.", doc.SpinEditor.Text);
            });
        }

        [Fact]
        public void CommandsGoToTheSideTextBoxWhenTheEditorHasNoFocus()
        {
            WithDocument(Text1, doc =>
            {
                // This side box lives in the synonyms panel; selecting that panel's tab first lets
                // the box show and take focus.
                TextBox side = Field<TextBox>("replaceTextBox");
                Field<Bar>("barSpinPanels").SelectedDockContainerItem = Field<DockContainerItem>("dockSynonyms");
                try
                {
                    side.Text = "side words";
                    side.Focus();
                    TestSupport.Pump();
                    Assert.False(doc.SpinEditor.Focused);
                    // With the side box focused, Select All and Copy must act on it and leave the
                    // editor alone.
                    Run("btnPopupSelectAll");
                    Assert.Equal(side.Text.Length, side.SelectionLength);
                    Run("btnCopy");
                    Assert.Equal("side words", Clipboard.GetText());
                }
                finally
                {
                    // Cleared even on failure, since the main window and its panels are shared by
                    // all tests.
                    side.Text = "";
                }
            });
        }

        // 5. Highlighting, statistics, zoom

        [Fact]
        public void StatusBarShowsTheCountsAndTheSliderZooms()
        {
            // Saved so the finally block can put the user's zoom back.
            float zoom = Options.Instance.GUI.ZoomFactor;
            WithDocument(Text1, doc =>
            {
                doc.SpinEditor.Select(5, 0);
                Wait(1000);
                Assert.Equal("Line: 00001 Position: 00005", Field<LabelItem>("lblStatusPosition").Text);
                // The counts come from the editor's own statistics, so only the label's wording
                // and order are checked here.
                RichTextBoxX.Statistics counts = doc.SpinEditor.TextStatistics;
                Assert.Equal(counts.Words + " words - " + counts.Sentences + " sentences - " + counts.Paragraphs + " paragraphs", Field<LabelItem>("lblStatusCounts").Text);

                try
                {
                    // A slider value of 150 must give a zoom factor of 3.0 in both the options and
                    // the editor.
                    Field<SliderItem>("SliderItem").Value = 150;
                    Assert.Equal(3.0f, Options.Instance.GUI.ZoomFactor);
                    Assert.Equal(3.0f, doc.SpinEditor.ZoomFactor);
                }
                finally
                {
                    Field<SliderItem>("SliderItem").Value = 100;
                    Options.Instance.GUI.ZoomFactor = zoom;
                }
            });
        }

        [Fact]
        public void SpinGroupsAreColouredInRichTextThatHasColours()
        {
            string rtf = Path.Combine(Folder(), "coloured.rtf");
            // The colour table defines one red entry used by \cf1 for the word "red", and the
            // escaped \{ and \} put literal braces in the text, so the loaded document holds a
            // spin group.
            File.WriteAllText(rtf, "{\\rtf1\\ansi{\\fonttbl{\\f0 Arial;}}{\\colortbl ;\\red255\\green0\\blue0;}\\f0 Some \\cf1 red\\cf0  text \\{a|b\\}.\\par}");
            WithDocument("", doc =>
            {
                Assert.True(doc.OpenFile(rtf));
                RichTextBoxX editor = doc.SpinEditor;
                // The opening brace must take the level-1 spin colour instead of the file's
                // default.
                editor.Select(editor.Text.IndexOf('{'), 1);
                Assert.Equal(Options.Instance.Colors.SpinLevel1Text.ToArgb(), editor.SelectionColor.ToArgb());
                // The colour the file gave a word is taken off.
                editor.Select(editor.Text.IndexOf("red"), 1);
                Assert.NotEqual(Color.Red.ToArgb(), editor.SelectionColor.ToArgb());
                // A phrase with synonyms in a later paragraph is underlined, as the colouring pass
                // underlines those of the paragraph it colours.
                editor.Text = "A cat sleeps in the sun all day long.\nThe fast dog runs.";
                SCThesaurus.AddLocalSynonym("fast dog", "quick hound");
                try
                {
                    editor.Select(0, 0);
                    // Sets the underline style at the start to none before the pass below runs.
                    editor.SelectionUnderlineStyle = RichTextBoxX.UnderlineStyle.None;
                    int paragraph = editor.Text.IndexOf("The");
                    // Runs the underline pass on the second paragraph alone, from the start of
                    // "The" to the end of the text.
                    doc.AddMultiSynUnderlines(paragraph, editor.Text.Length - paragraph);
                    // "dog" is inside the phrase "fast dog", so it carries the wave underline.
                    editor.Select(editor.Text.IndexOf("dog"), 1);
                    Assert.Equal(RichTextBoxX.UnderlineStyle.Wave, editor.SelectionUnderlineStyle);
                    // The first word of a paragraph typed, with synonyms, takes the editor's colour
                    // once whole, though its beginning was coloured as misspelt.
                    SCThesaurus.AddLocalSynonym("hefty", "big");
                    editor.Select(editor.TextLength, 0);
                    MethodInfo wndProc = typeof(Control).GetMethod("WndProc", Any);
                    // "\r" starts a new paragraph and "hef" is typed first; the pause lets the
                    // colouring pass treat that fragment as a misspelt word before "ty" completes
                    // "hefty".
                    foreach (string typed in new[] { "\rhef", "ty" })
                    {
                        foreach (char key in typed)
                            wndProc.Invoke(editor, new object[] { Message.Create(editor.Handle, 0x102, (IntPtr)key, IntPtr.Zero) });
                        Wait(1000);
                    }
                    editor.Select(editor.Text.IndexOf("hefty"), 1);
                    // Once whole, "hefty" has a synonym, and it must show in the editor's ordinary
                    // fore colour.
                    Assert.Equal(editor.ForeColor.ToArgb(), editor.SelectionColor.ToArgb());
                }
                finally
                {
                    SCThesaurus.RemoveLocalSynonym("hefty", "big");
                    SCThesaurus.RemoveLocalSynonym("fast dog", "quick hound");
                }
            });
        }

        [Fact]
        public void TypedTextIsColouredAndKeptAndTheOriginalViewResolvesIt()
        {
            // WndProc is protected, so reflection is needed to hand the editor messages directly.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", Any);
            WithDocument("", doc =>
            {
                RichTextBoxX editor = doc.SpinEditor;
                // Keys as the editor receives them, with a pause for the colouring pass after an
                // open group at the end of a line, after closing braces and after the first line.
                foreach (string typed in new[] { "The {quick|fast} fox {ju", "mps|leaps}", ".\r", "In {May|{June|July}}", " we", " go." })
                {
                    foreach (char key in typed)
                        wndProc.Invoke(editor, new object[] { Message.Create(editor.Handle, 0x102, (IntPtr)key, IntPtr.Zero) });
                    Wait(1000);
                }
                string text = "The {quick|fast} fox {jumps|leaps}.\nIn {May|{June|July}} we go.";
                Assert.Equal(text, editor.Text);
                // The caret must end after the last typed character.
                Assert.Equal(text.Length, editor.SelectionStart);
                // Each colour run starts and ends at its braces.
                Func<int, int> colour = at => { editor.Select(at, 1); return editor.SelectionColor.ToArgb(); };
                int level1 = Options.Instance.Colors.SpinLevel1Text.ToArgb();
                // Expected colours: the outer "{" of "{May" and the outer "}" at "}} we" + 1 are
                // level 1, the inner "}" at "July}" + 4 is level 2, and the space after the groups
                // and the full stop after the first group are outside any level-1 run.
                Assert.Equal(level1, colour(text.IndexOf("{May")));
                Assert.Equal(Options.Instance.Colors.SpinLevel2Text.ToArgb(), colour(text.IndexOf("July}") + 4));
                Assert.Equal(level1, colour(text.IndexOf("}} we") + 1));
                Assert.NotEqual(level1, colour(text.IndexOf("}} we") + 2));
                Assert.NotEqual(level1, colour(text.IndexOf("}.") + 1));
                // A selection deleted with the Delete key up to the run of the full stop leaves it
                // drawn in its colour; the deletion, and the typing, line break and all, are each
                // undone and redone whole.
                int stop = colour(text.Length - 1);
                editor.Select(text.IndexOf(" go"), 3);
                // A key-down message for Delete removes the selected " go", three characters, as
                // the key itself would.
                wndProc.Invoke(editor, new object[] { Message.Create(editor.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero) });
                // Draws the editor once before the wait, so the colouring runs on text that has
                // just been drawn.
                editor.DrawToBitmap(new Bitmap(editor.Width, editor.Height), editor.ClientRectangle);
                Wait(1000);
                string deleted = text.Replace(" go", "");
                Assert.Equal(deleted, editor.Text);
                Assert.Equal(stop, colour(deleted.Length - 1));
                // Two undo steps: the first takes back the deletion, the second all of the typing
                // including the line break, leaving the editor empty.
                editor.Undo();
                Assert.Equal(text, editor.Text);
                editor.Undo();
                Assert.Equal("", editor.Text);
                // Redo replays the same two steps in the same order.
                editor.Redo();
                Assert.Equal(text, editor.Text);
                editor.Redo();
                Assert.Equal(deleted, editor.Text);

                Field<ButtonItem>("btnStatusViewOriginal").PerformClick();
                // The original view resolves every group to its first option, nested ones too, so
                // "{May|{June|July}}" becomes "May"; a trailing line break is trimmed before
                // comparing.
                Assert.Equal("The quick fox jumps.\nIn May we.", doc.ActiveEditor.Text.TrimEnd('\n'));
            });
        }

        // 6. View modes

        [Fact]
        public void TheViewsShowTheOriginalAndASpunCopyAsHtml()
        {
            // Doubled line breaks leave a blank line between the paragraphs, which the HTML shows
            // as separate paragraphs.
            WithDocument(Text1.Replace("\n", "\n\n"), doc =>
            {
                ButtonItem rawHtml = Field<ButtonItem>("btnPreviewHtml");
                try
                {
                    Field<ButtonItem>("btnStatusViewOriginal").PerformClick();
                    Assert.Equal(DocumentViewModes.OriginalView, TestSupport.Main.SelectedViewMode);
                    // The original view swaps in another editor control sized to fill the window's
                    // client area.
                    Assert.NotSame(doc.SpinEditor, doc.ActiveEditor);
                    Assert.Equal(doc.ClientSize, doc.ActiveEditor.Size);
                    // The Preview tab shows on the ribbon; its HTML button shows the view as HTML.
                    RibbonTabItem preview = Field<RibbonTabItem>("RibbonTabPreview");
                    // Reads the tab's private Strip field to check that its item is placed on the
                    // ribbon and not in the overflow.
                    Assert.Equal(ToolStripItemPlacement.Main, ((ToolStripItem)typeof(BaseItem).GetField("Strip", Any).GetValue(preview)).Placement);
                    preview.PerformClick();
                    rawHtml.PerformClick();
                    // With raw HTML on, each paragraph becomes a P element, the group resolves to
                    // its first option "big", and a blank line separates the paragraphs.
                    Assert.Equal("<P>The fast dog runs big. A cat sleeps.</P>\n\n<P>Second line here.</P>", doc.ActiveEditor.Text);

                    Field<ButtonItem>("btnStatusViewSpun").PerformClick();
                    // The spun view may pick either option of the group, so a regular expression
                    // accepts both.
                    Assert.Matches("^<P>The fast dog runs (big|large)\\. A cat sleeps\\.</P>\n\n<P>Second line here\\.</P>$", doc.ActiveEditor.Text);
                }
                finally
                {
                    // Raw HTML is switched off and the editor view restored even on failure, so
                    // later tests start in the editor view.
                    rawHtml.Checked = false;
                    Field<ButtonItem>("btnStatusViewEditor").PerformClick();
                }
                Assert.Same(doc.SpinEditor, doc.ActiveEditor);
                Assert.True(doc.SpinEditor.Visible);
            });
        }

        // 7. Find and replace

        [Fact]
        public void FindAndReplaceDialogsWorkOnTheDocument()
        {
            // Wraps "here" in a group so the search below spans plain text and a spin group.
            string text = Text1.Replace("here", "{here|there}");
            WithDocument(text, doc =>
            {
                Run("btnFind");
                // The search form is held in a field of the main window and opened by the Find
                // command.
                Form search = Member<Form>(TestSupport.Main, "SearchForm");
                Member<TextBox>(search, "txtSearch").Text = "cat";
                Member<Button>(search, "btnFind").PerformClick();
                Assert.Equal("cat", doc.SpinEditor.SelectedText);

                Run("btnReplace");
                frmReplace replace = Member<frmReplace>(TestSupport.Main, "ReplaceForm");
                // With the group in bold, the text replaced ends where the run of the full stop
                // starts, which is drawn after.
                doc.SpinEditor.Select(text.IndexOf("{here"), 12);
                doc.SpinEditor.SelectionFont = new Font(doc.SpinEditor.Font, FontStyle.Bold);
                doc.SpinEditor.Select(0, 0);
                // The search text spans the regular word and the bold group; Replace All must
                // replace both as one span.
                replace.SetSearchText("line {here|there}");
                Member<TextBox>(replace, "txtReplace").Text = "row";
                Member<Button>(replace, "btnReplaceAll").PerformClick();
                doc.SpinEditor.DrawToBitmap(new Bitmap(doc.SpinEditor.Width, doc.SpinEditor.Height), doc.SpinEditor.ClientRectangle);
                Assert.Equal(text.Replace("line {here|there}", "row"), doc.SpinEditor.Text);
                // Undo and Redo each take the whole Replace All back and forth in a single step.
                doc.SpinEditor.Undo();
                Assert.Equal(text, doc.SpinEditor.Text);
                doc.SpinEditor.Redo();
                Assert.Equal(text.Replace("line {here|there}", "row"), doc.SpinEditor.Text);
                // An empty replacement deletes the text found.
                doc.SpinEditor.Select(0, 0);
                // An empty replacement must delete "fast " wherever it occurs.
                replace.SetSearchText("fast ");
                Member<TextBox>(replace, "txtReplace").Text = "";
                Member<Button>(replace, "btnReplaceAll").PerformClick();
                Assert.Equal(text.Replace("line {here|there}", "row").Replace("fast ", ""), doc.SpinEditor.Text);
                replace.Close();
            });
        }

        // 8. Print preview and print (to the configured printer; see the README)

        [Fact]
        public void PrintPreviewPagesTheDocumentAndPrintsIt()
        {
            // 150 lines, each with a spin group, which the assertions need to fill more than one
            // page.
            string text = string.Join("\n", Enumerable.Range(1, 150).Select(i => "Line " + i + " of a {long|lengthy} text."));
            WithDocument(text, doc =>
            {
                int previewPages = 0;
                int printedPages = 0;
                bool landscapeFits = true;
                // Answered with None, so setting the result does not close the preview; the fill
                // action closes it itself once its checks are done.
                Answer(DialogResult.None, preview =>
                {
                    // The preview control and the print document are found on the preview form by
                    // type and through reflection on its Document property.
                    PrintPreviewControl control = (PrintPreviewControl)preview.Controls.Cast<Control>().First(c => c is PrintPreviewControl);
                    System.Drawing.Printing.PrintDocument document = (System.Drawing.Printing.PrintDocument)preview.GetType().GetProperty("Document").GetValue(preview, null);
                    // Printed pages are counted only when the controller is not a preview one;
                    // preview pages must each be landscape and keep the right margin inside the
                    // visible clip.
                    document.PrintPage += (sender, e) =>
                    {
                        if (!document.PrintController.IsPreview)
                            printedPages++;
                        else
                            landscapeFits &= e.PageBounds.Width > e.PageBounds.Height && e.MarginBounds.Right <= e.Graphics.VisibleClipBounds.Right;
                    };
                    // Rebuilds the preview so the handler just added sees the preview pages; the
                    // wait lets that rendering finish before PageCount is read.
                    control.InvalidatePreview();
                    Wait(1000);
                    previewPages = (int)control.GetType().GetProperty("PageCount").GetValue(control, null);
                    // Armed before the toolbar's first button is clicked, because that button
                    // opens a print dialog that blocks until it is answered with OK.
                    Answer(DialogResult.OK);
                    ((ToolStrip)preview.Controls.Cast<Control>().First(c => c is ToolStrip)).Items[0].PerformClick();
                    preview.Close();
                });
                // Landscape is switched on only while the preview command runs; the command
                // returns once the preview has closed.
                Options.Instance.Printer.Landscape = true;
                Run("btnMenuPrintPreview");
                Options.Instance.Printer.Landscape = false;
                Assert.True(previewPages > 1);
                Assert.True(landscapeFits);
                Assert.True(printedPages > 1);
            });
        }

        // 9. Drop a file or text

        [Fact]
        public void DroppedTextGoesInAtTheCaretAndADroppedFileOpens()
        {
            string txt = Path.Combine(Folder(), "dropped.txt");
            File.WriteAllText(txt, "From a dropped file.");
            WithDocument(Text1, doc =>
            {
                MethodInfo drop = typeof(frmMain).GetMethod("HandleDragDrop", Any);
                // Dropped text goes in at the caret, which WithDocument left at position 0.
                drop.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new DragEventArgs(new DataObject(DataFormats.StringFormat, "Dropped "), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy) });
                Assert.Equal("Dropped " + Text1, doc.SpinEditor.Text);
                // A dropped bitmap is neither text nor a file, and must leave the text unchanged.
                drop.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new DragEventArgs(new DataObject(DataFormats.Bitmap, new Bitmap(8, 8)), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy) });
                Assert.Equal("Dropped " + Text1, doc.SpinEditor.Text);

                // A dropped file opens in a second window instead of being inserted.
                drop.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { txt }), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy) });
                TestSupport.Pump();
                Assert.Equal(2, TestSupport.Main.MdiChildren.Length);
                Assert.Equal("From a dropped file.", Active.SpinEditor.Text);
            });
        }

        // 10. The right-click menu and Ctrl+Alt+arrows

        [Fact]
        public void TheRightClickMenuAddsASynonymAndCustomTextToTheSpinGroup()
        {
            WithDocument(Text1, doc =>
            {
                SCThesaurus.AddLocalSynonym("fast", "quick");
                // Shown twice to check that the menu's items are rebuilt each time rather than
                // appended to.
                doc.ShowContextMenu(doc.SpinEditor.Text.IndexOf("fast") + 1);
                int items = TestSupport.Main.popupDocsMenu.SubItems.Count;
                doc.ShowContextMenu(doc.SpinEditor.Text.IndexOf("fast") + 1);
                Assert.Equal(items, TestSupport.Main.popupDocsMenu.SubItems.Count);
                // Clicking the synonym turns "fast" into a group holding both words.
                ButtonItem synonym = TestSupport.Main.popupDocsMenu.SubItems.OfType<ButtonItem>().First(i => i.Text == "quick");
                synonym.PerformClick();
                Assert.StartsWith("The {fast|quick} dog", doc.SpinEditor.Text);

                // Return in the custom-text box takes the text and closes the menu.
                TextBoxItem custom = TestSupport.Main.popupDocsMenu.SubItems.OfType<TextBoxItem>().First();
                custom.Text = "rapid";
                Assert.True(TestSupport.Main.popupDocsMenu.Expanded);
                // Raises a Return key-down on the text box held in the item's private box field,
                // as pressing Return in it would.
                typeof(Control).GetMethod("OnKeyDown", Any).Invoke(typeof(TextBoxItem).GetField("box", Any).GetValue(custom), new object[] { new KeyEventArgs(Keys.Return) });
                Assert.StartsWith("The {fast|quick|rapid} dog", doc.SpinEditor.Text);
                Assert.False(TestSupport.Main.popupDocsMenu.Expanded);
            });
        }

        [Fact]
        public void CtrlAltArrowsMoveBetweenSpinGroups()
        {
            // The plain words have no synonyms, so with skipping on, only the two groups, at 3 and
            // 14, are stops.
            const string text = "Zq {bq|cq} Xv {eq|fq} Wy.";
            // Saved and restored in the finally block, because the option is shared by every test.
            bool skip = Options.Instance.Miscellaneous.SpinSkipNonSyn;
            Options.Instance.Miscellaneous.SpinSkipNonSyn = true;
            try
            {
                WithDocument(text, doc =>
                {
                    MethodInfo keyDown = typeof(frmMain).GetMethod("HandleEditorKeyDown", Any);
                    // From the caret at 0, Ctrl+Alt+Right lands on the first "{" at 3, again on
                    // the last at 14, and Ctrl+Alt+Left returns to 3.
                    keyDown.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Right) });
                    Assert.Equal(text.IndexOf('{'), doc.SpinEditor.SelectionStart);
                    keyDown.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Right) });
                    Assert.Equal(text.LastIndexOf('{'), doc.SpinEditor.SelectionStart);
                    keyDown.Invoke(TestSupport.Main, new object[] { TestSupport.Main, new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Left) });
                    Assert.Equal(text.IndexOf('{'), doc.SpinEditor.SelectionStart);
                });
            }
            finally
            {
                Options.Instance.Miscellaneous.SpinSkipNonSyn = skip;
            }
        }

        // 11. Document properties and information

        [Fact]
        public void PropertiesAndInformationShowTheDocument()
        {
            WithDocument(Text1, doc =>
            {
                string caption = null;
                // Each fill action records the dialog's caption just before OK closes it, so the
                // command that opened it can return.
                Answer(DialogResult.OK, box => caption = box.Text);
                Run("btnMenuProperties");
                Assert.Equal("Document Properties", caption);

                Answer(DialogResult.OK, box => caption = box.Text);
                Run("btnDocumentInfo");
                Assert.Equal("Document Information", caption);
            });
        }
    }
}
