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
        private void HandleEditorKeyDown(object sender, KeyEventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                return;
            }
            // Ctrl+0 resets zoom on whichever editor is active. All the other shortcuts below are
            // handled only when the spin editor is the active one.
            if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.D0))
            {
                document.ActiveEditor.ZoomFactor = 1f;
                e.Handled = true;
            }
            else
            {
                // Returning here also skips the read-only Ctrl+Down check at the end, so synonyms
                // can only be shown from the spin editor.
                if (document.ActiveEditor != document.SpinEditor)
                {
                    return;
                }
                if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.Q))
                {
                    this.RefreshDocumentState();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.D))
                {
                    this.UpdateSentenceControls();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.T))
                {
                    this.UpdateParagraphControls();
                    e.Handled = true;
                }
                else if (e.Control && !e.Shift && e.Alt && (e.KeyCode == Keys.Right))
                {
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
            // Ctrl+Down only shows synonyms at the caret while the spin editor is read-only. In an
            // editable editor the key keeps its normal behaviour.
            if (!document.SpinEditor.ReadOnly)
            {
                return;
            }
            if (e.Control && !e.Shift && !e.Alt && (e.KeyCode == Keys.Down))
            {
                document.ShowContextMenu(document.SpinEditor.SelectionStart);
                e.Handled = true;
            }
        }

        private void CloseDocumentWindows(object sender, EventArgs e)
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

        private void NewDocument(object sender, EventArgs e)
        {
            // Collapses the application menu container before any further action, including the
            // early return.
            this.ItemContainer01.Expanded = false;
            if (LicenseManager.IsEnabled || !LicenseManager.IsLicensed)
            {
                return;
            }
            frmDocument document = new frmDocument(this, this.random);
            // The colouring option is read before Show, so the editor first appears with the
            // setting already applied.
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
            AddLogEntry(LogMessageTypes.Information, string.Format(ResourceStrings.GetLocalizedString(52980), document.Text));
        }

        private void RefreshActiveDocument(object sender, EventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document != null)
            {
                document.Refresh();
            }
            // Rebinding runs even when no document is active, which clears the ribbon commands
            // through the null branch.
            this.BindDocumentCommands(document);
        }

        /// <summary>
        /// Each read may start or advance the timer, so this property has side effects and is not a
        /// plain query. Once IsPaused is set it stays true for every later read, because nothing
        /// shown here clears it.
        /// </summary>
        private bool IsTrialExpired
        {
            get
            {
                if (IsPaused) return true;

                // A missing or stopped timer is replaced by a new running one, so the first read
                // starts the 60 second window.
                if (Stopwatch01 == null || Stopwatch01.IsRunning == false)
                {
                    Stopwatch01 = new Stopwatch();
                    Stopwatch01.Start();
                }

                // 60000 ms is 60 seconds. Past that the timer is stopped and dropped, and IsPaused
                // decides every later result.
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
        /// commands, while shared form commands such as Command09 and Command24 are bound to
        /// several buttons. The two branches are not exact mirrors, so a button added to one list
        /// usually needs adding to the other.
        /// </summary>
        internal void BindDocumentCommands(frmDocument document)
        {
            if (document == null)
            {
                ButtonItem10.Command = null;
                ButtonItem12.Command = null;
                ButtonItem11.Command = null;
                ButtonItem13.Command = null;
                ButtonItem09.Command = null;
                ButtonItem14.Command = null;
                ButtonItem47.Command = null;
                ButtonItem02.Command = null;
                ButtonItem15.Command = null;
                ButtonItem107.Command = null;
                ButtonItem108.Command = null;
                SliderItem.Command = null;
                ButtonItem22.Command = null;
                ButtonItem23.Command = null;
                ButtonItem24.Command = null;
                ButtonItem18.Command = null;
                ButtonItem19.Command = null;
                ButtonItem20.Command = null;
                ButtonItem21.Command = null;
                ButtonItem17.Command = null;
                ButtonItem16.Command = null;
                ButtonItem25.Command = null;
                ButtonItem26.Command = null;
                ButtonItem90.Command = null;
                ButtonItem94.Command = null;
                ButtonItem106.Command = null;
                ButtonItem50.Command = null;
                ButtonItem118.Command = null;
                ButtonItem49.Command = null;
                ButtonItem48.Command = null;
                ButtonItem89.Command = null;
                ButtonItem93.Command = null;
                ButtonItem06.Command = null;
                ButtonItem08.Command = null;
                ButtonX02.Command = null;
                ButtonX03.Command = null;
                ButtonX09.Command = null;
                ButtonItem51.Command = null;
                ButtonItem52.Command = null;
                ButtonItem53.Command = null;
                ButtonItem96.Command = null;
                ButtonItem97.Command = null;
                ButtonItem98.Command = null;
                ButtonItem105.Command = null;
                ButtonItem104.Command = null;
                ButtonItem118.Enabled = false;
                SliderItem.Command = null;
                ButtonItem99.Command = null;
                ButtonItem100.Command = null;
                ButtonItem120.Command = null;
                ButtonItem121.Command = null;
                ButtonItem101.Command = null;
                ButtonItem70.Command = null;
                ButtonItem78.Command = null;
                ButtonItem05.Command = null;
                ButtonItem72.Command = null;
                ButtonItem73.Command = null;
                ButtonItem03.Enabled = true;
                ButtonItem04.Enabled = true;
                ButtonItem07.Enabled = true;
                ButtonItem01.Enabled = true;
            }
            else
            {
                ButtonItem10.Command = document.docCommandCut;
                ButtonItem12.Command = document.docCommandCut;
                ButtonItem11.Command = document.docCommandCopy;
                ButtonItem13.Command = document.docCommandCopy;
                ButtonItem09.Command = document.docCommandPaste;
                ButtonItem14.Command = document.docCommandPaste;
                ButtonItem47.Command = document.docCommandSelectAll;
                ButtonItem02.Command = document.docCommandUndo;
                ButtonItem15.Command = document.docCommandRedo;
                ButtonItem107.Command = document.docCommandUndo;
                ButtonItem108.Command = document.docCommandRedo;
                ButtonItem22.Command = document.docCommandFontBold;
                ButtonItem23.Command = document.docCommandFontItalic;
                ButtonItem24.Command = document.docCommandFontUnderline;
                ButtonItem18.Command = document.docCommandAlignLeft;
                ButtonItem19.Command = document.docCommandAlignCenter;
                ButtonItem20.Command = document.docCommandAlignRight;
                ButtonItem21.Command = document.docCommandAlignJustify;
                ButtonItem17.Command = document.docCommandParaBullet;
                ButtonItem16.Command = document.docCommandParaNumberList;
                ButtonItem25.Command = document.docCommandParaUnindent;
                ButtonItem26.Command = document.docCommandParaIndent;
                ButtonItem90.Command = document.docCommandSpelling;
                ButtonItem94.Command = document.docCommandSynonyms;
                ButtonItem106.Command = document.docCommandHyperlink;
                ButtonItem50.Command = Command09;
                ButtonItem118.Command = Command09;
                ButtonItem49.Command = Command09;
                ButtonItem48.Command = Command09;
                ButtonItem89.Command = document.docCommandManualSpell;
                ButtonItem93.Command = document.docCommandManualSynonym;
                ButtonItem06.Command = Command07;
                ButtonItem08.Command = Command08;
                ButtonX02.Command = document.docCommandNext;
                ButtonX03.Command = document.docCommandPrevious;
                ButtonX09.Command = Command10;
                ButtonItem51.Command = document.docCommandEditor;
                ButtonItem52.Command = document.docCommandEditor;
                ButtonItem53.Command = document.docCommandEditor;
                ButtonItem96.Command = document.docCommandEditor;
                ButtonItem97.Command = document.docCommandEditor;
                ButtonItem98.Command = document.docCommandEditor;
                SliderItem.Command = document.docCommandZoom;
                ButtonItem99.Command = Command24;
                ButtonItem100.Command = Command24;
                ButtonItem120.Command = Command27;
                ButtonItem121.Command = Command27;
                ButtonItem101.Command = Command50;
                ButtonItem104.Command = Command25;
                ButtonItem105.Command = Command26;
                ButtonItem70.Command = Command37;
                ButtonItem78.Command = Command43;
                ButtonItem05.Command = Command42;
                ButtonItem72.Command = Command42;
                ButtonItem73.Command = Command39;
                ButtonItem08.Enabled = true;
                ButtonItem06.Enabled = true;
                ButtonItem118.Enabled = true;
            }

            // Buttons 31 to 44 are enabled only when they carry text. This runs whatever the
            // document state, so empty slots stay disabled.
            ButtonItem31.Enabled = !string.IsNullOrEmpty(ButtonItem31.Text);
            ButtonItem32.Enabled = !string.IsNullOrEmpty(ButtonItem32.Text);
            ButtonItem33.Enabled = !string.IsNullOrEmpty(ButtonItem33.Text);
            ButtonItem34.Enabled = !string.IsNullOrEmpty(ButtonItem34.Text);
            ButtonItem35.Enabled = !string.IsNullOrEmpty(ButtonItem35.Text);
            ButtonItem36.Enabled = !string.IsNullOrEmpty(ButtonItem36.Text);
            ButtonItem37.Enabled = !string.IsNullOrEmpty(ButtonItem37.Text);
            ButtonItem38.Enabled = !string.IsNullOrEmpty(ButtonItem38.Text);
            ButtonItem39.Enabled = !string.IsNullOrEmpty(ButtonItem39.Text);
            ButtonItem40.Enabled = !string.IsNullOrEmpty(ButtonItem40.Text);
            ButtonItem41.Enabled = !string.IsNullOrEmpty(ButtonItem41.Text);
            ButtonItem42.Enabled = !string.IsNullOrEmpty(ButtonItem42.Text);
            ButtonItem43.Enabled = !string.IsNullOrEmpty(ButtonItem43.Text);
            ButtonItem44.Enabled = !string.IsNullOrEmpty(ButtonItem44.Text);
            // Invalidating with true repaints the child controls as well, so the ribbon shows the
            // new enabled states straight away.
            this.Invalidate(true);
        }

        private void ResetColorPreview(object sender, EventArgs e)
        {
            // While the drop-down is open, the dirty flag is reset and the preview target is
            // captured. Once it closes without a selection (IsDirty still false), the preview
            // colour is cleared. A colour picked through SetColorPickerState is kept.
            if (ColorPickerDropDown01.Expanded)
            {
                IsDirty = false;
                DisplayStyle = ColorPreview.Target;
                return;
            }
            if (!IsDirty)
            {
                ThemeManager.SetAppStyles(DisplayStyle);
                ThemeManager.SetTintStyles(Color.Empty);
            }
        }

        private void HandleColorPreview(object sender, ColorPreviewEventArgs e)
        {
            ColorPreview.Show(e.Color);
        }

        private void SetColorPickerState(object sender, EventArgs e)
        {
            // Marks that a real selection happened, so closing the drop-down keeps the colour
            // instead of resetting the preview. The selection is also stored in Tag.
            IsDirty = true;
            ColorPickerDropDown01.Tag = ColorPickerDropDown01.SelectedColor;
        }

        private void RefreshViews(object sender, EventArgs e)
        {
            this.CloseSearchForm();
            this.CloseReplaceForm();
        }

        private void OpenDocumentFile(object sender, EventArgs e)
        {
            if (!LicenseManager.IsBlocked)
            {
                return;
            }
            this.ItemContainer01.Expanded = false;
            ICommandSource source = sender as ICommandSource;

            string fileName = "";

            // A string CommandParameter, for example from a recent-file entry, is opened directly
            // and skips both the limit check and the dialog.
            if ((source != null) && (source.CommandParameter != null) && (source.CommandParameter as string != null))
            {
                fileName = Convert.ToString(source.CommandParameter);
            }
            else
            {
                if (LicenseManager.IsLimitReached()) return;

                // The name is cleared first so that an empty name after the dialog means it was
                // cancelled.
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

        private void CloseDocumentCommand(object sender, EventArgs e)
        {
            this.ItemContainer01.Expanded = false;
            ICommandSource source = sender as ICommandSource;
            if ((source == null) || (source.CommandParameter == null))
            {
                return;
            }
            frmDocument document;
            // Parameter 0 saves the active document, 1 saves it under a new name, and 2 saves all
            // of them. Any other value does nothing. Convert.ToInt32 throws if the parameter
            // cannot be converted.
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
                    // The button is disabled for the whole save-all run and turned back on only if
                    // a save-as for an unnamed document returns false. Documents that already have
                    // a file name are saved without a prompt.
                    ButtonItem50.Enabled = false;
                    foreach (Form child in this.MdiChildren)
                    {
                        frmDocument childDocument = child as frmDocument;
                        if (childDocument == null)
                        {
                            continue;
                        }
                        if (childDocument.FileName == "")
                        {
                            if (!this.SaveFileAs(childDocument))
                            {
                                ButtonItem50.Enabled = true;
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
        /// Removes every entry whose name matches, adds one back when add is true, then redraws the
        /// snippet menu. Passing add as false acts as a delete.
        /// </summary>
        private void UpdateMiscellaneousEntry(string name, string text, bool add)
        {
            // The count is read again on every pass and the index is stepped back after each
            // removal, so adjacent duplicates are all removed. Names are compared
            // case-insensitively through ToLower, so "Intro" and "intro" count as the same entry.
            for (int index = 0; index < Options.Instance.Miscellaneous.FileList.Count; index++)
            {
                NamedTextPair entry = Options.Instance.Miscellaneous.FileList[index];
                if (entry.Name.ToLower() == name.ToLower())
                {
                    Options.Instance.Miscellaneous.FileList.RemoveAt(index);
                    index--;
                }
            }
            if (add)
            {
                // New or updated entries go to the front, so the latest one always takes menu slot
                // 1 after the rebuild.
                Options.Instance.Miscellaneous.FileList.Insert(0, new NamedTextPair(name, text));
            }
            RebuildMenuItems();
        }

        private void RebuildMenuItems()
        {
            // Every sub-item from index 1 on is cast to ButtonItem, so any other item type placed
            // in that container throws here.
            for (int index = 1; index < ItemContainer04.SubItems.Count; index++)
            {
                ButtonItem item = (ButtonItem)ItemContainer04.SubItems[index];
                // Slot 0 of ItemContainer04 is never touched, so menu slot n shows entry n - 1.
                // With 3 entries and 10 sub-items, slots 1 to 3 are filled and slots 4 to 9 are
                // blanked and disabled. Entries beyond the slot count are not shown.
                if (index < Options.Instance.Miscellaneous.FileList.Count + 1)
                {
                    NamedTextPair entry = Options.Instance.Miscellaneous.FileList[index - 1];
                    // The shown index is built by inserting the localized separator before the
                    // last digit of the number, so 1 becomes the separator followed by "1" and 12
                    // becomes "1", the separator, then "2". The entry name is appended after a
                    // second localized string.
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

        private void ResetWarnings(object sender, EventArgs e)
        {
            // The warning dialog is only shown while warnings are enabled. Any result other than
            // OK leaves the entries untouched. Returning from inside the try still runs the
            // finally, so the dialog is disposed either way.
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

            // Clearing the list to null relies on RebuildMenuItems and later readers of Entries
            // handling a null list. The menu is rebuilt so the now-empty slots are cleared and
            // disabled.
            Options.Instance.Miscellaneous.FileList = null;
            RebuildMenuItems();
        }

        private void ShowHelpItem(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;
            // A missing or non-ICommandSource sender causes an exception. Like an unknown tag, it
            // is swallowed by the empty catch below, so the click does nothing.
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
                            // The dialog is kept in RegistrationForm while open so other code can
                            // reach it. The field is reset afterwards, and the ribbon is rebound
                            // because registration may change which commands apply.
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

        private void ShowDocumentProperties(object sender, EventArgs e)
        {
            frmDocument m = this.ActiveMdiChild as frmDocument;
            if (m != null)
            {
                m.ShowProperties();
            }
        }

        private void ShowDocumentInfo(object sender, EventArgs e)
        {
            frmDocument m = this.ActiveMdiChild as frmDocument;
            if (m != null)
            {
                m.ShowInfo();
            }
        }

        private void ToggleAutoCorrect(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;
            ButtonItem button = sender as ButtonItem;
            // Only a ButtonItem with a string parameter passes. The parameter is matched against
            // two localized keys to decide which option follows the matching checked button.
            if ((source == null) || (button == null) || (source.CommandParameter as string == null))
            {
                return;
            }
            string parameter = Convert.ToString(source.CommandParameter);
            if (parameter != null)
            {
                if (parameter == ResourceStrings.GetLocalizedString(5937))
                {
                    Options.Instance.Miscellaneous.AutoSpell = ButtonItem88.Checked;
                }
                else if (parameter == ResourceStrings.GetLocalizedString(7811))
                {
                    Options.Instance.Miscellaneous.AutoSynonym = ButtonItem92.Checked;
                }
            }
            this.UpdateTooltip(sender);
            // Every open document is re-highlighted so the changed auto-spell or auto-synonym
            // setting takes effect at once.
            foreach (Form child in this.MdiChildren)
            {
                frmDocument document = child as frmDocument;
                if (document != null)
                {
                    document.SetDirty();
                }
            }
        }

        private void PrintPreviewDocument(object sender, EventArgs e)
        {
            this.ItemContainer01.Expanded = false;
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

        private void PrintDocumentCommand(object sender, EventArgs e)
        {
            frmDocument document = this.ActiveMdiChild as frmDocument;
            if (document == null)
            {
                return;
            }
            RichTextPrintDocument printDocument = new RichTextPrintDocument(document.ActiveEditor);
            try
            {
                // Printer options are copied into the print document before preview. Afterwards
                // the out overload writes back any margin, paper or orientation changes made in
                // the preview dialog.
                printDocument.CopyPageSettings(Options.Instance.Printer.MarginTop, Options.Instance.Printer.MarginBottom, Options.Instance.Printer.MarginLeft, Options.Instance.Printer.MarginRight, Options.Instance.Printer.PaperSize, Options.Instance.Printer.PaperSource, Options.Instance.Printer.Landscape);
                printDocument.HeaderText = string.Format(ResourceStrings.GetLocalizedString(53212), document.Text);
                // The footer holds the date and time when printing starts, in short local format.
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
