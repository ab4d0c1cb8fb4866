/*
 * Handles the main window's file and help menus, the colour tint picker and the editor shortcuts
 * for an MDI shell whose children are frmDocument windows. Most handlers look up the active child
 * with ActiveMdiChild as frmDocument and do nothing when there is none or it is of another type.
 * BindDocumentCommands ties the ribbon buttons either to the active document's own commands or to
 * the form's shared commands, and RefreshActiveDocument and the license unlock path call it again
 * after changes. The recent documents menu is driven by Options.Instance.Miscellaneous.FileList:
 * UpdateRecentDocument edits the list and RebuildRecentDocumentItems redraws the menu from it. The
 * three colour handlers share isTintPicked and styleBeforePreview so that a preview the user did
 * not confirm is undone.
 */
namespace TalvoDex
{
    using DevComponents.DotNetBar;
    using Logging;
    using Support;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public sealed partial class frmMain : Office2007RibbonForm
    {
        /// <summary>
        /// Key handler for the active document's editors. Ctrl+0 works in either editor. The other
        /// shortcuts work only when the active editor is the spin editor, and otherwise the method
        /// returns early. So the read-only check at the end is reached only for the spin editor or
        /// after Ctrl+0.
        /// </summary>
        private void HandleEditorKeyDown(object sender, KeyEventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                return;
            }
            if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.D0))
            {
                // Setting ZoomFactor back to 1 returns whichever editor is active to 100 percent
                // zoom.
                document.ActiveEditor.ZoomFactor = 1f;
                e.Handled = true;
            }
            else
            {
                // Every shortcut from here on needs the spin editor. Leaving the method here also
                // skips the Ctrl+Down check at the end.
                if (document.ActiveEditor != document.SpinEditor)
                {
                    return;
                }
                // Ctrl+Q, Ctrl+D and Ctrl+T each move focus to a different panel and mark the key
                // handled. All three require that Shift and Alt are not pressed.
                if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.Q))
                {
                    this.ToggleQuickSpinFocus();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.D))
                {
                    this.ToggleSentencePanelFocus();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.T))
                {
                    this.ToggleParagraphFocus();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && e.Alt && (e.KeyCode == Keys.Right))
                {
                    // Ctrl+Alt+Right and Ctrl+Alt+Left run the same commands that
                    // BindDocumentCommands gives to the QuickSpin next and previous buttons.
                    // SuppressKeyPress also stops the KeyPress event, so the key types nothing
                    // into the editor.
                    document.docCommandNext.Execute();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.Control && !e.Shift && e.Alt && (e.KeyCode == Keys.Left))
                {
                    document.docCommandPrevious.Execute();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.F12))
                {
                    // Ctrl+F12 copies the spin editor's RTF to the clipboard under the RTF format.
                    // It does not set Handled.
                    Clipboard.SetText(document.SpinEditor.Rtf, TextDataFormat.Rtf);
                    e.SuppressKeyPress = true;
                }
            }
            // The Ctrl+Down check runs only while the spin editor is read-only.
            if (!document.SpinEditor.ReadOnly)
            {
                return;
            }
            if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.Down))
            {
                // The menu is asked for at SelectionStart, the caret offset in the spin editor.
                document.ShowContextMenu(document.SpinEditor.SelectionStart);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Calls SetDirty on each open frmDocument. MDI children of any other type are skipped.
        /// </summary>
        private void OnMultiSynonymsClicked(object sender, EventArgs e)
        {
            foreach (Form child in this.MdiChildren)
            {
                frmDocument document = child as frmDocument;
                if (document != null)
                {
                    document.SetDirty();
                }
            }
        }

        /// <summary>
        /// Opens a new window, gives it the lowest free default title and logs its creation. The
        /// application menu is collapsed before the early return, so it closes even when no window
        /// is opened.
        /// </summary>
        private void NewDocument(object sender, EventArgs e)
        {
            this.appMenuContainer.Expanded = false;
            if (LicenseManager.IsEnabled || !LicenseManager.IsLicensed)
            {
                return;
            }
            // The window is marked dirty and shown before it has its final title. The numbering
            // scan below depends on this order.
            frmDocument document = new frmDocument(this, this.random);
            document.SetDirty();
            document.Show();
            // Finds the lowest free number for a default title by formatting the localized pattern
            // with 1, 2, 3 and so on. If windows with numbers 1 and 3 exist, the new one gets 2.
            // The scan runs after Show, so the new window is already among MdiChildren. It is
            // skipped only if its own Text does not yet match a candidate title. A pattern without
            // a number in it gives one title only, and the scan stops at once.
            int fileNumber = 0;
            bool exists;
            do
            {
                fileNumber++;
                exists = false;
                foreach (Form child in this.MdiChildren)
                {
                    // The comparison is exact and case-sensitive, so only a title that matches the
                    // formatted pattern character for character takes a number.
                    if (child.Text == string.Format(ResourceStrings.GetLocalizedString(52953), fileNumber))
                    {
                        exists = true;
                    }
                }
            }
            while (exists && ResourceStrings.GetLocalizedString(52953).Contains("{0}"));

            // The title is applied only after the free number is found. Show is passed the
            // same owner and random source as the constructor.
            document.Show(this, this.random, string.Format(ResourceStrings.GetLocalizedString(52953), fileNumber));
            // The log line uses localized message 52980, filled in with the title that Show has
            // just applied.
            AddLogEntry(LogMessageTypes.Information, string.Format(ResourceStrings.GetLocalizedString(52980), document.Text));
        }

        /// <summary>
        /// Repaints the active document if there is one and then rebinds the ribbon. With no active
        /// frmDocument, BindDocumentCommands receives null and unbinds all document commands.
        /// </summary>
        private void RefreshActiveDocument(object sender, EventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document != null)
            {
                document.Refresh();
            }
            this.BindDocumentCommands(document);
        }

        /// <summary>
        /// Reports whether a 60-second window has run out. A read while Stopwatch01 is null or
        /// stopped starts a new stopwatch. A read after more than 60000 ms sets IsPaused, stops the
        /// stopwatch and drops it. After that, every read returns true at once. Example: reads at 0
        /// s and 30 s return false, and a read at 61 s returns true.
        /// </summary>
        private bool IsTrialExpired
        {
            get
            {
                if (IsPaused) return true;

                if (Stopwatch01 == null || Stopwatch01.IsRunning == false)
                {
                    Stopwatch01 = new Stopwatch();
                    Stopwatch01.Start();
                }

                if (Stopwatch01.ElapsedMilliseconds > 60000L)
                {
                    IsPaused = true;
                    Stopwatch01.Stop();
                    Stopwatch01 = null;
                }
                return IsPaused;
            }
        }

        /// <summary>
        /// A null document unbinds every document command from the ribbon. A document binds its own
        /// commands, while shared form commands such as cmdSave and cmdSpinFavorites are bound to
        /// several buttons. The two branches are not exact mirrors, so a button added to one list
        /// usually needs adding to the other.
        /// </summary>
        internal void BindDocumentCommands(frmDocument document)
        {
            // Besides clearing the commands, this branch disables Save As. It also enables New,
            // Open, Page Setup and the quick-access New button.
            if (document == null)
            {
                btnCut.Command = null;
                btnPopupCut.Command = null;
                btnCopy.Command = null;
                btnPopupCopy.Command = null;
                btnPaste.Command = null;
                btnPopupPaste.Command = null;
                btnPopupSelectAll.Command = null;
                btnQatUndo.Command = null;
                btnQatRedo.Command = null;
                btnUndo.Command = null;
                btnRedo.Command = null;
                SliderItem.Command = null;
                btnBold.Command = null;
                btnItalic.Command = null;
                btnUnderline.Command = null;
                btnAlignLeft.Command = null;
                btnAlignCenter.Command = null;
                btnAlignRight.Command = null;
                btnAlignJustify.Command = null;
                btnBullets.Command = null;
                btnNumbering.Command = null;
                btnOutdent.Command = null;
                btnIndent.Command = null;
                btnSpelling.Command = null;
                btnSynonyms.Command = null;
                btnHyperlink.Command = null;
                btnMenuSaveAll.Command = null;
                btnMenuSaveAs.Command = null;
                btnMenuSave.Command = null;
                btnQatSave.Command = null;
                btnCheckWord.Command = null;
                btnSynonymWord.Command = null;
                btnMenuPrintPreview.Command = null;
                btnMenuProperties.Command = null;
                btnQuickSpinNext.Command = null;
                btnQuickSpinPrevious.Command = null;
                btnCalculateDensity.Command = null;
                btnStatusViewEditor.Command = null;
                btnStatusViewOriginal.Command = null;
                btnStatusViewSpun.Command = null;
                btnViewEditor.Command = null;
                btnViewOriginal.Command = null;
                btnViewSpun.Command = null;
                btnReplace.Command = null;
                btnFind.Command = null;
                btnMenuSaveAs.Enabled = false;
                SliderItem.Command = null;
                btnSpinFavorites.Command = null;
                btnSpinFavoritesAll.Command = null;
                btnSpinBest.Command = null;
                btnSpinBestAll.Command = null;
                btnMultiSynonyms.Command = null;
                btnExport.Command = null;
                btnCopyscape.Command = null;
                btnMenuPrint.Command = null;
                btnPublishPrint.Command = null;
                btnDocumentInfo.Command = null;
                // New, Open and Page Setup are enabled only here. The document branch leaves them
                // as they are.
                btnMenuNew.Enabled = true;
                btnMenuOpen.Enabled = true;
                btnMenuPageSetup.Enabled = true;
                btnQatNew.Enabled = true;
            }
            else
            {
                // The editing, formatting, proofing, navigation and zoom controls take the
                // document's own docCommand objects. The save, print, spin, search, export and
                // info buttons take the form-level cmd objects. Popup and quick-access copies
                // share the command of their ribbon button.
                btnCut.Command = document.docCommandCut;
                btnPopupCut.Command = document.docCommandCut;
                btnCopy.Command = document.docCommandCopy;
                btnPopupCopy.Command = document.docCommandCopy;
                btnPaste.Command = document.docCommandPaste;
                btnPopupPaste.Command = document.docCommandPaste;
                btnPopupSelectAll.Command = document.docCommandSelectAll;
                btnQatUndo.Command = document.docCommandUndo;
                btnQatRedo.Command = document.docCommandRedo;
                btnUndo.Command = document.docCommandUndo;
                btnRedo.Command = document.docCommandRedo;
                btnBold.Command = document.docCommandFontBold;
                btnItalic.Command = document.docCommandFontItalic;
                btnUnderline.Command = document.docCommandFontUnderline;
                btnAlignLeft.Command = document.docCommandAlignLeft;
                btnAlignCenter.Command = document.docCommandAlignCenter;
                btnAlignRight.Command = document.docCommandAlignRight;
                btnAlignJustify.Command = document.docCommandAlignJustify;
                btnBullets.Command = document.docCommandParaBullet;
                btnNumbering.Command = document.docCommandParaNumberList;
                btnOutdent.Command = document.docCommandParaUnindent;
                btnIndent.Command = document.docCommandParaIndent;
                btnSpelling.Command = document.docCommandSpelling;
                btnSynonyms.Command = document.docCommandSynonyms;
                btnHyperlink.Command = document.docCommandHyperlink;
                btnMenuSaveAll.Command = cmdSave;
                btnMenuSaveAs.Command = cmdSave;
                btnMenuSave.Command = cmdSave;
                btnQatSave.Command = cmdSave;
                btnCheckWord.Command = document.docCommandManualSpell;
                btnSynonymWord.Command = document.docCommandManualSynonym;
                btnMenuPrintPreview.Command = cmdPrintPreview;
                btnMenuProperties.Command = cmdDocumentProperties;
                btnQuickSpinNext.Command = document.docCommandNext;
                btnQuickSpinPrevious.Command = document.docCommandPrevious;
                btnCalculateDensity.Command = cmdDensityReport;
                btnStatusViewEditor.Command = document.docCommandEditor;
                btnStatusViewOriginal.Command = document.docCommandEditor;
                btnStatusViewSpun.Command = document.docCommandEditor;
                btnViewEditor.Command = document.docCommandEditor;
                btnViewOriginal.Command = document.docCommandEditor;
                btnViewSpun.Command = document.docCommandEditor;
                SliderItem.Command = document.docCommandZoom;
                btnSpinFavorites.Command = cmdSpinFavorites;
                btnSpinFavoritesAll.Command = cmdSpinFavorites;
                btnSpinBest.Command = cmdSpinBest;
                btnSpinBestAll.Command = cmdSpinBest;
                btnMultiSynonyms.Command = cmdMultiSynonyms;
                btnFind.Command = cmdFind;
                btnReplace.Command = cmdReplace;
                btnExport.Command = cmdExport;
                btnCopyscape.Command = cmdOpenCopyscape;
                btnMenuPrint.Command = cmdPrint;
                btnPublishPrint.Command = cmdPrint;
                btnDocumentInfo.Command = cmdDocumentInfo;
                // Properties, Print Preview and Save As are enabled when a document is active. Of
                // these three, the null branch disables only Save As.
                btnMenuProperties.Enabled = true;
                btnMenuPrintPreview.Enabled = true;
                btnMenuSaveAs.Enabled = true;
            }

            // The recent document buttons are enabled only when they carry text. This runs whatever the
            // document state, so empty slots stay disabled.
            btnRecentDocument1.Enabled = !string.IsNullOrEmpty(btnRecentDocument1.Text);
            btnRecentDocument2.Enabled = !string.IsNullOrEmpty(btnRecentDocument2.Text);
            btnRecentDocument3.Enabled = !string.IsNullOrEmpty(btnRecentDocument3.Text);
            btnRecentDocument4.Enabled = !string.IsNullOrEmpty(btnRecentDocument4.Text);
            btnRecentDocument5.Enabled = !string.IsNullOrEmpty(btnRecentDocument5.Text);
            btnRecentDocument6.Enabled = !string.IsNullOrEmpty(btnRecentDocument6.Text);
            btnRecentDocument7.Enabled = !string.IsNullOrEmpty(btnRecentDocument7.Text);
            btnRecentDocument8.Enabled = !string.IsNullOrEmpty(btnRecentDocument8.Text);
            btnRecentDocument9.Enabled = !string.IsNullOrEmpty(btnRecentDocument9.Text);
            btnRecentDocument10.Enabled = !string.IsNullOrEmpty(btnRecentDocument10.Text);
            btnRecentDocument11.Enabled = !string.IsNullOrEmpty(btnRecentDocument11.Text);
            btnRecentDocument12.Enabled = !string.IsNullOrEmpty(btnRecentDocument12.Text);
            btnRecentDocument13.Enabled = !string.IsNullOrEmpty(btnRecentDocument13.Text);
            btnRecentDocument14.Enabled = !string.IsNullOrEmpty(btnRecentDocument14.Text);
            // Invalidate(true) repaints the form and its child controls, so the new commands and
            // enabled states show at once.
            this.Invalidate(true);
        }

        private void ResetColorPreview(object sender, EventArgs e)
        {
            // While the drop-down is open, the dirty flag is reset and the preview target is
            // captured. Once it closes without a selection (isTintPicked still false), the preview
            // colour is cleared. A colour picked through SetColorPickerState is kept.
            if (colorTint.Expanded)
            {
                isTintPicked = false;
                styleBeforePreview = ColorPreview.Target;
                return;
            }
            if (!isTintPicked)
            {
                // styleBeforePreview holds the ColorPreview.Target captured when the drop-down
                // opened. Restoring it and clearing the tint brings back the look from before the
                // preview.
                ThemeManager.SetAppStyles(styleBeforePreview);
                ThemeManager.SetTintStyles(Color.Empty);
            }
        }

        /// <summary>
        /// Applies each colour the picker reports as a live preview. ResetColorPreview undoes it
        /// unless SetColorPickerState has confirmed a choice.
        /// </summary>
        private void HandleColorPreview(object sender, ColorPreviewEventArgs e)
        {
            ColorPreview.Show(e.Color);
        }

        /// <summary>
        /// Confirms a tint choice. isTintPicked stops ResetColorPreview from reverting the preview
        /// when the drop-down closes, and the chosen colour is kept in colorTint.Tag.
        /// </summary>
        private void SetColorPickerState(object sender, EventArgs e)
        {
            isTintPicked = true;
            colorTint.Tag = colorTint.SelectedColor;
        }

        /// <summary>
        /// Closes the search form and then the replace form.
        /// </summary>
        private void CloseSearchForms(object sender, EventArgs e)
        {
            this.CloseSearchForm();
            this.CloseReplaceForm();
        }

        /// <summary>
        /// Loads a document from a file name carried as a string in the sender's CommandParameter.
        /// When there is none, the name comes from the open file dialog.
        /// </summary>
        private void OpenDocumentFile(object sender, EventArgs e)
        {
            if (!LicenseManager.IsBlocked)
            {
                return;
            }
            this.appMenuContainer.Expanded = false;
            // A sender that is not an ICommandSource, or whose parameter is not a string, takes
            // the dialog path.
            ICommandSource source = sender as ICommandSource;

            string fileName = "";

            if ((source != null) && (source.CommandParameter != null) && (source.CommandParameter as string != null))
            {
                fileName = Convert.ToString(source.CommandParameter);
            }
            else
            {
                // The limit check applies only to the dialog path. A file name from a command
                // parameter is loaded without it.
                if (LicenseManager.IsLimitReached()) return;

                // FileName is cleared before the dialog opens, so an empty name afterwards means
                // nothing was chosen. The DialogResult itself is not read.
                OpenFileDialog.FileName = "";
                OpenFileDialog.ShowDialog();
                if (OpenFileDialog.FileName == "")
                {
                    return;
                }

                fileName = OpenFileDialog.FileName;
            }

            this.LoadFile(fileName);
        }

        /// <summary>
        /// Saves according to the sender's CommandParameter: 0 saves the active document, 1 saves
        /// it under a new name and 2 saves every open document. Any other number does nothing. A
        /// sender without a parameter returns right after the application menu is collapsed.
        /// </summary>
        private void SaveDocuments(object sender, EventArgs e)
        {
            this.appMenuContainer.Expanded = false;
            ICommandSource source = sender as ICommandSource;
            if ((source == null) || (source.CommandParameter == null))
            {
                return;
            }
            frmDocument document;
            switch (Convert.ToInt32(source.CommandParameter))
            {
                case 0:
                    document = this.ActiveMdiChild as frmDocument;
                    if (document != null)
                    {
                        // A document with no file name is saved under a new name instead, as in
                        // case 2; that path logs its own success line.
                        if (document.FileName != "")
                        {
                            document.SaveFile();
                            AddLogEntry(LogMessageTypes.Success, string.Format(ResourceStrings.GetLocalizedString(52180), document.FileName));
                        }
                        else
                        {
                            this.SaveFileAs(document);
                        }
                    }
                    break;

                case 1:
                    document = this.ActiveMdiChild as frmDocument;
                    if (document != null)
                    {
                        this.SaveFileAs(document);
                    }
                    break;

                case 2:
                    // Save All is disabled while the loop runs. It is enabled again only when
                    // SaveFileAs for an unnamed document returns false, and otherwise it stays
                    // disabled after the loop.
                    btnMenuSaveAll.Enabled = false;
                    foreach (Form child in this.MdiChildren)
                    {
                        frmDocument childDocument = child as frmDocument;
                        if (childDocument == null)
                        {
                            continue;
                        }
                        // Unnamed documents need SaveFileAs to get a name. Named documents are
                        // saved in place and logged with message 52180.
                        if (childDocument.FileName == "")
                        {
                            if (!this.SaveFileAs(childDocument))
                            {
                                btnMenuSaveAll.Enabled = true;
                            }
                        }
                        else
                        {
                            childDocument.SaveFile();
                            AddLogEntry(LogMessageTypes.Success, string.Format(ResourceStrings.GetLocalizedString(52180), childDocument.FileName));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves a file to the top of the recent list or removes it from the list. Each entry whose
        /// Name equals name after ToLower on both sides is removed. Then, if add is true, a new
        /// entry made from name and text is inserted at index 0. Example: with entries B, A, C and
        /// name a, A is removed, and adding gives a, B, C. The menu is rebuilt in both cases.
        /// </summary>
        private void UpdateRecentDocument(string name, string text, bool add)
        {
            for (int index = 0; index < Options.Instance.Miscellaneous.FileList.Count; index++)
            {
                NamedTextPair entry = Options.Instance.Miscellaneous.FileList[index];
                if (entry.Name.ToLower() == name.ToLower())
                {
                    Options.Instance.Miscellaneous.FileList.RemoveAt(index);
                    // Stepping index back after RemoveAt checks again the entry that moved into
                    // the freed position. Without it, the second of two adjacent matches would be
                    // skipped.
                    index--;
                }
            }
            if (add)
            {
                Options.Instance.Miscellaneous.FileList.Insert(0, new NamedTextPair(name, text));
            }
            RebuildRecentDocumentItems();
        }

        /// <summary>
        /// Rewrites the label, target and enabled state of each recent-document menu item from
        /// FileList.
        /// </summary>
        private void RebuildRecentDocumentItems()
        {
            for (int index = 1; index < recentDocumentsContainer.SubItems.Count; index++)
            {
                // Each sub-item after slot 0 must be a ButtonItem, or the cast throws.
                ButtonItem item = (ButtonItem)recentDocumentsContainer.SubItems[index];
                // Slot 0 of recentDocumentsContainer is never touched, so menu slot n shows entry n - 1.
                // With 3 entries and 10 sub-items, slots 1 to 3 are filled and slots 4 to 9 are
                // blanked and disabled. Entries beyond the slot count are not shown.
                if (index < Options.Instance.Miscellaneous.FileList.Count + 1)
                {
                    NamedTextPair entry = Options.Instance.Miscellaneous.FileList[index - 1];
                    // Localized string 53027 is inserted before the last digit of the slot number,
                    // followed by string 53030 and the entry name. For slot 1 the label starts
                    // with 53027 then "1"; for slot 12 it starts with "1", then 53027, then "2".
                    // The entry's Text becomes the item's CommandParameter.
                    item.Text = string.Concat(index.ToString().Insert(index.ToString().Length - 1, ResourceStrings.GetLocalizedString(53027)), ResourceStrings.GetLocalizedString(53030), entry.Name);
                    item.CommandParameter = entry.Text;
                    item.Enabled = true;
                }
                else
                {
                    item.Text = "";
                    item.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Empties the recent document list, after asking for confirmation when warnings are turned
        /// on. Any result from the warning dialog other than OK leaves the list unchanged.
        /// </summary>
        private void ClearRecentDocuments(object sender, EventArgs e)
        {
            if (Options.Instance.Miscellaneous.ShowWarnings)
            {
                frmWarning warning = new frmWarning();
                try
                {
                    warning.ShowDialog();
                    if (warning.Result != DialogResult.OK)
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

            // Clearing the list to null relies on RebuildRecentDocumentItems and later readers of Entries
            // handling a null list. The menu is rebuilt so the now-empty slots are cleared and
            // disabled.
            Options.Instance.Miscellaneous.FileList = null;
            RebuildRecentDocumentItems();
        }

        /// <summary>
        /// Runs the help action named by the sender's CommandParameter, which must parse as a
        /// helpItems name. Enum.Parse here is case-sensitive. Any exception inside the try, such as
        /// an unknown or null name or a failing Process.Start, is swallowed, so the click does
        /// nothing.
        /// </summary>
        private void ShowHelpItem(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;
            string tag = source.CommandParameter as string;
            try
            {
                helpItems item = (helpItems)Enum.Parse(typeof(helpItems), tag);
                // The LinkLabel is used only as a holder for four localized link targets, indexed
                // 0 to 3. The help items map to them in the order WebsiteHelp, WebSiteSupport,
                // WebsiteVideos, WebsiteAffiliate, which is not the enum order.
                LinkLabel linkLabel1 = new LinkLabel();
                linkLabel1.Links.Add(0, 0, ResourceStrings.GetLocalizedString(53035));
                linkLabel1.Links.Add(1, 0, ResourceStrings.GetLocalizedString(2720));
                linkLabel1.Links.Add(2, 0, ResourceStrings.GetLocalizedString(53086));
                linkLabel1.Links.Add(3, 0, ResourceStrings.GetLocalizedString(53151));
                switch (item)
                {
                    case helpItems.WebsiteHelp:
                        {
                            // Process.Start on the link target opens it with the shell's default
                            // handler, for example the browser for a web address.
                            Process.Start(Convert.ToString(linkLabel1.Links[0].LinkData));
                            break;
                        }

                    case helpItems.WebSiteSupport:
                        {
                            Process.Start(Convert.ToString(linkLabel1.Links[1].LinkData));
                            break;
                        }
                    case helpItems.WebsiteVideos:
                        {
                            Process.Start(Convert.ToString(linkLabel1.Links[2].LinkData));
                            break;
                        }
                    case helpItems.WebsiteAffiliate:
                        {
                            Process.Start(Convert.ToString(linkLabel1.Links[3].LinkData));
                            break;
                        }

                    case helpItems.About:
                        {
                            frmAbout about = new frmAbout();
                            try
                            {
                                about.ShowDialog();
                            }
                            finally
                            {
                                if (about != null)
                                {
                                    about.Dispose();
                                }
                            }
                            break;
                        }
                    case helpItems.LicenseUnlock:
                        {
                            frmRegistration registration;
                            // RegistrationForm refers to the dialog only while it is open. It is
                            // set back to null after the dialog is disposed.
                            RegistrationForm = registration = new frmRegistration(this);
                            try
                            {
                                RegistrationForm.ShowDialog();
                            }
                            finally
                            {
                                if (registration != null)
                                {
                                    registration.Dispose();
                                }
                            }
                            RegistrationForm = null;
                            // The ribbon is bound again to the active document, or unbound if
                            // there is none, once the registration dialog has closed.
                            this.BindDocumentCommands(this.ActiveMdiChild as frmDocument);
                            break;
                        }
                    case helpItems.LicenseInfo:
                        {
                            frmLicenseDetails details = new frmLicenseDetails();
                            try
                            {
                                details.ShowDialog();
                            }
                            finally
                            {
                                if (details != null)
                                {
                                    details.Dispose();
                                }
                            }
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the active document's properties. Nothing happens when no frmDocument is active.
        /// </summary>
        private void ShowDocumentProperties(object sender, EventArgs e)
        {
            frmDocument m = this.ActiveMdiChild as frmDocument;
            if (m != null)
            {
                m.ShowProperties();
            }
        }

        /// <summary>
        /// Opens the active document's info view. Nothing happens when no frmDocument is active.
        /// </summary>
        private void ShowDocumentInfo(object sender, EventArgs e)
        {
            frmDocument m = this.ActiveMdiChild as frmDocument;
            if (m != null)
            {
                m.ShowInfo();
            }
        }

        /// <summary>
        /// Stores the auto spelling or auto synonym setting, then updates the sender's tooltip and
        /// marks every open document dirty. The sender must be both an ICommandSource and a
        /// ButtonItem whose CommandParameter is a string.
        /// </summary>
        private void ToggleAutoProofing(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;
            ButtonItem button = sender as ButtonItem;
            if ((source == null) || (button == null) || (source.CommandParameter as string == null))
            {
                return;
            }
            string parameter = Convert.ToString(source.CommandParameter);
            if (parameter != null)
            {
                // The parameter is compared with localized strings 5937 and 7811, so a button's
                // parameter must equal one of them in the current language. A parameter that
                // matches neither changes no option, but the tooltip is still updated and all
                // documents are still marked dirty.
                if (parameter == ResourceStrings.GetLocalizedString(5937))
                {
                    // The new value comes from the Checked state of btnAutoSpelling or
                    // btnAutoSynonyms, not from sender.
                    Options.Instance.Miscellaneous.AutoSpell = btnAutoSpelling.Checked;
                }
                else if (parameter == ResourceStrings.GetLocalizedString(7811))
                {
                    Options.Instance.Miscellaneous.AutoSynonym = btnAutoSynonyms.Checked;
                }
            }
            this.UpdateTooltip(sender);
            foreach (Form child in this.MdiChildren)
            {
                frmDocument document = child as frmDocument;
                if (document != null)
                {
                    document.SetDirty();
                }
            }
        }

        /// <summary>
        /// Collapses the application menu and asks the active document for its print preview.
        /// </summary>
        private void PrintPreviewDocument(object sender, EventArgs e)
        {
            this.appMenuContainer.Expanded = false;
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document != null)
            {
                document.PrintPreview();
            }
        }

        private void ShowPageSetup(object sender, EventArgs e)
        {
            PrintDialogs.PageSetup(this);
        }

        /// <summary>
        /// Prints the active document's current editor through a modal preview, starting from the
        /// stored printer settings. The settings are applied before the preview and read back after
        /// it. So margins, paper size, paper source and orientation changed in the preview are kept
        /// in Options for later print jobs.
        /// </summary>
        private void PrintDocumentCommand(object sender, EventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                return;
            }
            // The job prints document.ActiveEditor, so it covers whichever editor is showing when
            // the command runs.
            RichTextPrintDocument printDocument = new RichTextPrintDocument(document.ActiveEditor);
            try
            {
                printDocument.CopyPageSettings(Options.Instance.Printer.MarginTop, Options.Instance.Printer.MarginBottom, Options.Instance.Printer.MarginLeft, Options.Instance.Printer.MarginRight, Options.Instance.Printer.PaperSize, Options.Instance.Printer.PaperSource, Options.Instance.Printer.Landscape);
                printDocument.HeaderText = string.Format(ResourceStrings.GetLocalizedString(53212), document.Text);
                // The header formats message 53212 with the window title. The footer formats 53245
                // with today's short date and the current short time.
                printDocument.FooterText = string.Format(ResourceStrings.GetLocalizedString(53245), DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
                PrintPreviewForm preview = new PrintPreviewForm();
                try
                {
                    preview.Document = printDocument;
                    preview.ShowDialog(this);
                }
                finally
                {
                    if (preview != null)
                    {
                        preview.Dispose();
                    }
                }
                // The out overload writes the settings straight into the Options.Instance.Printer
                // fields. It runs only if the preview returns without an exception, though
                // printDocument is disposed either way.
                printDocument.CopyPageSettings(out Options.Instance.Printer.MarginTop, out Options.Instance.Printer.MarginBottom, out Options.Instance.Printer.MarginLeft, out Options.Instance.Printer.MarginRight, out Options.Instance.Printer.PaperSize, out Options.Instance.Printer.PaperSource, out Options.Instance.Printer.Landscape);
            }
            finally
            {
                if (printDocument != null)
                {
                    printDocument.Dispose();
                }
            }
        }
    }
}
