/*
 * Event handlers for the main ribbon window's tools, export, licensing, log, project and synonym
 * commands. Most handlers open a modal dialog and dispose it in a finally block, and the project
 * handlers then call UpdateProjectAndQualityRating. The license handlers return early when
 * RegistrationForm is set and Registration.Validate accepts it. Otherwise they show a dialog, call
 * BindDocumentCommands(null) and write a log entry. Spinning, preview, synonym marking and
 * drag-drop act on the active MDI child, but only when it is a frmDocument. WireUpEvents
 * subscribes the quick-spin, sentence and paragraph handlers, so calling it twice would run each
 * handler twice per event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

using TalvoDex.Controls;
using TalvoDex.Logging;
using TalvoDex.Support;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
     public sealed partial class frmMain : Office2007RibbonForm
     {

        #region Events

        #region Designable Events

        /// <summary>
        /// Export goes ahead only if the warning dialog ends with OK, or if the ShowWarnings option
        /// is off. Any other result, such as closing the dialog, returns without exporting.
        /// </summary>
        private void ExportWithWarnings(object sender, EventArgs e)
        {
            if (Options.Instance.Miscellaneous.ShowWarnings)
            {
                frmWarning frmWarning = new frmWarning();
                try
                {
                    frmWarning.ShowDialog();
                    // Reads the form's DialogResult property after ShowDialog returns; this holds
                    // the same value that ShowDialog returned.
                    if (frmWarning.DialogResult != DialogResult.OK)
                    {
                        return;
                    }
                }
                finally
                {
                    if (frmWarning != null)
                    {
                        frmWarning.Dispose();
                    }
                }
            }
            // The export profile and project are looked up with the keys stored in
            // Options.Instance, so the export always uses the currently saved selections.
            ExportProjectCore.ExportProject(ExportProfiles.Find(Options.Instance.Export), Projects.Find(Options.Instance.Project));
        }
        /// <summary>
        /// The dialog handlers below share one pattern: show the form modally, then dispose it in
        /// finally so its handle is released even if ShowDialog throws.
        /// </summary>
        private void OpenTaggingExport(object sender, EventArgs e)
        {
            frmTaggingExport frmTaggingExport = new frmTaggingExport();
            try
            {
                frmTaggingExport.ShowDialog();
            }
            finally
            {
                if (frmTaggingExport != null)
                {
                    frmTaggingExport.Dispose();
                }
            }
        }
        private void OpenTaggingManage(object sender, EventArgs e)
        {
            frmTaggingManage frmTaggingManage = new frmTaggingManage();
            try
            {
                frmTaggingManage.ShowDialog();
            }
            finally
            {
                if (frmTaggingManage != null)
                {
                    frmTaggingManage.Dispose();
                }
            }
        }
        private void OpenSignatures(object sender, EventArgs e)
        {
            frmSignatures frmSignatures = new frmSignatures();
            try
            {
                frmSignatures.ShowDialog();
            }
            finally
            {
                if (frmSignatures != null)
                {
                    frmSignatures.Dispose();
                }
            }
        }
        private void OpenWordpressSite(object sender, EventArgs e)
        {
            frmWordpressSite frmWordpressSite = new frmWordpressSite();
            try
            {
                frmWordpressSite.ShowDialog();
            }
            finally
            {
                if (frmWordpressSite != null)
                {
                    frmWordpressSite.Dispose();
                }
            }
        }
        private void OpenWordpressSubmit(object sender, EventArgs e)
        {
            // Unlike most dialogs here, this one receives the main form in its constructor.
            frmWordpressSubmit frmWordpressSubmit = new frmWordpressSubmit(this);
            try
            {
                frmWordpressSubmit.ShowDialog();
            }
            finally
            {
                if (frmWordpressSubmit != null)
                {
                    frmWordpressSubmit.Dispose();
                }
            }
        }
        /// <summary>
        /// Differs from HandleExpiredLicense only in the resource id of the logged message. A valid
        /// registration skips the dialog, the rebinding and the log entry.
        /// </summary>
        private void HandleUnregisteredLicense(object sender, EventArgs e)
        {
            if (this.RegistrationForm != null && Registration.Validate(this.RegistrationForm))
            {
                return;
            }
            frmLicenseExpired frmLicenseExpired = new frmLicenseExpired();
            try
            {
                DialogResult dialogResult = frmLicenseExpired.ShowDialog();
            }
            finally
            {
                if (frmLicenseExpired != null)
                {
                    frmLicenseExpired.Dispose();
                }
            }
            // Runs after the dialog closes, whatever the user chose in it.
            this.BindDocumentCommands(null);
            AddLogEntry(ResourceStrings.GetLocalizedString(52672), LogMessageTypes.Error, ResourceStrings.GetLocalizedString(53743));
        }
        private void HandleExpiredLicense(object sender, EventArgs e)
        {
            if (this.RegistrationForm != null && Registration.Validate(this.RegistrationForm))
            {
                return;
            }
            frmLicenseExpired frmLicenseExpired = new frmLicenseExpired();
            try
            {
                DialogResult dialogResult = frmLicenseExpired.ShowDialog();
            }
            finally
            {
                if (frmLicenseExpired != null)
                {
                    frmLicenseExpired.Dispose();
                }
            }
            this.BindDocumentCommands(null);
            AddLogEntry(ResourceStrings.GetLocalizedString(52672), LogMessageTypes.Error, ResourceStrings.GetLocalizedString(53780));
        }
        /// <summary>
        /// The form is shown modeless by setting Visible, so this method continues at once and
        /// writes its log entry while the form is still open.
        /// </summary>
        private void ShowSubscriptionForm(object sender, EventArgs e)
        {
            if (this.RegistrationForm != null && Registration.Validate(this.RegistrationForm))
            {
                return;
            }
            frmLicenseSubscription frmLicenseSubscription = new frmLicenseSubscription(this);
            Rectangle workingArea = Screen.GetWorkingArea(this);
            // Places the form at the bottom-right of the working area. For example, a 1920×1040
            // working area and a 400×300 form give the location (1520, 740).
            frmLicenseSubscription.Location = new Point(workingArea.Width - frmLicenseSubscription.Width, workingArea.Height - frmLicenseSubscription.Height);
            frmLicenseSubscription.Visible = true;
            AddLogEntry(ResourceStrings.GetLocalizedString(52672), LogMessageTypes.Information, ResourceStrings.GetLocalizedString(53811));
        }
        private void OpenExportProfile(object sender, EventArgs e)
        {
            frmExportProfile frmExportProfile = new frmExportProfile();
            try
            {
                frmExportProfile.ShowDialog();
            }
            finally
            {
                if (frmExportProfile != null)
                {
                    frmExportProfile.Dispose();
                }
            }
        }
        /// <summary>
        /// The command parameter, converted to bool, picks the scope: true spins every MDI child
        /// that is a frmDocument, and false spins only the active one. Children of other form types
        /// are skipped.
        /// </summary>
        private void SpinDocuments(object sender, EventArgs e)
        {
            ICommandSource commandSource = sender as ICommandSource;
            WaitCursor.BeginWaitCursor(this);
            try
            {
                // Reads CommandParameter through the sender cast to ICommandSource. The handler
                // therefore expects to be raised by a command source.
                if (Convert.ToBoolean(commandSource.CommandParameter))
                {
                    foreach (Form form in this.MdiChildren)
                    {
                        frmDocument document = form as frmDocument;
                        if (document == null)
                        {
                            continue;
                        }
                        // All documents share this form's random instance. Cancelling one spin
                        // does not stop the loop; it only skips the Activate call for that
                        // document.
                        DocumentSpinner.Spin(this, document, this.random);
                        if (!DocumentSpinner.Cancelled)
                        {
                            this.Activate();
                        }
                    }
                }
                else
                {
                    frmDocument activeDocument = this.ActiveMdiChild as frmDocument;
                    if (activeDocument != null)
                    {
                        DocumentSpinner.Spin(this, activeDocument, this.random);
                        if (!DocumentSpinner.Cancelled)
                        {
                            this.Activate();
                        }
                    }
                }
                // Reactivates the main form once more after all spins, including cancelled ones.
                this.Activate();
            }
            catch
            {
            }
        }
        private void OpenExport(object sender, EventArgs e)
        {
            // Receives both the main form and the shared random instance, the same pair the
            // spinner uses.
            frmExport frmExport = new frmExport(this, this.random);
            try
            {
                frmExport.ShowDialog();
            }
            finally
            {
                if (frmExport != null)
                {
                    frmExport.Dispose();
                }
            }
        }
        private void RefreshLog(object sender, EventArgs e)
        {
            this.LoadLogEntries();
        }
        /// <summary>
        /// Clears both the grid and the in-memory log, so a later RefreshLog cannot bring the
        /// removed entries back.
        /// </summary>
        private void ClearLog(object sender, EventArgs e)
        {
            gridLog.Rows.Clear();
            Log.ClearMemoryEntries();
        }
        /// <summary>
        /// Rebuilds the log grid from scratch out of Log.MemoryEntries, with layout suspended while
        /// rows are added.
        /// </summary>
        private void LoadLogEntries()
        {
            gridLog.SuspendLayout();
            gridLog.Rows.Clear();
            foreach (LogEntry logEntry in Log.MemoryEntries)
            {
                // An entry is shown when its type's filter button is checked. For example, with
                // only btnLogErrors checked, Warning and Information entries are skipped. Types
                // other than these three are never shown.
                bool show = (btnLogErrors.Checked && logEntry.Type == LogMessageTypes.Error)
                    || (btnLogInformation.Checked && logEntry.Type == LogMessageTypes.Information)
                    || (btnLogWarnings.Checked && logEntry.Type == LogMessageTypes.Warning);
                if (!show)
                {
                    continue;
                }
                // The array order must match the grid's column order: icon, date, time, message.
                object[] values = new object[4];
                values[0] = logEntry.MessageTypeIcon;
                values[1] = logEntry.Date;
                values[2] = logEntry.Time;
                values[3] = logEntry.Message;
                this.gridLog.Rows.Add(values);
            }
            this.gridLog.ResumeLayout();
            this.gridLog.Refresh();
        }
        /// <summary>
        /// Accepts any dragged data as a move, without checking its format. What happens to the
        /// data is decided in HandleDragDrop.
        /// </summary>
        private void SetDragMoveEffect(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }
        /// <summary>
        /// When no document is open, cmdNewDocument is executed to create one and the drop goes to
        /// whatever becomes active; if still none, the drop is ignored.
        /// </summary>
        private void HandleDragDrop(object sender, DragEventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                cmdNewDocument.Execute();
                document = (this.ActiveMdiChild as frmDocument);
            }
            if (document != null)
            {
                // The document receives the raw event arguments and reads the dropped data itself.
                document.DropData(e);
            }
        }
        private void ShowNewVersion(object sender, NewVersionArgs e)
        {
            // A localized string is appended to the reported version before it is split on dots,
            // with empty pieces dropped. Each of the first four pieces must parse as Int64, or
            // Convert.ToInt64 throws a FormatException.
            string[] versionParts = (e.Info.VersionString + ResourceStrings.GetLocalizedString(53880)).Split(new char[]
			{
				'.'
			},
				StringSplitOptions.RemoveEmptyEntries);
            bool runningIsNewer = false;
            // With fewer than four pieces, runningIsNewer stays false, so only the availability
            // and ignore checks below can suppress the notice.
            if (versionParts.Length >= 4)
            {
                // Both sides are compared as single numbers built by SCVersion.ToVersionNumber
                // from the four parts in major-to-minor order.
                runningIsNewer = AppVersion.VersionNumber > SCVersion.ToVersionNumber(Convert.ToInt64(versionParts[0]), Convert.ToInt64(versionParts[1]), Convert.ToInt64(versionParts[2]), Convert.ToInt64(versionParts[3]));
            }
            if (!e.Info.NewVersionAvail)
            {
                return;
            }
            string ignoreVersion = Options.Instance.Miscellaneous.IgnoreVersion;
            // The ignored version must equal the reported string exactly. An empty setting ignores
            // nothing.
            if (!string.IsNullOrEmpty(ignoreVersion) && ignoreVersion == e.Info.VersionString)
            {
                return;
            }
            if (runningIsNewer)
            {
                return;
            }
            // The notice gets the version string, the download URL and the required flag. Like the
            // subscription form, it is shown modeless at the bottom-right of the working area.
            frmVersionAvailable frmVersionAvailable = new frmVersionAvailable(e.Info.VersionString, e.Info.URL, e.Info.NewVersionRequired);
            Rectangle workingArea = Screen.GetWorkingArea(this);
            frmVersionAvailable.Location = new Point(workingArea.Width - frmVersionAvailable.Width, workingArea.Height - frmVersionAvailable.Height);
            frmVersionAvailable.Visible = true;
        }
        private void OpenCopyscape(object sender, EventArgs e)
        {
            frmCopyscape frmCopyscape = new frmCopyscape(this, this.random);
            try
            {
                frmCopyscape.ShowDialog();
            }
            finally
            {
                if (frmCopyscape != null)
                {
                    frmCopyscape.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// After this and the next two project dialogs close, the project and quality display is
        /// refreshed, whatever the dialog result.
        /// </summary>
        private void OpenProjectNew(object sender, EventArgs e)
        {
            frmProjectNew frmProjectNew = new frmProjectNew();
            try
            {
                frmProjectNew.ShowDialog();
            }
            finally
            {
                if (frmProjectNew != null)
                {
                    frmProjectNew.Dispose();
                }
            }
            UpdateProjectAndQualityRating();
        }

        private void OpenProjectManage(object sender, EventArgs e)
        {
            frmProjectManage frmProjectManage = new frmProjectManage();
            try
            {
                frmProjectManage.ShowDialog();
            }
            finally
            {
                if (frmProjectManage != null)
                {
                    frmProjectManage.Dispose();
                }
            }
            UpdateProjectAndQualityRating();
        }

        private void OpenProjectSelect(object sender, EventArgs e)
        {
            // Unregistered installs return here silently, without opening the dialog or refreshing
            // the display.
            if (!LicenseManager.IsRegistered)
            {
                return;
            }
            frmProjectSelect frmProjectSelect = new frmProjectSelect();
            try
            {
                DialogResult dialogResult = frmProjectSelect.ShowDialog();
            }
            finally
            {
                if (frmProjectSelect != null)
                {
                    frmProjectSelect.Dispose();
                }
            }
            UpdateProjectAndQualityRating();
        }

        /// <summary>
        /// Forwards to cmdUndo, so undo behaves the same whether it comes from this handler or from
        /// the command itself.
        /// </summary>
        private void Undo(object sender, EventArgs e)
        {
            cmdUndo.Execute();
        }

        /// <summary>
        /// Needs both a command-source sender and an active frmDocument. Otherwise nothing changes,
        /// not even the tooltips.
        /// </summary>
        private void SelectPreviewFormat(object sender, EventArgs e)
        {
            ICommandSource commandSource = sender as ICommandSource;
            frmDocument doc = this.ActiveMdiChild as frmDocument;
            if (commandSource == null || doc == null)
            {
                return;
            }
            // The parameter is compared with three localized strings, and exactly one preview
            // button ends up checked. A value matching none leaves the buttons as they were, but
            // tooltips and the view are still refreshed.
            string text = Convert.ToString(commandSource.CommandParameter);
            if (text == ResourceStrings.GetLocalizedString(29572))
            {
                btnPreviewText.Checked = true;
                btnPreviewHtml.Checked = false;
                btnPreviewBrowser.Checked = false;
            }
            else
            {
                if (text == ResourceStrings.GetLocalizedString(29829))
                {
                    btnPreviewText.Checked = false;
                    btnPreviewHtml.Checked = true;
                    btnPreviewBrowser.Checked = false;
                }
                else
                {
                    if (text == ResourceStrings.GetLocalizedString(30071))
                    {
                        btnPreviewText.Checked = false;
                        btnPreviewHtml.Checked = false;
                        btnPreviewBrowser.Checked = true;
                    }
                }
            }
            this.UpdateTooltip(btnPreviewText);
            this.UpdateTooltip(btnPreviewHtml);
            this.UpdateTooltip(btnPreviewBrowser);
            doc.RefreshView();
        }

        /// <summary>
        /// Acts only when the document's active editor is its SpinEditor and that editor holds
        /// text. Focus in any other editor returns without change.
        /// </summary>
        private void MarkSynonyms(object sender, EventArgs e)
        {
            frmDocument activeDocument = this.ActiveMdiChild as frmDocument;
            ButtonItem buttonItem = sender as ButtonItem;
            RichTextBoxX editor = activeDocument != null ? activeDocument.ActiveEditor : null;
            if (activeDocument == null || buttonItem == null || editor != activeDocument.SpinEditor)
            {
                return;
            }
            if (editor.Text.Length <= 0)
            {
                return;
            }
            // When the apply dialog returns true, the whole text is underlined. For example, a
            // 120-character text gives AddMultiSynUnderlines(0, 120). Otherwise only the current
            // selection gets the special underline.
            if (UI.ShowApplyDialog(this))
            {
                activeDocument.AddMultiSynUnderlines(0, editor.Text.Length);
            }
            else
            {
                activeDocument.AddSpecialUnderlineToSelection();
            }
            // Gives focus back to the editor after the dialog, whichever branch ran.
            editor.Focus();
        }

        /// <summary>
        /// An empty handler; the events bound to it do nothing.
        /// </summary>
        private void HandleNoOp(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the four spinner areas in a fixed order: quick spin, sentence synonyms,
        /// sentence panel, paragraph synonyms. Each receives the same forceUpdate flag.
        /// </summary>
        public void BuildSpinners(bool forceUpdate)
        {
            buildQuickSpin(forceUpdate);
            LoadSentenceSynonyms(forceUpdate);
            BuildSentencePanel(forceUpdate);
            LoadParagraphSynonyms(forceUpdate);
        }

        private void WireUpEvents()
        {
            // Each list refreshes through its VisibleChanged handler, which fires on both showing
            // and hiding.
            lstQuickSpin.VisibleChanged += new EventHandler(this.OnQuickSpinListShown);
            // Entering the word list, its button, apply button or filter box all trigger
            // SelectQuickSpinWord, so focus moving among them re-runs it each time.
            lstQuickSpin.Enter += new EventHandler(this.SelectQuickSpinWord);
            btnQuickSpinRateUp.Enter += new EventHandler(this.SelectQuickSpinWord);
            btnQuickSpinAdd.Enter += new EventHandler(this.SelectQuickSpinWord);
            txtQuickSpinSynonym.Enter += new EventHandler(this.SelectQuickSpinWord);
            lstQuickSpin.MouseClick += new MouseEventHandler(this.OnQuickSpinListClick);
            lstQuickSpin.MouseDown += new MouseEventHandler(this.ShowRowContextMenu);
            lstQuickSpin.KeyDown += new KeyEventHandler(this.HandleListKeyDown);
            // The four mode buttons share one handler, which keeps their toggle states consistent.
            btnModeAll.Click += new EventHandler(this.UpdateToggleButtons);
            btnModeSingle.Click += new EventHandler(this.UpdateToggleButtons);
            btnModeWords.Click += new EventHandler(this.UpdateToggleButtons);
            btnModeWord.Click += new EventHandler(this.UpdateToggleButtons);
            // Quick-spin actions are bound to the commands' Executed events rather than to button
            // clicks, so every control linked to a command triggers the same handler.
            cmdQuickSpinRateUp.Executed += new EventHandler(this.RateUpQuickSpinWords);
            cmdQuickSpinMenu.Executed += new EventHandler(this.OnQuickSpinMenuClick);
            cmdQuickSpinAdd.Executed += new EventHandler(this.AddQuickSpinSynonym);
            txtQuickSpinSynonym.KeyDown += new KeyEventHandler(this.OnQuickSpinSynonymKeyDown);
            lstSentenceSynonyms.VisibleChanged += new EventHandler(this.RefreshSentenceSynonyms);
            // As with quick spin, entering the sentence list, its add button or the replace box
            // re-runs the text selection.
            lstSentenceSynonyms.Enter += new EventHandler(this.SelectSentenceSynonymText);
            AddSynonymButton.Enter += new EventHandler(this.SelectSentenceSynonymText);
            replaceTextBox.Enter += new EventHandler(this.SelectSentenceSynonymText);
            cmdAddSentenceSynonym.Executed += new EventHandler(this.ApplySynonymSelection);
            cmdSpinSentenceSynonym.Executed += new EventHandler(this.LookupSentenceSynonyms);
            replaceTextBox.KeyDown += new KeyEventHandler(this.OnSynonymTextKeyDown);
            // Text changes in the replace box and in the paragraph box update the enabled state of
            // their buttons.
            replaceTextBox.TextChanged += new EventHandler(this.UpdateSentenceButtons);
            lstSentenceSynonyms.MouseDown += new MouseEventHandler(this.ShowSynonymContextMenu);
            // The paragraph controls are wired the same way as the sentence controls: enter, text
            // change, key, command and context-menu handlers.
            lstParagraphSynonyms.Enter += new EventHandler(this.SelectParagraphSynonymText);
            ParagraphTextBox.Enter += new EventHandler(this.SelectParagraphSynonymText);
            AddParagraphSynonymButton.Enter += new EventHandler(this.SelectParagraphSynonymText);
            ParagraphTextBox.TextChanged += new EventHandler(UpdateParagraphButtons);
            ParagraphTextBox.KeyDown += new KeyEventHandler(this.OnParagraphTextKeyDown);
            cmdAddParagraphSynonym.Executed += new EventHandler(this.ApplyParagraphSynonymSelection);
            cmdSpinParagraphSynonym.Executed += new EventHandler(this.LookupParagraphSynonyms);
            lstParagraphSynonyms.VisibleChanged += new EventHandler(this.RefreshParagraphSynonyms);
            lstParagraphSynonyms.MouseDown += new MouseEventHandler(this.ShowParagraphContextMenu);
            panelSentence.VisibleChanged += new EventHandler(this.OnSentencePanelShown);
            cmdRemoveSynonym.Executed += new EventHandler(this.OnSynonymsMenuRemove);
            cmdFindSynonym.Executed += new EventHandler(this.OnSynonymsMenuFind);

            // The next and previous delimited-text commands reuse the sentence panel's button
            // click handlers.
            appCommandNextDelimitedText.Executed += new EventHandler(NextSentenceButton_Click);
            appCommandPreviousDelimitedText.Executed += new EventHandler(PreviousSentenceButton_Click);
        }
     }
}
