/*
 * Connects the ribbon main window to the active MDI document. It reads the view-mode and
 * preview-format toggle buttons, sends find, replace, load and save-as to the active frmDocument,
 * and refreshes button enables, the status bar and the log panel. Cached fields (lastZoomScale,
 * lastProject, lastQualityRating, lastKeywords, dockBeforeLog, wasLogBarAutoHidden) let repeated
 * refresh calls skip work or restore earlier state. Pipe commands from outside are dispatched to
 * the same methods the UI uses. On close, settings are gathered into Options and serialized before
 * the thesaurus is closed.
 */
using TalvoDex.Logging;
using TalvoDex.Properties;
using TalvoDex.Spelling;
using TalvoDex.Support;
using TalvoDex.Thesaurus;
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TalvoDex
{
    public sealed partial class frmMain : DevComponents.DotNetBar.Office2007RibbonForm
    {
        #region Properties

        /// <summary>
        /// Reads the shared AppVersion; the setter has no body, so assigning to this property
        /// leaves it unchanged.
        /// </summary>
        public static SCVersion Version
        {
            get { return AppVersion; }
            set { }
        }

        /// <summary>
        /// The HTML toggle is tested before the browser toggle, and anything else yields Text, so
        /// Text is returned even when btnPreviewText itself is unchecked.
        /// </summary>
        public DocumentFormats SelectedViewFormat
        {
            get
            {
                if (btnPreviewHtml.Checked)
                    return DocumentFormats.RawHtml;
                else if (btnPreviewBrowser.Checked)
                    return DocumentFormats.WebBrowser;
                else
                    return DocumentFormats.Text;
            }
            set { }
        }

        /// <summary>
        /// Original is tested before Spun, and SpinEditor is the fallback when neither of those
        /// toggles is checked.
        /// </summary>
        public DocumentViewModes SelectedViewMode
        {
            get
            {
                if (btnViewOriginal.Checked)
                    return DocumentViewModes.OriginalView;
                else if (btnViewSpun.Checked)
                    return DocumentViewModes.SpinView;
                else
                    return DocumentViewModes.SpinEditor;
            }
            set { }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Builds "AssemblyTitle - Version" and appends " - [info]" when info is non-empty; for
        /// example, title App, version 1.2 and info Preview give "App - 1.2 - [Preview]". It reads
        /// attributes[0], so the entry assembly must carry an AssemblyTitleAttribute.
        /// </summary>
        public void SetTitle(string titleInfo)
        {
            // Ensure the title will only be updated if the titleinfo differs
            // from the existing one.

            object[] attributes = ExecutableLocator.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string productname = ((AssemblyTitleAttribute)attributes[0]).Title;
            string title = productname + " - " + Version.ToString();
            string extended = !string.IsNullOrEmpty(titleInfo) ? " - [" + titleInfo + "]" : "";

            if (!this.Text.Equals(title + extended))
                this.Text = title + extended;
        }

        /// <summary>
        /// A non-empty heading shows the heading label and hides Select All, and an empty heading
        /// does the reverse. The menu opens either at the mouse or just below the caret of the
        /// active document's editor, and nothing opens without an active frmDocument.
        /// </summary>
        public void ShowContextMenu(string headingText, bool useCursorPos)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
                return;

            if (string.IsNullOrEmpty(headingText))
            {
                lblPopupHeading.Visible = false;
                btnPopupSelectAll.Visible = true;
            }
            else
            {
                lblPopupHeading.Text = headingText;
                lblPopupHeading.Visible = true;
                btnPopupSelectAll.Visible = false;
            }

            int x, y;
            if (!useCursorPos)
            {
                // The caret position is relative to the editor. Adding the form and TabStrip
                // locations turns it into approximate screen coordinates, and the tab strip height
                // plus one font line moves the menu below the caret's line.
                Point position = document.SpinEditor.GetPositionFromCharIndex(document.SpinEditor.SelectionStart);

                x = position.X;
                x += this.Location.X + TabStrip.Location.X;

                y = position.Y;
                y += this.Location.Y + TabStrip.Location.Y;
                y += TabStrip.Size.Height;
                y += document.SpinEditor.Font.Height;

                // Estimates the menu height at 22 px per item. If its bottom plus a 15 px margin
                // passes the form height, the menu moves above the line. For example, 5 items give
                // offy 110; with y 600, form height 700 and font height 16, 725 > 700, so y
                // becomes 600 - (16 + 110 - 12) = 486.
                int offy = popupDocsMenu.SubItems.Count * 22;
                if (y + offy + 15 > this.Bounds.Height)
                    y -= document.SpinEditor.Font.Height + offy - 12;
            }
            else
            { 
                x = MousePosition.X;
                y = MousePosition.Y;
            }
            
            popupDocsMenu.Expanded = false;
            popupDocsMenu.PopupMenu(x, y, true);
        }

        public void ClearContextMenu()
        {
            // i is decremented after RemoveAt so the item that shifts into the freed slot is still
            // checked. The menu's own items stay; those a document added at the last right-click go.
            for (int i = 0; i < popupDocsMenu.SubItems.Count; i++)
            {
                // An item is removed when it is named btnSpinRebuildSeparator or when it is not
                // one of the heading, Select All, Cut, Copy or Paste items.
                if (popupDocsMenu.SubItems[i].Name == "btnSpinRebuildSeparator" || Array.IndexOf(new DevComponents.DotNetBar.BaseItem[] { lblPopupHeading, btnPopupSelectAll, btnPopupCut, btnPopupCopy, btnPopupPaste }, popupDocsMenu.SubItems[i]) < 0)
                {
                    popupDocsMenu.SubItems.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// An empty search text or a missing active document does nothing. When the document's
        /// FindText returns false, the search dialog is closed, or the replace dialog if no search
        /// dialog exists; at most one of them is closed.
        /// </summary>
        public void FindText(string text, bool matchCase, bool wholeWords)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document != null)
            {
                if (string.IsNullOrEmpty(text))
                    return;

                if (document.FindText(text, matchCase, wholeWords))
                    return;

                // Close search dialog.

                if (SearchForm != null)
                    SearchForm.Close();
                else if (ReplaceForm != null)
                    ReplaceForm.Close();
            }
        }

        /// <summary>
        /// A null replacement stops here just as an empty search text does. When the document's
        /// ReplaceText returns false, only the replace dialog is closed.
        /// </summary>
        public void ReplaceText(string searchText, string replaceText, bool replaceAll, bool matchCase, bool wholeWords)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document != null)
            {
                if (string.IsNullOrEmpty(searchText))
                    return;

                // An empty replacement is allowed: it deletes the found text.
                if (replaceText == null)
                    return;

                if (document.ReplaceText(searchText, replaceText, replaceAll, matchCase, wholeWords))
                    return;

                // Close search dialog.

                if (ReplaceForm != null)
                    ReplaceForm.Close();
            }
        }

        /// <summary>
        /// Nothing is loaded for an empty name or an expired license.
        /// </summary>
        public void LoadFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return;

            if (LicenseManager.IsExpired())
                return;

            frmDocument document = this.ActiveMdiChild as frmDocument;
            // The active document is reused only when its editor exists and holds nothing but
            // whitespace; otherwise a new document window is created, shown, marked dirty and
            // activated to receive the file.
            if (document == null || document.SpinEditor == null || document.SpinEditor.Text.Trim().Length > 0)
            {
                document = new frmDocument(this, random);
                document.Show();
                document.SetDirty();
                document.Activate();
            }

            if (!LicenseManager.IsBlocked)
                return;

            // The OpenFile result goes to both the recent-documents list and the log, which gets a
            // success or error entry ending with the file name.
            bool success = document.OpenFile(filename);
            UpdateRecentDocument(document.Text, filename, success);

            if (success)
                AddLogEntry(LogMessageTypes.Success, Resources.TextLoadSucceeded + filename);
            else
                AddLogEntry(LogMessageTypes.Error, Resources.TextLoadFailed + filename);
        }

        public bool SaveFileAs(frmDocument document)
        {
            if (document == null || LicenseManager.IsEnabled || !LicenseManager.IsLicensed)
                return false;

            string saveName = document.Text;
            if (saveName.EndsWith(Resources.Extension_SpinBlock))
                saveName = saveName.Substring(0, saveName.Length - 1);

            // Offers the full path without its extension in the dialog; for example, a document
            // named a.txt in C:\docs is proposed as C:\docs\a. A relative name is resolved by
            // FileInfo against the current directory.
            FileInfo sfInfo = new FileInfo(saveName);
            SaveFileDialog.FileName = sfInfo.FullName.Substring(0, sfInfo.FullName.Length - sfInfo.Extension.Length);

            // The extension is lower-cased before the test, so filter 2 is preselected for
            // spin-block files of any letter case and filter 1 for everything else.
            string oldExt = sfInfo.Extension.ToLower();
            if (oldExt.EndsWith(Resources.Extension_SpinBlock))
                SaveFileDialog.FilterIndex = 2;
            else
                SaveFileDialog.FilterIndex = 1;

            // Save document.

            if (SaveFileDialog.ShowDialog() != DialogResult.OK)
                return false;

            // A cancelled dialog or an empty chosen name returns false without touching the
            // document.
            if (SaveFileDialog.FileName == "")
                return false;

            document.FileName = SaveFileDialog.FileName;
            // The file is written under the new name, and the window takes that name.
            document.SaveFile(true);
            // A save through this path is recorded as successful in the recent-documents list and
            // the log, and true is returned.
            UpdateRecentDocument(document.Text, document.FileName, true);

            AddLogEntry(LogMessageTypes.Success, Resources.TextSaveSucceeded + document.FileName);

            return true;
        }

        /// <summary>
        /// Logs to the default log (null file name) and shows the entry in the in-memory log.
        /// </summary>
        public void AddLogEntry(LogMessageTypes type, string message)
        {
            AddLogEntry(null, type, message);
        }

        public void AddLogEntry(string logFilename, LogMessageTypes type, string message)
        {
            AddLogEntry(logFilename, type, message, true);
        }

        /// <summary>
        /// An empty or null message is dropped before any thread switch.
        /// </summary>
        public void AddLogEntry(string logFilename, LogMessageTypes type, string message, bool showInMemoryLog)
        {
            if (string.IsNullOrEmpty(message))
                return;

            // Writing to log is called from different thread, so we check and ensure that we
            // invoke these calls on the UI thread.

            if (this.InvokeRequired)
            {
                // BeginInvoke queues the same overload on the UI thread and returns at once, so a
                // background caller does not wait and the entry appears later.
                this.BeginInvoke(new LogHandler(AddLogEntry), logFilename, type, message, showInMemoryLog);
                return;
            }

            // Call the log entry logic.

            Log.Add(logFilename, type, message, showInMemoryLog);
            // The log view is reloaded after each entry so the panel shows the new line.
            LoadLogEntries();
        }

        // Show/Hide Log Panel.

        public void ShowLog()
        {
            // Saves the previously selected panel and its auto-hide state only when the log is not
            // already showing, so a second ShowLog call does not overwrite the saved state with
            // the log panel itself.
            if (barLogPanels.SelectedDockContainerItem != dockLog)
            {
                dockBeforeLog = barLogPanels.SelectedDockContainerItem;
                wasLogBarAutoHidden = barLogPanels.AutoHide;
            }

            barLogPanels.SelectedDockContainerItem = dockLog;
            barLogPanels.AutoHide = false;
        }

        /// <summary>
        /// Does nothing until ShowLog has saved a panel. dockBeforeLog is never cleared here, so
        /// each later call restores the same saved panel and auto-hide state.
        /// </summary>
        public void UnShowLog()
        {
            if (dockBeforeLog != null)
            {
                barLogPanels.SelectedDockContainerItem = dockBeforeLog;
                barLogPanels.AutoHide = wasLogBarAutoHidden;
            }
        }

        #endregion Public Methods

        #region Document Methods

        /// <summary>
        /// A null document leaves every button as it is.
        /// </summary>
        public void UpdateButtonEnables(frmDocument document)
        {
            if (document == null)
                return;

            if (document.DocumentChanged)
            {
                btnMenuSaveAll.Enabled = true;
                btnQatSave.Enabled = true;
                // Menu Save needs an existing file name, while Save All and the quick-access Save
                // are enabled for any changed document.
                btnMenuSave.Enabled = !string.IsNullOrEmpty(document.FileName);

                // The parameter tells the save handler whether the document has never had a file
                // name, marked as 1 (save as), or already has one, marked as 0 (save).
                btnQatSave.CommandParameter = string.IsNullOrEmpty(document.FileName) ? 1 : 0;
            }
            else
            {
                btnMenuSave.Enabled = false;
                btnQatSave.Enabled = false;
            }

            // Text made only of whitespace counts as no text, which disables find, print, info and
            // density.
            bool hasText = document.SpinEditor != null && document.SpinEditor.Text != null && document.SpinEditor.Text.Trim().Length > 0;
            bool hasSelText = document.SpinEditor.SelectionLength > 0;

            btnFind.Enabled = hasText;

            // Replace, the spin commands and multi-synonym detection need both text and a
            // non-empty selection.
            btnReplace.Enabled = hasText && hasSelText;
            btnSpinFavorites.Enabled = hasText && hasSelText;
            btnSpinFavoritesAll.Enabled = hasText && hasSelText;
            btnSpinBest.Enabled = hasText && hasSelText;
            btnSpinBestAll.Enabled = hasText && hasSelText;
            btnMultiSynonyms.Enabled = hasText && hasSelText;

            btnCopyscape.Enabled = hasText;
            btnPublishPrint.Enabled = hasText;
            btnMenuPrint.Enabled = hasText;
            btnDocumentInfo.Enabled = hasText;
            btnCalculateDensity.Enabled = hasText;

            // Export also depends on the Importer check against the export profiles and the active
            // project. Project export ignores the document's text, and the tagging button simply
            // copies its state.
            btnExport.Enabled = hasText && Importer.CanExportFile(Options.Instance.Export.Profiles, Options.Instance.Project.ActiveProject);
            btnExportProject.Enabled = Importer.CanRebuildFile(Options.Instance.Export.Profiles, Options.Instance.Project.ActiveProject);

            btnTaggingExportProject.Enabled = btnExportProject.Enabled;
        }

        #endregion Document Methods

        #region Menu Events
        
        /// <summary>
        /// Only ParagraphTextBox or replaceTextBox is acted on, and only while focused, with the
        /// paragraph box checked first. Commands outside the switch are ignored.
        /// </summary>
        public void ExecuteEditorCommand(EditorCommands command)
        {
            TextBox focusedTextBox = null;
            if (ParagraphTextBox.Focused)
                focusedTextBox = ParagraphTextBox;
            else if (replaceTextBox.Focused)
                focusedTextBox = replaceTextBox;
            else
                return;

            switch (command)
            {
                case EditorCommands.Paste:
                    focusedTextBox.Paste();
                    break;
                case EditorCommands.Cut:
                    focusedTextBox.Cut();
                    break;
                case EditorCommands.Copy:
                    focusedTextBox.Copy();
                    break;
                case EditorCommands.SelectAll:
                    focusedTextBox.SelectAll();
                    break;
                case EditorCommands.Undo:
                    focusedTextBox.Undo();
                    break;
            } 
        }

        #endregion Menu Events

        #region Status Bar
        
        public void UpdateStatusBar(int lineNo, int chaPos, int wordCount, int sentenceCount, int paragraphCount, float spinPct)
        {
            // Line and position are zero-padded to five digits; for example, 42 becomes "00042".
            lblStatusPosition.Text = Resources.TextLine + ": " + lineNo.ToString("00000") + " " + Resources.TextPosition + ": " + chaPos.ToString("00000");
            lblStatusCounts.Text = wordCount + " " + Resources.TextWords + " - " + sentenceCount + " " + Resources.TextSentences + " - " + paragraphCount + " " + Resources.TextParagraphs;

            // A negative spin percentage hides the label. The value is formatted with the
            // invariant culture, so 12.345 shows as "12.35%" and 50 as "50%". barStatus is
            // refreshed only when visibility changes.
            if (spinPct >= 0)
            {
                if (!lblStatusSpin.Visible)
                {
                    lblStatusSpin.Visible = true;
                    barStatus.Refresh();
                }
                lblStatusSpin.Text = spinPct.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo) + "%";
            }
            else if (lblStatusSpin.Visible)
            {
                lblStatusSpin.Visible = false;
                barStatus.Refresh();
            }

            // The trial label is visible only while the trial has expired, no evaluation is
            // running and IsRunning is false.
            if (IsTrialExpired && !LicenseManager.IsEvaluating && !IsRunning)
            {
                if (!lblStatusTrial.Visible)
                {
                    lblStatusTrial.Visible = true;
                    barStatus.Refresh();
                }
            }
            else if (lblStatusTrial.Visible)
            {
                lblStatusTrial.Visible = false;
                barStatus.Refresh();
            }

            float perc = Options.Instance.GUI.ZoomFactor;
            // lastZoomScale keeps the slider-scale value from the last sync, while perc is read as a raw
            // factor. The two agree only at 1.0 and where a factor equals its own mapped value, so
            // at other factors this block runs again on every status update.
            if (lastZoomScale != perc)
            {
                SliderItem.Text = perc.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo);

                // Maps the stored zoom factor onto the slider's scale: 0.25 to 1.0 becomes 0 to 1,
                // and 1.0 to 5.0 becomes 1 to 2. For example, 0.625 gives 0.5, so the slider reads
                // 50, and 3.0 gives 1.5, so it reads 150. SetZoomFromSlider applies the inverse.
                if (perc < 1.0f)
                    perc = (perc - 0.25f) / 0.75f;
                else if (perc > 1.0f)
                    perc = (perc - 1.0f) / 4.0f + 1.0f;

                SliderItem.Value = (int)(perc * 100);
                lastZoomScale = perc;
            }
        }

        #endregion Status Bar

        #region Private Methods

        public void UpdateProjectAndQualityRating()
        {
            // Check for updated quality rating in the options file.

            QualityRating quality = (QualityRating)Options.Instance.Miscellaneous.MinSpinQuality;
            ProjectDataOptions options = Options.Instance.Project.GetProjectData(Options.Instance.Project.ActiveProject);

            // lastProject and lastQualityRating cache the last project and quality applied. The
            // thesaurus threshold is reset only when either one changes.
            if (lastProject != Options.Instance.Project.ActiveProject || lastQualityRating != quality)
            {
                // Shows the project's name, or the default text when the active project has no
                // data.
                lblStatusProject.Text = Resources.TextProject + ": " + (options != null ? options.Name : Resources.TextDefault);

                SCThesaurus.ChangeQualityAndProject(quality, Options.Instance.Project.ActiveProject.ToString());
                lastProject = Options.Instance.Project.ActiveProject;
                lastQualityRating = quality;
            }

            // Check for updated keywords in the project file.

            if (options != null && options.Keywords != lastKeywords)
            {
                // Keywords are split on commas with empty entries removed but not trimmed, so "a,
                // b,,c" gives "a", " b" and "c".
                protectedKeywords = new List<string>(options.Keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

                // Every open document window is marked dirty after the keyword list changes.
                // Without project data, lastKeywords stays as it was.
                foreach (Form form in this.MdiChildren)
                {
                    frmDocument document = form as frmDocument;
                    if (document != null)
                    {
                        document.SetDirty();
                    }
                }

                lastKeywords = options.Keywords;
            }

            // Update current active document.

            UpdateButtonEnables(this.ActiveMdiChild as frmDocument);
        }

        /// <summary>
        /// Returns when there is no active document, or when the slider is hidden and the form is
        /// not yet loaded.
        /// </summary>
        public void SetZoomFromSlider()
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null || (!SliderItem.Visible && !IsLoaded))
                return;

            float perc = SliderItem.Value;
            if (perc < 100)
            {
                // Slider 0 to 100 maps to 25% to 100%, and 100 to 200 maps to 100% to 500%. For
                // example, slider 50 gives 62.5, stored as 0.625, and slider 150 gives 300, stored
                // as 3.0.
                perc = (perc / 100) * 75 + 25;
            }
            else
            {
                perc = ((perc - 100) / 100) * 400 + 100;
            }

            Options.Instance.GUI.ZoomFactor = perc / 100;
            document.SetZoomFactor();
        }

        public void SetDocumentView(DocumentViewModes viewMode)
        {
            // The status-bar and ribbon view buttons are set from the same mode, so exactly one in
            // each set is checked and their tooltips match.
            btnStatusViewEditor.Checked = viewMode == DocumentViewModes.SpinEditor;
            btnStatusViewOriginal.Checked = viewMode == DocumentViewModes.OriginalView;
            btnStatusViewSpun.Checked = viewMode == DocumentViewModes.SpinView;
            UpdateTooltip(btnStatusViewEditor);
            UpdateTooltip(btnStatusViewOriginal);
            UpdateTooltip(btnStatusViewSpun);
            
            btnViewEditor.Checked = viewMode == DocumentViewModes.SpinEditor;
            btnViewOriginal.Checked = viewMode == DocumentViewModes.OriginalView;
            btnViewSpun.Checked = viewMode == DocumentViewModes.SpinView;
            UpdateTooltip(btnViewEditor);
            UpdateTooltip(btnViewOriginal);
            UpdateTooltip(btnViewSpun);

            if (viewMode == DocumentViewModes.SpinEditor)
            {
                // Hide preview ribbon.

                this.SetTitle(null);

                // Leaving preview moves the selection from the preview tab to Home before the
                // group holding that tab is hidden.
                if (RibbonTabPreview.Checked)
                    RibbonTabHome.Select();

                RibbonTabItemGroup.Visible = false;
            }
            else
            {
                if (viewMode == DocumentViewModes.OriginalView)
                    this.SetTitle(Resources.TextPreview);
                else
                    this.SetTitle(Resources.TextSpinPreview);

                // Show preview ribbon tab.

                RibbonTabItemGroup.Visible = true;
                // Ensures one preview format is selected, defaulting to text, which matches the
                // fallback in SelectedViewFormat.
                if (!btnPreviewText.Checked && !btnPreviewHtml.Checked && !btnPreviewBrowser.Checked)
                    btnPreviewText.Checked = true;
            }
        }

        /// <summary>
        /// Returns the list built in UpdateProjectAndQualityRating itself, not a copy; the setter
        /// has no effect.
        /// </summary>
        public List<string> ProtectedKeywords
        {
            get { return protectedKeywords; }
            set { }
        }

        /// <summary>
        /// Mirrors the Multi Synonyms toggle; assignments are ignored.
        /// </summary>
        public bool isIdentifyMultiSyn
        {
            get { return btnMultiSynonyms.Checked; }
            set { }
        }

        private void SaveSettingsOnClose(object sender, FormClosedEventArgs e)
        {
            PipeListener.Close();

            // Spelling settings changed during the session live in SCSpelling and are copied into
            // Options so the serialized file carries them.
            Options.Instance.Spelling.AllowSwearWordSuggestions = SCSpelling.AllowSwearWordSuggestions;
            Options.Instance.Spelling.IgnoreWordsInUppercase = SCSpelling.IgnoreWordsInUppercase;
            Options.Instance.Spelling.IgnoreWordsWithDigits = SCSpelling.IgnoreWordsWithDigits;
            Options.Instance.Spelling.IgnoreList = SCSpelling.IgnoreList;
            Options.Instance.Spelling.UserDictionary = SCSpelling.UserDictionary;

            Options.Instance.GUI.QATLayout = RibbonControl.QatLayout;
            Options.Instance.GUI.BarLayout = DotNetBarManager.LayoutDefinition;
            Options.Instance.GUI.Style = DevComponents.DotNetBar.StyleManager.Style;
            Options.Instance.GUI.HasTint = !DevComponents.DotNetBar.StyleManager.ColorTint.IsEmpty;
            Options.Instance.GUI.ColorTint = DevComponents.DotNetBar.StyleManager.ColorTint;
            Options.Instance.GUI.StoreWindowPosition(this);

            // Store the options file.

            XmlSerializer serializer = new XmlSerializer(typeof(Options));
            // Creates the data folder if it is missing and writes Options as XML. Any exception is
            // swallowed, so a failed write gives no message and closing continues.
            try
            {
                Directory.CreateDirectory(AppConstants.AppDataFolder);
                using (TextWriter writer = new StreamWriter(AppConstants.AppDataFolder + ResourceStrings.GetLocalizedString(52825)))
                {
                    serializer.Serialize(writer, Options.Instance);
                }
            }
            catch
            {
            }

            BindDocumentCommands(null);

            // Downloaded updates are applied before the thesaurus is closed.
            if (SCThesaurus.UpdatesDownloaded)
                SCThesaurus.ApplyUpdates();

            // The thesaurus is closed last, after any downloaded updates have been applied.
            SCThesaurus.Close();
        }

        private void HandlePipeCommand(object sender, PipeListener.ListenerEventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            // Every incoming command is written to the pipe log file before dispatch. Commands are
            // matched by exact string equality against resource strings.
            AddLogEntry(Resources.PipeLogFilename, LogMessageTypes.Information, Resources.TextPipeCommandReceived + e.Command.Trim());

            string command = e.Command;
            if (command == Resources.PipeCommandLoad)
            {
                // A load command without a parameter is ignored.
                if (e.Parameter != null)
                    LoadFile(e.Parameter);
            }
            else if (command == Resources.PipeCommandExit)
            {
                this.Close();
            }
            else if (command == Resources.PipeCommandSave)
            {
                if (document == null)
                    return;

                // Without a parameter, the document is saved only if it already has a file name.
                // With a parameter, the name is set and the document is marked changed without
                // writing, so a Save call is still needed.
                if (e.Parameter == null && !string.IsNullOrEmpty(document.FileName))
                {
                    document.SaveFile();
                }
                else if (e.Parameter != null)
                {
                    document.FileName = e.Parameter;
                    document.UpdateDocumentChanged(true);
                }
            }
            else if (command == Resources.PipeCommandClose)
            {
                if (document != null)
                    document.Close();
            }
            else if (command == Resources.PipeCommandSpinFav)
            {
                // Runs the same commands as the ribbon's favourites and best-spin buttons.
                cmdSpinFavorites.Execute();
            }
            else if (command == Resources.PipeCommandSpinExport)
            {
                cmdSpinBest.Execute();
            }
            else if (command == Resources.PipeCommandSpin)
            {
                if (document == null)
                    return;

                // Spins the active document with the shared random instance under a wait cursor,
                // and does nothing without an active document.
                WaitCursor.BeginWaitCursor(this);
                DocumentSpinner.Spin(this, document, random);
                // If the user cancels the spin, the window is not reactivated.
                if (DocumentSpinner.Cancelled)
                    return;

                this.Activate();
            }
            else
            {
                // An unrecognised command is logged as an error and nothing else happens.
                AddLogEntry(Resources.PipeLogFilename, LogMessageTypes.Error, Resources.TextPipeCommandUnknown);
            }
        }

        #endregion Private Methods
    }
}
