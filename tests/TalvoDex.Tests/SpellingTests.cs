/*
 * Exercises the spell checker end to end: direct calls into SCSpelling for checking, suggesting,
 * adding and ignoring words, a save and reload of the spelling options, and the spell-check,
 * context-menu and word-list dialogs inside the real main window. Every test runs inside
 * WithSpelling, which swaps the static spelling state for cleared lists, cleared flags and the
 * source-tree dictionaries, then restores the run's state, so tests do not see each other's words.
 * Dialog tests nest WithDocument inside it and drive the modal dialog through WithDialog, whose
 * timer ticks run one step each while the dialog's message loop is running. Private controls are
 * reached by reflection through Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using TalvoDex.Spelling;
using Xunit;

namespace TalvoDex.Tests
{
    public class SpellingTests
    {
        /// <summary>
        /// Finds a member whatever its visibility and whether it is static; used for private form
        /// fields, protected grid methods and the internal options applier.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Reads the named field from the owner's runtime type and casts it; a misspelt field name
        /// gives a null FieldInfo and a wrong T an invalid cast, and either one fails the test with
        /// an exception.
        /// </summary>
        static T Get<T>(object owner, string field) { return (T)owner.GetType().GetField(field, Any).GetValue(owner); }

        /// <summary>
        /// The shipped dictionary pair. The program reads it at Application.StartupPath + its hidden
        /// names; the test host's StartupPath is not the program folder, so the tests load the same
        /// files from the source tree by path.
        /// </summary>
        static void LoadShippedDictionaries()
        {
            // Starts at the test output folder and climbs parent folders until one holds the src
            // folder with the first dictionary file; if no ancestor has it, dir becomes null at
            // the root and the loop throws.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "60273")))
                dir = dir.Parent;
            SCSpelling.LoadHunspellDatabase(Path.Combine(dir.FullName, "src", "60273"), Path.Combine(dir.FullName, "src", "60294"));
        }

        /// <summary>
        /// Runs body with the shipped dictionaries, empty word lists and the three flags off, then puts
        /// back the lists and flags the test run had and loads the dictionaries as the program start does.
        /// </summary>
        static void WithSpelling(Action body)
        {
            // The main window's start loads the spelling state; it comes first, as in the program.
            Assert.NotNull(TestSupport.Main);
            // Keeps the run's list references and the three flag values so that the finally block
            // can put them back even when body throws.
            List<string> userDictionary = SCSpelling.UserDictionary, ignoreList = SCSpelling.IgnoreList;
            bool digits = SCSpelling.IgnoreWordsWithDigits, upper = SCSpelling.IgnoreWordsInUppercase, swear = SCSpelling.AllowSwearWordSuggestions;
            try
            {
                // Clears the state before loading, so words added by an earlier test or by saved
                // options cannot make a misspelt word pass.
                SetSpelling(null, null, false, false, false);
                LoadShippedDictionaries();
                body();
            }
            finally
            {
                SetSpelling(userDictionary, ignoreList, digits, upper, swear);
                // The parameterless overload loads the dictionaries the way program start does,
                // replacing the source-tree pair loaded above.
                SCSpelling.LoadHunspellDatabase();
            }
        }

        /// <summary>
        /// Writes all five static settings together; it is used both to clear them before a test
        /// and to restore them afterwards.
        /// </summary>
        static void SetSpelling(List<string> userDictionary, List<string> ignoreList, bool digits, bool upper, bool swear)
        {
            SCSpelling.UserDictionary = userDictionary;
            SCSpelling.IgnoreList = ignoreList;
            SCSpelling.IgnoreWordsWithDigits = digits;
            SCSpelling.IgnoreWordsInUppercase = upper;
            SCSpelling.AllowSwearWordSuggestions = swear;
        }

        /// <summary>
        /// Opens the modal dialog of type T through open and runs one step per timer tick while it is
        /// up, then closes it. A failing step closes every modal window and is rethrown.
        /// </summary>
        static void WithDialog<T>(Action open, params Action<T>[] steps) where T : Form
        {
            // Set on the UI thread by a failing step and checked only after open has returned.
            ExceptionDispatchInfo failure = null;
            int next = 0;
            // A Windows Forms timer ticks on the UI thread, so its handler runs inside the message
            // loop that keeps open blocked while the dialog is up.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Once a step has failed, every tick sets DialogResult on all modal forms, which
                // ends their modal loops so open returns and the failure can be rethrown.
                if (failure != null)
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        form.DialogResult = DialogResult.OK;
                    return;
                }
                // Ticks that come before the dialog appears find nothing and wait for the next
                // tick.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null)
                    return;
                // Stopping the timer keeps a new tick from entering while a step runs, because a
                // step that clicks a button may pump messages.
                timer.Stop();
                try
                {
                    // Worked case: with three steps, successive ticks run steps 0, 1 and 2; after
                    // the third, next is 3, equal to steps.Length, so the dialog is closed in that
                    // same tick.
                    if (next < steps.Length)
                        steps[next++](dialog);
                    // The IsDisposed and Visible checks skip Close when the last step has already
                    // closed or hidden the dialog, as the word-list test's OK click does.
                    if (next == steps.Length && !dialog.IsDisposed && dialog.Visible)
                        dialog.Close();
                }
                catch (Exception e)
                {
                    // Capture keeps the step's original stack trace for the rethrow after open
                    // returns.
                    failure = ExceptionDispatchInfo.Capture(e);
                }
                timer.Start();
            };
            timer.Start();
            try
            {
                // Blocks until the dialog is closed; all of the steps run during this call.
                open();
            }
            finally
            {
                // Disposing stops the timer, so no tick fires after the dialog has gone.
                timer.Dispose();
            }
            if (failure != null)
                failure.Throw();
            // Fails when the dialog closed before every step had run, for example when a spell
            // check ends on fewer words than expected.
            Assert.Equal(steps.Length, next);
        }

        /// <summary>A new document from the ribbon's New command, holding text, with the caret placed in it.</summary>
        static frmDocument NewDocument(string text)
        {
            // Runs the New command as the ribbon would, then pumps messages so the new MDI child
            // exists and is active.
            Get<Command>(TestSupport.Main, "cmdNewDocument").Execute();
            TestSupport.Pump();
            frmDocument document = (frmDocument)TestSupport.Main.ActiveMdiChild;
            document.SpinEditor.Text = text;
            // Selecting at 1 and then at 0 moves the caret and leaves it at the start of the text,
            // where the checks begin.
            document.SpinEditor.Select(1, 0);
            document.SpinEditor.Select(0, 0);
            TestSupport.Pump();
            return document;
        }

        /// <summary>
        /// Runs body over a new document with a licence in force.
        /// </summary>
        static void WithDocument(string text, Action<frmDocument> body)
        {
            // The licence is turned on for the body and turned off in finally whatever the
            // outcome.
            TestSupport.License(true);
            frmDocument document = null;
            try
            {
                document = NewDocument(text);
                body(document);
            }
            finally
            {
                TestSupport.CloseUnsaved(document);
                TestSupport.License(false);
            }
        }

        /// <summary>
        /// These helpers read the dialog's private controls: the current word, the paragraph box
        /// and the suggestions as strings; Click uses PerformClick so the button's own handler
        /// runs.
        /// </summary>
        static string Word(frmSpellCheck dialog) { return Get<string>(dialog, "wordToCheck"); }
        static string Paragraph(frmSpellCheck dialog) { return Get<RichTextBox>(dialog, "rtbEditText").Text; }
        static string[] Suggestions(frmSpellCheck dialog) { return Get<ListBox>(dialog, "lstSuggestions").Items.Cast<object>().Select(o => o.ToString()).ToArray(); }
        static void Click(Form dialog, string button) { Get<Button>(dialog, button).PerformClick(); }

        // Job 1: the lists and flags come from the saved options at start, words added go back into
        // them on close, and the next start has them again.
        [Fact]
        public void AddedWordsAndIgnoredWordsStayAfterARestart()
        {
            // Simulates two program starts in one process, with only the serialized spelling
            // options carried between them.
            WithSpelling(() =>
            {
                // A first start: no saved options, so the defaults (frmMain's constructor).
                Options options = NewOptions();
                // Start applies the default options and loads the dictionaries; zorblat is in
                // neither, so it is reported as invalid.
                Start(options);
                Assert.False(SCSpelling.IsValid("zorblat"));

                SCSpelling.AddToUserDictionary("zorblat");
                SCSpelling.AddToIgnoreList("qqxx");
                SCSpelling.IgnoreWordsWithDigits = true;

                // What the main window does on close (frmMain.SaveSettingsOnClose): the spelling
                // part of the options file.
                options.Spelling.AllowSwearWordSuggestions = SCSpelling.AllowSwearWordSuggestions;
                options.Spelling.IgnoreWordsInUppercase = SCSpelling.IgnoreWordsInUppercase;
                options.Spelling.IgnoreWordsWithDigits = SCSpelling.IgnoreWordsWithDigits;
                options.Spelling.IgnoreList = SCSpelling.IgnoreList;
                options.Spelling.UserDictionary = SCSpelling.UserDictionary;
                // The options are serialized to memory; this XmlSerializer round trip is the only
                // thing that carries the words to the second start.
                XmlSerializer serializer = new XmlSerializer(typeof(SpellingOptions));
                StringWriter saved = new StringWriter();
                serializer.Serialize(saved, options.Spelling);

                // A new process reads the file back.
                SetSpelling(null, null, false, false, false);
                options = NewOptions();
                options.Spelling = (SpellingOptions)serializer.Deserialize(new StringReader(saved.ToString()));
                Start(options);
                Assert.True(SCSpelling.IsValid("zorblat"));
                Assert.True(SCSpelling.IsValid("qqxx"));
                Assert.True(SCSpelling.IgnoreWordsWithDigits);
                // A word one letter away from an added word stays invalid, so the user dictionary
                // matches whole words only.
                Assert.False(SCSpelling.IsValid("zorblet"));
            });
        }

        static Options NewOptions()
        {
            // Options is built through its non-public constructor, which the true argument allows
            // Activator to call.
            Options options = (Options)Activator.CreateInstance(typeof(Options), true);
            options.RestoreDefaults(true);
            return options;
        }

        /// <summary>The program start's spelling step (frmMain's constructor), then the shipped dictionaries.</summary>
        static void Start(Options options)
        {
            // The applier type is looked up by name in the program's assembly, and its static
            // Apply is invoked with a null target.
            typeof(frmMain).Assembly.GetType("TalvoDex.Support.OptionsApplier").GetMethod("Apply", Any).Invoke(null, new object[] { options });
            LoadShippedDictionaries();
        }

        // Job 2: checking a word, suggesting corrections, adding to the user dictionary, ignoring.
        [Fact]
        public void ChecksSuggestsAddsAndIgnoresWords()
        {
            WithSpelling(() =>
            {
                Assert.True(SCSpelling.IsValid("apple"));
                Assert.False(SCSpelling.IsValid("aple"));
                // A correctly spelt word gives null, not an empty list.
                Assert.Null(SCSpelling.SuggestSpelling("apple"));
                Assert.Equal("apple", SCSpelling.SuggestSpelling("aple")[0]);

                Assert.True(SCSpelling.AddToUserDictionary("zorblat"));
                Assert.True(SCSpelling.IsValid("zorblat"));
                // Adding the same word again returns false, and so does adding a word the
                // dictionary already knows; the final check shows that neither one reached the
                // list.
                Assert.False(SCSpelling.AddToUserDictionary("zorblat"));
                Assert.False(SCSpelling.AddToUserDictionary("apple"));

                Assert.True(SCSpelling.AddToIgnoreList("qqxx"));
                // An ignored word passes the check but stays out of the user dictionary.
                Assert.True(SCSpelling.IsValid("qqxx"));
                Assert.Equal(new[] { "zorblat" }, SCSpelling.UserDictionary);
            });
        }

        [Fact]
        public void AffixRulesOfTheShippedDictionaryMakeTheWordForms()
        {
            WithSpelling(() =>
            {
                // Each of these forms is valid only through the shipped affix rules, while the
                // wrong stems and endings below are rejected.
                foreach (string word in new[] { "acts", "acted", "acting", "baked", "baking", "cities", "boxes", "unhappy" })
                    Assert.True(SCSpelling.IsValid(word), word);
                foreach (string word in new[] { "actes", "bakeed", "happys", "unact" })
                    Assert.False(SCSpelling.IsValid(word), word);
            });
        }

        [Fact]
        public void CaseOfASentenceStartOrHeadingCountsAndSuggestionsFollowIt()
        {
            WithSpelling(() =>
            {
                Assert.True(SCSpelling.IsValid("Apple"));
                Assert.True(SCSpelling.IsValid("APPLE"));
                // Lower, title and all-capital case pass, but mixed case does not.
                Assert.False(SCSpelling.IsValid("aPPle"));
                Assert.Contains("Apple", SCSpelling.SuggestSpelling("Aple"));
                Assert.Contains("APPLE", SCSpelling.SuggestSpelling("APLE"));
            });
        }

        [Fact]
        public void NumbersAndTheTwoIgnoreFlagsSkipWords()
        {
            WithSpelling(() =>
            {
                // Pure numbers and punctuation pass with both flags off, but a word that mixes
                // letters and digits does not.
                Assert.True(SCSpelling.IsValid("1984"));
                Assert.True(SCSpelling.IsValid("--"));
                Assert.False(SCSpelling.IsValid("abc1"));
                Assert.False(SCSpelling.IsValid("QQXX"));
                SCSpelling.IgnoreWordsWithDigits = true;
                SCSpelling.IgnoreWordsInUppercase = true;
                Assert.True(SCSpelling.IsValid("abc1"));
                Assert.True(SCSpelling.IsValid("QQXX"));
                // The uppercase flag covers only all-capital words, so the title-case form still
                // fails.
                Assert.False(SCSpelling.IsValid("Qqxx"));
            });
        }

        [Fact]
        public void SwearWordsAreSuggestedOnlyWhenAllowed()
        {
            WithSpelling(() =>
            {
                Assert.True(SCSpelling.IsValid("damn"));
                // The swear word is valid, yet it is left out of suggestions until the flag is
                // set.
                Assert.DoesNotContain("damn", SCSpelling.SuggestSpelling("dman"));
                SCSpelling.AllowSwearWordSuggestions = true;
                Assert.Contains("damn", SCSpelling.SuggestSpelling("dman"));
            });
        }

        [Fact]
        public void SuggestionsAreLimitedUnlessAskedForAllAndJoinedWordsAreSplit()
        {
            WithSpelling(() =>
            {
                // With the default options, "ot" gives exactly five suggestions; LooseSuggestions
                // together with DontLimitResultSet gives more than five.
                Assert.Equal(5, SCSpelling.SuggestSpelling("ot").Count);
                Assert.True(SCSpelling.SuggestSpelling("ot", SpellCheckOptions.LooseSuggestions | SpellCheckOptions.DontLimitResultSet).Count > 5);

                // A run-together word gets a suggestion that starts with "the", ends with "apple"
                // and is longer than the input, so the two parts are split apart.
                Assert.Contains(SCSpelling.SuggestSpelling("theapple"), s => s.StartsWith("the") && s.EndsWith("apple") && s.Length > "theapple".Length);
            });
        }

        [Fact]
        public void WithoutDictionariesNoWordIsReportedOrAdded()
        {
            WithSpelling(() =>
            {
                // After loading files that do not exist, every word passes, suggestions are null
                // and adding is refused.
                SCSpelling.LoadHunspellDatabase(Path.Combine(TestSupport.ConfigFolder, "no-such.aff"), Path.Combine(TestSupport.ConfigFolder, "no-such.dic"));
                Assert.True(SCSpelling.IsValid("qwzx"));
                Assert.Null(SCSpelling.SuggestSpelling("qwzx"));
                Assert.False(SCSpelling.AddToUserDictionary("qwzx"));
            });
        }

        // Job 3: the spell-check dialog from the ribbon's Spelling command walks the misspelt words.
        [Fact]
        public void SpellCheckDialogWalksAndFixesTheMisspeltWords()
        {
            WithSpelling(() => WithDocument("An abuot, an aple and an aple.\nA zorblat, a qqxx, a qqxx and an abuot.", document =>
            {
                List<string> seen = new List<string>();
                // Six steps, one for each word the dialog stops on: Ignore skips only the first
                // abuot, Change All fixes both aple, Add To Dictionary takes zorblat, and Ignore
                // All takes qqxx so that its second use is never visited. Change then fixes the
                // second abuot, and the last step sees the finished state.
                WithDialog<frmSpellCheck>(() => Get<ButtonItem>(TestSupport.Main, "btnSpelling").PerformClick(),
                    d => { Assert.Equal("An abuot, an aple and an aple.", Paragraph(d)); Assert.Contains("about", Suggestions(d)); seen.Add(Word(d)); Click(d, "btnIgnore"); },
                    d => { Assert.Equal("apple", Suggestions(d)[0]); seen.Add(Word(d)); Click(d, "btnChangeAll"); },
                    d => { Assert.Equal("A zorblat, a qqxx, a qqxx and an abuot.", Paragraph(d)); seen.Add(Word(d)); Click(d, "btnAddToDict"); },
                    d => { seen.Add(Word(d)); Click(d, "btnIgnoreAll"); },
                    d => { seen.Add(Word(d)); Click(d, "btnChange"); },
                    d => { Assert.False(Get<ListBox>(d, "lstSuggestions").Enabled); seen.Add(Word(d)); });

                // The empty last word together with the disabled suggestion list marks the end of
                // the check.
                Assert.Equal(new[] { "abuot", "aple", "zorblat", "qqxx", "abuot", "" }, seen);
                // The first abuot stays as it was because it was ignored only once.
                Assert.Equal("An abuot, an apple and an apple.\nA zorblat, a qqxx, a qqxx and an about.", document.SpinEditor.Text);
                Assert.Equal(new[] { "zorblat" }, SCSpelling.UserDictionary);
                Assert.Equal(new[] { "qqxx" }, SCSpelling.IgnoreList);
            }));

            // Change All changes the word where it stands whole and in its own case, not inside a longer word.
            WithSpelling(() => WithDocument("An aple, aplenty Aple and an aple.", document =>
            {
                // A single step: Change All on the first aple, which finishes the check.
                WithDialog<frmSpellCheck>(() => Get<ButtonItem>(TestSupport.Main, "btnSpelling").PerformClick(), d => Click(d, "btnChangeAll"));
                Assert.Equal("An apple, aplenty Aple and an apple.", document.SpinEditor.Text);
            }));
        }

        [Fact]
        public void SpellCheckDialogUndoesAChangeAndItsMoreOptionsSetTheFlags()
        {
            WithSpelling(() => WithDocument("ABCD and an aple", document =>
            {
                // Opened from the document's own SuggestSpelling instead of the ribbon command.
                WithDialog<frmSpellCheck>(() => document.SuggestSpelling(),
                    d =>
                    {
                        Assert.Equal("ABCD", Word(d));
                        // The height is recorded to show that More enlarges the dialog to reveal
                        // its options.
                        int shortHeight = d.Height;
                        Click(d, "btnMore");
                        Assert.True(d.Height > shortHeight);
                        // Ticking the box turns on IgnoreWordsInUppercase, which is checked after
                        // the dialog closes.
                        Get<CheckBox>(d, "chkIgnoreUpper").Checked = true;
                        Click(d, "btnIgnore");
                    },
                    d => { Assert.Equal("aple", Word(d)); Assert.False(Get<Button>(d, "btnUndo").Enabled); Click(d, "btnChange"); },
                    d => { Assert.Equal("ABCD and an apple", document.SpinEditor.Text); Assert.True(Get<Button>(d, "btnUndo").Enabled); Click(d, "btnUndo"); },
                    d => { Assert.Equal("ABCD and an aple", document.SpinEditor.Text); Assert.Equal("aple", Word(d)); });
                Assert.True(SCSpelling.IgnoreWordsInUppercase);
            }));
        }

        // Job 4: in the editor, a right-click on a misspelt word offers its corrections and adding it
        // to the dictionary.
        [Fact]
        public void RightClickOnAMisspeltWordFixesItOrAddsItToTheDictionary()
        {
            WithSpelling(() => WithDocument("The {big|large} animal was abuot to {act|go}. A zorblat.", document =>
            {
                ButtonItem menu = Get<ButtonItem>(TestSupport.Main, "popupDocsMenu");
                // Offset 29 falls inside "abuot", which spans characters 27 to 31 of the text.
                document.ShowContextMenu(29);
                // Picks the suggestion item by its text; clicking it replaces the word in the
                // editor.
                menu.SubItems.OfType<ButtonItem>().First(item => item.Text == "about").PerformClick();
                Assert.Equal("The {big|large} animal was about to {act|go}. A zorblat.", document.SpinEditor.Text);

                // After the fix the text keeps its length, so offset 50 falls inside "zorblat",
                // which spans characters 48 to 54.
                document.ShowContextMenu(50);
                // Code 3 of the document's popup command is the add to the user dictionary.
                menu.SubItems.OfType<ButtonItem>().First(item => Convert.ToString(item.CommandParameter).StartsWith("3") && Convert.ToString(item.CommandParameter).Contains("zorblat")).PerformClick();
                Assert.True(SCSpelling.IsValid("zorblat"));
                Assert.Equal(new[] { "zorblat" }, SCSpelling.UserDictionary);
            }));
        }

        // Job 5: the word-list dialog of the ribbon shows the ignore list and the user dictionary, and
        // Apply puts a changed row's word into its list.
        [Fact]
        public void WordListDialogShowsBothListsAndAppliesAChangedRow()
        {
            WithSpelling(() =>
            {
                SCSpelling.AddToUserDictionary("zorblat");
                SCSpelling.AddToIgnoreList("qqxx");
                // Opened through the ribbon's dictionary command.
                WithDialog<frmSpellManage>(() => Get<Command>(TestSupport.Main, "cmdDictionary").Execute(), d =>
                {
                    DataGridView grid = Get<DataGridView>(d, "grdWords");
                    // The ignore list appears before the user dictionary; the grid's empty new row
                    // is left out.
                    Assert.Equal(new object[] { "qqxx", "zorblat" }, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value).ToArray());
                    // OK stays disabled until a row has been changed.
                    Assert.False(Get<Button>(d, "btnOK").Enabled);
                    // Invokes the grid's protected OnCellDoubleClick for column 2 of row 1, the
                    // zorblat row, which enables OK.
                    typeof(DataGridView).GetMethod("OnCellDoubleClick", Any).Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, 1) });
                    Assert.True(Get<Button>(d, "btnOK").Enabled);
                    grid.Rows[1].Cells[0].Value = "flibber";
                    Click(d, "btnOK");
                    // OK hides the dialog, so WithDialog's own Close is skipped.
                    Assert.False(d.Visible);
                });
                // zorblat stays, and the edited row's word is appended after it.
                Assert.Equal(new[] { "zorblat", "flibber" }, SCSpelling.UserDictionary);
                Assert.Equal(new[] { "qqxx" }, SCSpelling.IgnoreList);
            });
        }
    }
}
