/*
 * Handles the ribbon commands on the main window that deal with settings, word density, search and
 * replace, thesaurus updates and the management dialogs. Most handlers read a control, write the
 * matching field of the shared Options.Instance, refresh that control's tooltip and, when the
 * change affects how text is shown, call SetDirty on the open documents. ApplyOptionsToControls
 * works the other way, pushing every stored setting back onto the controls; the reset command runs
 * it after RestoreDefaults. SearchForm and ReplaceForm are fields that hold at most one popup
 * each, and opening one closes the other. Update events drive the status-bar progress bar, the two
 * update buttons and the bottom-right notice popups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.Editors;
using TalvoDex.Logging;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
   public sealed partial class frmMain : Office2007RibbonForm
   {
      private void OnDensityReportClicked(object objSender, EventArgs evtArgs)
      {
         // Without an active document there is no text to measure, so nothing is computed and
         // nothing is logged.
         frmDocument objDoc = ActiveMdiChild as frmDocument;
         if (objDoc == null) return;

         // The minimum word length comes from the stored setting that OnDensityWordLengthChanged
         // writes, so a change in the combo takes effect on the next report.
         Dictionary<string, float> objWordCounts =
            TalvoDex.Spinning.SpinEngine.CalcWordDensity(objDoc.SpinEditor.Text,
                                        Options.Instance.Miscellaneous.DensityMinWordLength);

         List<KeyValuePair<string, Single>> objKeyValuePair =
            Sorting.ConvertToListByValue(objWordCounts);
         // The comparison puts objTwo before objOne, so the list runs from highest value to
         // lowest; for {"spin": 3.2, "text": 1.5}, "spin" becomes the first row.
         objKeyValuePair.Sort(
            delegate(KeyValuePair<string, float> objOne, KeyValuePair<string, float> objTwo)
               { return objTwo.Value.CompareTo(objOne.Value); });
         gridDensity.DataSource = Collections.ToDataTable(objKeyValuePair, null);

         // The check keeps the format assignment from failing when the table has only one column;
         // column 1 holds the density values.
         if (gridDensity.Columns.Count > 1)
            gridDensity.Columns[1].DefaultCellStyle.Format = Strings.DensityFormat;
         AddLogEntry(LogMessageTypes.Information,
                          string.Format(Strings.DensityCalculated, objDoc.Text));
      }

      private void OnResultGridCellClick(object objSender, DataGridViewCellEventArgs evtArgs)
      {
         int iColumnIndex = evtArgs.ColumnIndex;
         // Only column 0 (the word) starts a replace, and row -1 (the header row) is skipped.
         if (iColumnIndex != 0) return;
         int iRowIndex = evtArgs.RowIndex;
         if (iRowIndex < 0) return;
         // When the Replace button is disabled, clicking a word does nothing, the same as the
         // button itself.
         if (!btnReplace.Enabled) return;

         // The replace popup must exist before SetSearchText is called; OnReplaceClicked creates
         // it if none is open and leaves an open one alone, so a second click only changes the
         // search text.
         OnReplaceClicked(btnReplace, EventArgs.Empty);

         ReplaceForm.SetSearchText(
            gridDensity[evtArgs.ColumnIndex, evtArgs.RowIndex].Value.ToString());
      }

      private void OnDocsMenuExpandChange(object objSender, EventArgs evtArgs)
      {
         btnPopupSelectAll.Visible = true;
      }

      private void OnResetWorkspaceClicked(object objSender, EventArgs evtArgs)
      {
         // The confirmation is asked only while warnings are turned on; otherwise the reset runs
         // at once.
         if (Options.Instance.Miscellaneous.ShowWarnings)
         {
            frmWarning objWarningFrm = new frmWarning();
            try
            {
               objWarningFrm.ShowDialog();
               // Returning from inside the try still runs the finally, so the warning form is
               // disposed whether or not the reset goes ahead.
               if (objWarningFrm.DialogResult != DialogResult.OK) return;
            }
            finally
            {
               if (objWarningFrm != null)
                  objWarningFrm.Dispose();
            }
         }
         foreach (var objMdiChild in MdiChildren)
            if (objMdiChild as frmDocument != null)
               ((frmDocument) objMdiChild).SetDirty();
         // The defaults have to be restored before the layouts and controls below are read from
         // Options, or they would get the old values back.
         Options.Instance.RestoreDefaults();
         RibbonControl.QatLayout = Options.Instance.GUI.QATLayout;
         DotNetBarManager.LayoutDefinition = Options.Instance.GUI.BarLayout;

         frmDocument objDoc = ActiveMdiChild as frmDocument;
         // Only the active document has its zoom reapplied.
         if (objDoc != null) objDoc.SetZoomFactor();
         ApplyOptionsToControls();
      }

      private void ApplyOptionsToControls()
      {
         // Color.Empty is passed when no tint is stored, which sets the tint styles with an empty
         // color.
         if (Options.Instance.GUI.HasTint)
            ThemeManager.SetTintStyles(Options.Instance.GUI.ColorTint);
         else
            ThemeManager.SetTintStyles(Color.Empty);
         ThemeManager.SetAppStyles(Options.Instance.GUI.Style);
         // Only the three Office 2010 styles map to a button; any other style leaves the three
         // check states as they were.
         switch (Options.Instance.GUI.Style)
         {
            case eStyle.Office2010Blue:
               btnStyleBlue.Checked = true;
               btnStyleSilver.Checked = false;
               btnStyleBlack.Checked = false;
               break;
            case eStyle.Office2010Silver:
               btnStyleBlue.Checked = false;
               btnStyleSilver.Checked = true;
               btnStyleBlack.Checked = false;
               break;
            case eStyle.Office2010Black:
               btnStyleBlue.Checked = false;
               btnStyleSilver.Checked = false;
               btnStyleBlack.Checked = true;
               break;
         }

         btnAutoSynonyms.Checked = Options.Instance.Miscellaneous.AutoSynonym;
         btnAutoSpelling.Checked = Options.Instance.Miscellaneous.AutoSpell;
         UpdateTooltip(btnAutoSynonyms);
         UpdateTooltip(btnAutoSpelling);

         // Each item whose text equals the stored font name is selected in turn, so the last match
         // wins and no match leaves the selection unchanged.
         foreach (ComboItem objItem in cboEditorFont.Items)
         {
            if (Options.Instance.Fonts.EditorFont.Name == objItem.Text)
               cboEditorFont.SelectedItem = objItem;
         }
         foreach (ComboItem objItem in cboEditorFontSize.Items)
         {
            // The size is matched by its default string form; a size of 10 gives "10" and selects
            // the item "10", while a size with no matching item selects nothing.
            if (Options.Instance.Fonts.EditorFont.Size.ToString() == objItem.Text)
               cboEditorFontSize.SelectedItem = objItem;
         }

         colorNormalText.SelectedColor = Options.Instance.Colors.NormalText;
         colorNoSynonym.SelectedColor = Options.Instance.Colors.NoSynonymFoundText;
         colorNoSpelling.SelectedColor = Options.Instance.Colors.NoSpellingFoundText;
         colorHtmlTag.SelectedColor = Options.Instance.Colors.HTMLTagText;
         colorSpinLevel1.SelectedColor = Options.Instance.Colors.SpinLevel1Text;
         colorSpinLevel2.SelectedColor = Options.Instance.Colors.SpinLevel2Text;
         colorSpinLevel3.SelectedColor = Options.Instance.Colors.SpinLevel3Text;
         colorSpinLevel4.SelectedColor = Options.Instance.Colors.SpinLevel4Text;
         colorTag.SelectedColor = Options.Instance.Colors.TagText;
         colorProtected.SelectedColor = Options.Instance.Colors.Protect;

         UpdateTooltip(colorNormalText);
         UpdateTooltip(colorNoSynonym);
         UpdateTooltip(colorNoSpelling);
         UpdateTooltip(colorHtmlTag);
         UpdateTooltip(colorSpinLevel1);
         UpdateTooltip(colorSpinLevel2);
         UpdateTooltip(colorSpinLevel3);
         UpdateTooltip(colorSpinLevel4);
         UpdateTooltip(colorTag);
         UpdateTooltip(colorProtected);

         foreach (ComboItem objItem in cboDensityWordLength.Items)
         {
            if (Options.Instance.Miscellaneous.DensityMinWordLength.ToString() == objItem.Text)
               cboDensityWordLength.SelectedItem = objItem;
         }

         btnShowQuality.Checked = Options.Instance.Miscellaneous.QuickSynShowQuality;
         btnShowFavorites.Checked = Options.Instance.Miscellaneous.QuickSynShowFav;
         btnSkipNonSynonyms.Checked = Options.Instance.Miscellaneous.SpinSkipNonSyn;
         btnShowWarnings.Checked = Options.Instance.Miscellaneous.ShowWarnings;
         btnAutoUpdates.Checked = Options.Instance.Miscellaneous.AutoUpdates;
         btnAutoLearn.Checked = Options.Instance.Miscellaneous.AutoLearn;
         btnShowProject.Checked = Options.Instance.Miscellaneous.ShowProjectOnForms;
         btnNoColoring.Checked = Options.Instance.Colors.DisableColoring;

         UpdateTooltip(btnShowQuality);
         UpdateTooltip(btnShowFavorites);
         UpdateTooltip(btnSkipNonSynonyms);
         UpdateTooltip(btnShowWarnings);
         UpdateTooltip(btnAutoUpdates);
         UpdateTooltip(btnAutoLearn);
         UpdateTooltip(btnShowProject);
         UpdateTooltip(btnNoColoring);
         // btnPreviewText and btnPreviewHtml get their tooltips refreshed here without their checked
         // state being set from the settings.
         UpdateTooltip(btnPreviewText);
         UpdateTooltip(btnPreviewHtml);

         // Every document is marked dirty because the colors, fonts and coloring switch above may
         // have changed.
         foreach (Form objMdiChild in MdiChildren)
            ((frmDocument) objMdiChild).SetDirty();

         // The list is rebuilt from the enum on every call, and clearing it first stops entries
         // being added twice.
         cboMinSpinQuality.Items.Clear();
         foreach (QualityRating eQualityRating in Enum.GetValues(typeof(QualityRating)))
         {
            // Enum values whose integer value is below 16 are left out of the list and so cannot
            // be chosen.
            if ((int)eQualityRating < 16) continue;
            int iIndex = cboMinSpinQuality.Items.Add(
               new ComboItem(string.Format(LocalizationHelper.Culture.Miscellaneous.QualityRatings,
                                           eQualityRating.ToString()),
                             eQualityRating.ToString()));
            // The item is selected when its value equals the stored minimum; if the stored value
            // is below 16 or matches no item, SelectedIndex stays -1 after the Clear.
            if ((int)eQualityRating == Options.Instance.Miscellaneous.MinSpinQuality)
               cboMinSpinQuality.SelectedIndex = iIndex;
         }

         // Both export buttons are usable only while at least one export profile exists.
         btnExportProject.Enabled = (Options.Instance.Export.Profiles.Count > 0);
         btnTaggingExportProject.Enabled = (Options.Instance.Export.Profiles.Count > 0);

         UpdateProjectAndQualityRating();
      }

      private void OnColorPicked(object objSender, EventArgs evtArgs)
      {
         ColorPickerDropDown cmdDropDown = objSender as ColorPickerDropDown;
         if (cmdDropDown == null) return;
         Color clrColor = cmdDropDown.SelectedColor;
         // An empty selection is ignored, so the stored color and the tooltip keep their previous
         // values.
         if (clrColor.IsEmpty) return;
         string strControl = cmdDropDown.Name;

         // The picker is identified by its control Name, which is compared with the Strings
         // constants; a name matching none of them only refreshes the tooltip.
         switch (strControl)
         {
            case Strings.ColorBoxNormalText:
               Options.Instance.Colors.NormalText = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxNoSynonym:
               Options.Instance.Colors.NoSynonymFoundText = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxNoSpelling:
               Options.Instance.Colors.NoSpellingFoundText = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxHtmlTag:
               Options.Instance.Colors.HTMLTagText = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxSpinLevel1:
               Options.Instance.Colors.SpinLevel1Text = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxSpinLevel2:
               Options.Instance.Colors.SpinLevel2Text = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxSpinLevel3:
               Options.Instance.Colors.SpinLevel3Text = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxSpinLevel4:
               Options.Instance.Colors.SpinLevel4Text = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxTag:
               Options.Instance.Colors.TagText = cmdDropDown.SelectedColor;
               break;
            case Strings.ColorBoxProtected:
               Options.Instance.Colors.Protect = cmdDropDown.SelectedColor;
               break;
         }
         UpdateTooltip(objSender);
      }

      private void OnDensityWordLengthChanged(object objSender, EventArgs evtArgs)
      {
         ComboBoxItem objBoxItem = objSender as ComboBoxItem;
         if (objBoxItem == null) return;
         if (objBoxItem.SelectedItem == null) return;
         try
         {
            // When the selected text is not a whole number, int.Parse throws and the empty catch
            // leaves the stored length unchanged.
            Options.Instance.Miscellaneous.DensityMinWordLength =
               int.Parse(objBoxItem.SelectedItem.ToString());
         }
         catch
         {
         }
      }

      private void OnFontChanged(object objSender, EventArgs evtArgs)
      {
         ComboBoxItem objBoxItem = objSender as ComboBoxItem;
         if (objBoxItem == null) return;
         if (objBoxItem.SelectedItem == null) return;
         try
         {
            // A font change keeps the current size and a size change keeps the current family; in
            // each case a new Font replaces the stored one.
            if (objBoxItem.Name == Strings.FontEditorFonts)
               Options.Instance.Fonts.EditorFont =
                  new Font(objBoxItem.SelectedItem.ToString(),
                           Options.Instance.Fonts.EditorFont.Size);

            else if (objBoxItem.Name == Strings.FontEditorFontsSize)
               Options.Instance.Fonts.EditorFont =
                  new Font(Options.Instance.Fonts.EditorFont.FontFamily,
                           int.Parse(objBoxItem.SelectedItem.ToString()));
         }
         catch
         {
         }
      }

      private void OnMinSpinQualityChanged(object objSender, EventArgs evtArgs)
      {
         ComboBoxItem objBoxItem = objSender as ComboBoxItem;
         if (objBoxItem == null) return;
         if (objBoxItem.SelectedItem == null) return;
         try
         {
            // The rating is parsed by enum name from the combo's Text; when that text is not a
            // QualityRating name, Enum.Parse throws and the catch skips the store, the refresh and
            // the redraw below.
            QualityRating eSelectedRating = (QualityRating)Enum.Parse(typeof(QualityRating), objBoxItem.Text);
            Options.Instance.Miscellaneous.MinSpinQuality = (int)eSelectedRating;

            UpdateProjectAndQualityRating();
            foreach (var objChild in MdiChildren)
               ((frmDocument)objChild).SetDirty();
         }
         catch
         {
         }
      }

      private void OnOptionToggled(object objSender, EventArgs evtArgs)
      {
         ICommandSource objCommandSource = objSender as ICommandSource;
         ButtonItem objButton = objSender as ButtonItem;
         // Both interfaces are needed: the command parameter says which setting to change and the
         // button supplies the Checked value.
         if (objCommandSource == null || objButton == null) return;
         if (objCommandSource.CommandParameter as string == null) return;

         // The stored setting is set to the button's Checked state rather than flipped, so the
         // button and Options cannot drift apart.
         bool bSetting = objButton.Checked;
         string strSetting = objCommandSource.CommandParameter.ToString();

         switch (strSetting)
         {
            case Strings.SettingsShowQuality:
               Options.Instance.Miscellaneous.QuickSynShowQuality = bSetting;
               // The quality and favourites switches change what the spinner lists contain, so
               // those lists are rebuilt; the other switches only store the value.
               BuildSpinners(true);
               break;
            case Strings.SettingsShowFavorites:
               Options.Instance.Miscellaneous.QuickSynShowFav = bSetting;
               BuildSpinners(true);
               break;
            case Strings.SettingsSkipNonSynonyms:
               Options.Instance.Miscellaneous.SpinSkipNonSyn = bSetting;
               break;
            case Strings.SettingsShowWarnings:
               Options.Instance.Miscellaneous.ShowWarnings = bSetting;
               break;
            case Strings.SettingsAutoUpdate:
               Options.Instance.Miscellaneous.AutoUpdates = bSetting;
               break;
            case Strings.SettingsAutolearn:
               Options.Instance.Miscellaneous.AutoLearn = bSetting;
               break;
            case Strings.SettingsShowProject:
               Options.Instance.Miscellaneous.ShowProjectOnForms = bSetting;
               break;
            case Strings.SettingsDisableColoring:
               // Coloring affects every open document, so each is marked dirty after the flag is
               // stored.
               Options.Instance.Colors.DisableColoring = bSetting;
               foreach (var objMdiChild in MdiChildren)
                  ((frmDocument)objMdiChild).SetDirty();
               break;
            default:
               break;
         }
         // The tooltip is refreshed even for an unknown parameter, which matches the default
         // branch that stores nothing.
         UpdateTooltip(objSender);
      }

      /// <summary>
      /// The tooltip text is built from the current state of the control; colors and buttons get
      /// new body text and any other component has its tooltip set back unchanged.
      /// </summary>
      private void UpdateTooltip(object objSender)
      {
         IComponent objComponent = objSender as IComponent;
         if (objComponent == null) return;

         SuperTooltipInfo objSuperTooltipInfo =
            SuperTooltip.GetSuperTooltip(objComponent);

         ColorPickerDropDown objColorComponent = objSender as ColorPickerDropDown;
         if (objColorComponent != null)
         {
            // The body reads ColorRGB, red, ColorHex, green, ColorHex, blue, ColorInfo, so (255,
            // 128, 0) gives ColorRGB "255" ColorHex "128" ColorHex "0" ColorInfo.
            objSuperTooltipInfo.BodyText = String.Concat(new object[]
               {
                  Strings.ColorRGB,
                  objColorComponent.SelectedColor.R,
                  Strings.ColorHex,
                  objColorComponent.SelectedColor.G,
                  Strings.ColorHex,
                  objColorComponent.SelectedColor.B,
                  Strings.ColorInfo
               });
         }
         else
         {
            ButtonItem objButton = objSender as ButtonItem;
            if (objButton != null)
            {
               // A checked button gets the Disable word and an unchecked one the Enable word, so
               // the tooltip names what the next click will do.
               objSuperTooltipInfo.BodyText = String.Concat(Strings.ClickItem,
                 (objButton.Checked ? Strings.Disable : Strings.Enable),
                 Strings.Item);
            }
         }
         SuperTooltip.SetSuperTooltip(objComponent, objSuperTooltipInfo);
      }

      private void OnRefreshDocumentsClicked(object objSender, EventArgs evtArgs)
      {
         // Non-document children are skipped; each document is marked dirty and the spinner lists
         // are rebuilt afterwards.
         foreach (Form objMdiChild in MdiChildren)
         {
            frmDocument objDoc = objMdiChild as frmDocument;
            if (objDoc == null) continue;
            objDoc.SetDirty();
         }
         BuildSpinners(true);
      }

      private void OnUpdateCompleted(object objSender, UpdateArgs objArgs)
      {
         // While the registration form exists, update events leave the progress bar, buttons and
         // log alone.
         if (RegistrationForm != null) return;
         ProgressBarItem.Visible = false;

         // The downloaded updates are applied here, and the returned statistics supply the count
         // in the log line.
         SCThesaurus.UpdateStatistics objStats = SCThesaurus.ApplyUpdates();
         AddLogEntry("Updates",
                                LogMessageTypes.Success,
                                String.Concat(Strings.UpdateSuccess, objStats.TotalUpdates, Strings.UpdateStats));
      }

      private void OnUpdateFailed(object objSender, UpdateArgs objArgs)
      {
         if (RegistrationForm != null) return;

         ProgressBarItem.Visible = false;
         // Both update buttons are enabled again so that the user can retry.
         btnGetUpdates.Enabled = true;
         btnUpdates.Enabled = true;

         frmUpdatesFailed objUpdateForm = new frmUpdatesFailed(this);
         Rectangle rctPosition = Bounds;
         // The popup is placed at the bottom-right corner of the main window; with Right 1200,
         // Bottom 800 and a 300 by 150 popup it goes to (900, 650).
         objUpdateForm.Location = new Point(rctPosition.Right - objUpdateForm.Width,
                                            rctPosition.Bottom - objUpdateForm.Height);
         objUpdateForm.TopMost = true;
         objUpdateForm.Visible = true;
         AddLogEntry("Updates",
                                LogMessageTypes.Error,
                                Strings.UpdateFail);
      }

      private void OnUpdateProgress(object objSender, ProgressArgs objArgs)
      {
         if (RegistrationForm != null) return;
         // The bar is shown the first time progress arrives, and the status bar is laid out again
         // so that it makes room for it.
         if (!ProgressBarItem.Visible)
         {
            ProgressBarItem.Visible = true;
            barStatus.RecalcLayout();
         }
         ProgressBarItem.Value = objArgs.PercentComplete;
      }

      private void OnUpdateCheckFinished(object objSender, UpdateArgs objArgs)
      {
         // If the buttons are already enabled, an earlier check has flagged updates, so the button
         // only pulses.
         if (btnUpdates.Enabled)
         {
            btnUpdates.Pulse(10);
         }
         else if (Options.Instance.Miscellaneous.AutoUpdates)
         {
            // With automatic updates on, the buttons are disabled only when a main thesaurus
            // exists; otherwise they are left as they are.
            if (SCThesaurus.IsValidSCThesaurus)
            {
               btnGetUpdates.Enabled = false;
               btnUpdates.Enabled = false;
            }
         }
         else
         {
            btnGetUpdates.Enabled = true;
            btnUpdates.Enabled = true;

            // With automatic updates off, the user is told through a notice popup at the window's
            // bottom-right corner; unlike the failure popup it is not kept on top.
            frmUpdatesAvailable objUpdateForm = new frmUpdatesAvailable(this);
            Rectangle rctPosition = Bounds;
            objUpdateForm.Location = new Point(rctPosition.Right - objUpdateForm.Width,
                                               rctPosition.Bottom - objUpdateForm.Height);
            objUpdateForm.NotifyOnly = true;
            objUpdateForm.TopMost = false;
            objUpdateForm.Visible = true;
         }
         AddLogEntry("Updates",
                                LogMessageTypes.Information,
                                Strings.UpdateResult);
      }

      private void OnGetUpdatesClicked(object objSender, EventArgs evtArgs)
      {
         // Without a main thesaurus the whole of it is downloaded, with the download shown;
         // otherwise only the updates are fetched.
         if (SCThesaurus.IsValidSCThesaurus)
         {
            SCThesaurus.GetUpdates();
            return;
         }
         // When the full download does not start, the progress dialog is not shown.
         if (!SCThesaurus.GetFullThesaurus()) return;
         frmDownloadThes frmDlg = new frmDownloadThes();
         try
         {
            frmDlg.ShowDialog(this);
         }
         finally
         {
            frmDlg.Dispose();
         }
      }

      private void HideUpdateNotices(object objSender, EventArgs evtArgs)
      {
         // The notices are hidden only while a main thesaurus exists, so a missing thesaurus keeps
         // the buttons available for the full download.
         if (SCThesaurus.IsValidSCThesaurus)
         {
            btnGetUpdates.Enabled = false;
            btnUpdates.Enabled = false;
         }
      }

      private void OnSpellManageClicked(object objSender, EventArgs evtArgs)
      {
         // The dialog is modal and is disposed in the finally even when ShowDialog throws.
         frmSpellManage frmDlg = new frmSpellManage();
         try
         {
            frmDlg.ShowDialog();
         }
         finally
         {
            if (frmDlg != null)
               frmDlg.Dispose();
         }
      }

      private void OnSynonymManageClicked(object objSender, EventArgs evtArgs)
      {
         // The manager takes the main window as an argument, unlike the spelling manager.
         frmSynManage frmDlg = new frmSynManage(this);
         try
         {
            frmDlg.ShowDialog();
         }
         finally
         {
            if (frmDlg != null)
               frmDlg.Dispose();
         }
      }

      private void OnMainWindowLoad(object objSender, EventArgs evtArgs)
      {
         // IsLoaded is set once the window has loaded and cleared when it starts to close.
         IsLoaded = true;
      }

      /// <summary>
      /// Clearing the flag when closing starts lets code that checks IsLoaded tell that the window
      /// is going away.
      /// </summary>
      private void OnMainWindowClosing(object objSender, EventArgs evtArgs)
      {
         IsLoaded = false;
      }

      private void OnProtectedWordsClicked(object objSender, EventArgs evtArgs)
      {
         frmProtectedWords frmDlg = new frmProtectedWords();
         try
         {
            frmDlg.ShowDialog();
         }
         finally
         {
            if (frmDlg != null)
               frmDlg.Dispose();
         }
         // Once the dialog closes, documents are marked dirty whatever the result, so
         // protected-word changes are shown.
         foreach (var objMdiChild in MdiChildren)
            if (objMdiChild as frmDocument != null)
               ((frmDocument) objMdiChild).SetDirty();
      }

      private void OnSearchClicked(object objSender, EventArgs evtArgs)
      {
         // A new search popup is made only when none is open or the old one was disposed; a click
         // while it is open does nothing.
         if (SearchForm == null || SearchForm.IsDisposed)
         {
            // Search and replace are never open at once: the replace popup is closed before the
            // search popup is shown.
            CloseReplaceForm();
            SearchForm = new frmSearch(this);
            Forms.ShowAsPopUp(SearchForm, objSender as BaseItem, true);
         }
      }

      private void CloseSearchForm()
      {
         if (SearchForm != null)
         {
            SearchForm.Close();
            SearchForm.Dispose();
            // The field is cleared after Close and Dispose so that the next search click creates a
            // fresh popup.
            SearchForm = null;
         }
      }

      private void OnReplaceClicked(object objSender, EventArgs evtArgs)
      {
         if (ReplaceForm == null || ReplaceForm.IsDisposed)
         {
            frmDocument objDoc = ActiveMdiChild as frmDocument;
            if (objDoc != null)
               objDoc.SpinEditor.SelectionLength = 0;
            CloseSearchForm();
            ReplaceForm = new frmReplace();
            // The popup is owned by the main window, whereas the search popup receives it through
            // its constructor.
            ReplaceForm.Owner = this;
            Forms.ShowAsPopUp(ReplaceForm, objSender as BaseItem, true);
         }
      }

      private void CloseReplaceForm()
      {
         if (ReplaceForm != null)
         {
            ReplaceForm.Close();
            ReplaceForm.Dispose();
            // Setting the field to null lets OnReplaceClicked create a new popup next time.
            ReplaceForm = null;
         }
      }

      private void OnTaggingImportClicked(object objSender, EventArgs evtArgs)
      {
         // The import dialog is modal and is disposed in the finally, as the other management
         // dialogs are.
         frmTaggingImport frmDlg = new frmTaggingImport();
         try
         {
            frmDlg.ShowDialog();
         }
         finally
         {
            if (frmDlg != null)
               frmDlg.Dispose();
         }
      }
   }
}
