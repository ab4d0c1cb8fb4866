using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using TalvoDex.Controls;
using TalvoDex.Support;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
  public sealed partial class frmMain
  {
    /// <summary>
    /// Builds the main window: the ribbon with its application menu, quick-access items and tabs,
    /// the docked panels (quick spin, synonyms, sentence and paragraph spinners, density, log), the
    /// status bar, the pop-up menus, and the commands and events that run the handlers.
    /// </summary>
    private void InitializeComponent()
    {
      Components = new Container();
      SuspendLayout();
      IsMdiContainer = true;

      // Commands shared by ribbon items, menus and panel buttons.
      Command01 = NewCommand(NewDocument);
      Command03 = NewCommand(OpenDocumentFile);
      Command04 = NewCommand(OnCloseAllDocuments);
      Command05 = NewCommand(ResetWarnings);
      Command06 = NewCommand(ShowHelpItem);
      Command07 = NewCommand(PrintPreviewDocument);
      Command08 = NewCommand(ShowDocumentProperties);
      Command09 = NewCommand(CloseDocumentCommand);
      Command10 = NewCommand(OnDensityReportClicked);
      Command11 = NewCommand(ToggleAutoCorrect);
      Command12 = NewCommand(ShowPageSetup);
      Command13 = NewCommand(OnOptionToggled);
      Command14 = NewCommand(OnResetWorkspaceClicked);
      Command15 = NewCommand(OnSpellManageClicked);
      Command16 = NewCommand(OnSynonymManageClicked);
      Command17 = NewCommand(OnProtectedWordsClicked);
      Command18 = NewCommand(null);
      Command19 = NewCommand(null);
      Command20 = NewCommand(null);
      Command21 = NewCommand(OnTaggingImportClicked);
      Command22 = NewCommand(OpenTaggingExport);
      Command23 = NewCommand(OpenTaggingManage);
      Command24 = NewCommand(OnFavoriteSynonymCommand);
      Command25 = NewCommand(OnSearchClicked);
      Command26 = NewCommand(OnReplaceClicked);
      Command27 = NewCommand(OnBestSynonymCommand);
      Command28 = NewCommand(null);
      Command29 = NewCommand(null);
      Command30 = NewCommand(null);
      Command31 = NewCommand(OpenSignatures);
      Command32 = NewCommand(OpenWordpressSite);
      Command33 = NewCommand(OpenWordpressSubmit);
      Command34 = NewCommand(ExportWithWarnings);
      Command35 = NewCommand(OpenExportProfile);
      Command36 = NewCommand(ActivateDocuments);
      Command37 = NewCommand(OpenExport);
      Command38 = NewCommand(OpenProjectNew);
      Command39 = NewCommand(ShowDocumentInfo);
      Command40 = NewCommand(OpenProjectManage);
      Command41 = NewCommand(OpenProjectSelect);
      Command42 = NewCommand(PrintDocumentCommand);
      Command43 = NewCommand(OpenCopyscape);
      Command44 = NewCommand(ToggleTextSelection);
      Command46 = NewCommand(null);
      Command47 = NewCommand(null);
      Command48 = NewCommand(null);
      Command49 = NewCommand(null);
      Command50 = NewCommand(CloseDocumentWindows);
      Command51 = NewCommand(UpdateViewModeItems);
      appCommandApplyUpdates = NewCommand(OnGetUpdatesClicked);
      appCommandNextDelimitedText = NewCommand(null);
      appCommandPreviousDelimitedText = NewCommand(null);

      // Ribbon, tabs, panels and bars.
      RibbonControl = new RibbonControl();
      StartButton = new Office2007StartButton(); QatCustomizeItem = new QatCustomizeItem(); StyleManager = new StyleManager(Components);
      RibbonTabHome = new RibbonTabItem(); RibbonTabView = new RibbonTabItem(); RibbonTabItem03 = new RibbonTabItem(); RibbonTabItem04 = new RibbonTabItem(); RibbonTabItem05 = new RibbonTabItem();
      RibbonPanelHome = new RibbonPanel(); RibbonPanelView = new RibbonPanel(); RibbonPanel03 = new RibbonPanel(); RibbonPanel04 = new RibbonPanel(); RibbonPanel05 = new RibbonPanel();
      RibbonTabItemGroup = new RibbonTabItemGroup(Components);
      RibbonBar01 = new RibbonBar(); RibbonBar02 = new RibbonBar(); RibbonBar03 = new RibbonBar(); RibbonBar04 = new RibbonBar(); RibbonBar05 = new RibbonBar(); RibbonBar06 = new RibbonBar();
      RibbonBar07 = new RibbonBar(); RibbonBar08 = new RibbonBar(); RibbonBar09 = new RibbonBar(); RibbonBar10 = new RibbonBar(); RibbonBar11 = new RibbonBar();
      RibbonBar12 = new RibbonBar(); RibbonBar13 = new RibbonBar(); RibbonBar14 = new RibbonBar(); RibbonBar15 = new RibbonBar(); RibbonBar16 = new RibbonBar();
      RibbonBar17 = new RibbonBar(); RibbonBar18 = new RibbonBar(); RibbonBar19 = new RibbonBar();
      ItemContainer01 = new ItemContainer(); ItemContainer04 = new ItemContainer();
      LabelItem01 = new LabelItem(); LabelItem02 = new LabelItem(); LabelItem03 = new LabelItem(); LabelItem04 = new LabelItem(); LabelItem05 = new LabelItem();
      LabelItem13 = new LabelItem(); LabelItem15 = new LabelItem(); LabelItem17 = new LabelItem(); ContextWordItem = new LabelItem();
      ColorPickerDropDown01 = new ColorPickerDropDown(); ColorPickerDropDown02 = new ColorPickerDropDown(); ColorPickerDropDown03 = new ColorPickerDropDown(); ColorPickerDropDown04 = new ColorPickerDropDown();
      ColorPickerDropDown05 = new ColorPickerDropDown(); ColorPickerDropDown06 = new ColorPickerDropDown(); ColorPickerDropDown07 = new ColorPickerDropDown(); ColorPickerDropDown08 = new ColorPickerDropDown();
      ColorPickerDropDown09 = new ColorPickerDropDown(); ColorPickerDropDown10 = new ColorPickerDropDown(); ColorPickerDropDown11 = new ColorPickerDropDown();
      ComboBoxItem01 = new ComboBoxItem(); ComboBoxItem02 = new ComboBoxItem(); ComboBoxItem03 = new ComboBoxItem(); ComboBoxItem04 = new ComboBoxItem();
      SliderItem = new SliderItem(); ProgressBarItem = new ProgressBarItem(); SuperTooltip = new SuperTooltip(Components);

      // Docking, status bar and pop-up menus.
      DotNetBarManager = new DotNetBarManager(Components);
      DockSite01 = new DockSite(); DockSite02 = new DockSite(); DockSite04 = new DockSite(); DockSite08 = new DockSite();
      Bar01 = new Bar(); Bar02 = new Bar(); Bar03 = new Bar(); Bar04 = new Bar(); ContextMenuBar = new ContextMenuBar();
      PanelDockContainer01 = new PanelDockContainer(); PanelDockContainer02 = new PanelDockContainer(); PanelDockContainer03 = new PanelDockContainer();
      PanelDockContainer04 = new PanelDockContainer(); PanelDockContainer05 = new PanelDockContainer(); PanelDockContainer06 = new PanelDockContainer();
      DockContainerItem01 = new DockContainerItem(); DockContainerItem02 = new DockContainerItem(); DockContainerItem03 = new DockContainerItem();
      DockContainerItem04 = new DockContainerItem(); DockContainerItem05 = new DockContainerItem(); DockContainerItem06 = new DockContainerItem();
      TabStrip = new TabStrip(); OpenFileDialog = new OpenFileDialog(); SaveFileDialog = new SaveFileDialog(); PictureBox = new PictureBox();

      // Panel controls.
      ButtonX01 = new ButtonX(); ButtonX02 = new ButtonX(); ButtonX03 = new ButtonX(); ApplyButton = new ButtonX(); ButtonX05 = new ButtonX(); ButtonX06 = new ButtonX();
      AddButton = new ButtonX(); ButtonX08 = new ButtonX(); ButtonX09 = new ButtonX(); ButtonX10 = new ButtonX(); ButtonX11 = new ButtonX(); AddSynonymButton = new ButtonX();
      ButtonX15 = new ButtonX(); ButtonX16 = new ButtonX(); ButtonX17 = new ButtonX(); ButtonX18 = new ButtonX(); ButtonX19 = new ButtonX(); ButtonX20 = new ButtonX();
      AddParagraphSynonymButton = new ButtonX(); ButtonX22 = new ButtonX(); ButtonX23 = new ButtonX();
      FilterTextBox = new TextBoxX(); replaceTextBox = new TextBoxX(); ParagraphTextBox = new TextBoxX();
      ContextLabel = new Label(); Label02 = new Label(); Label03 = new Label();
      ListBoxX01 = new ListBoxX(); ListBoxX02 = new ListBoxX(); ListBoxX03 = new ListBoxX();
      DataGridView01 = new DataGridView(); DataGridViewX = new DataGridViewX();
      ImageColumn = new DataGridViewImageColumn(); TextColumn01 = new DataGridViewTextBoxColumn(); TextColumn02 = new DataGridViewTextBoxColumn(); TextColumn03 = new DataGridViewTextBoxColumn();

      // Application menu: new, open, save, print, the recent documents, clearing them.
      ButtonItem03 = NewButton("New", Command01, null); ButtonItem04 = NewButton("Open...", Command03, null);
      ButtonItem49 = NewButton("Save", Command09, 0); ButtonItem118 = NewButton("Save As...", Command09, 1); ButtonItem50 = NewButton("Save All", Command09, 2);
      ButtonItem05 = NewButton("Print...", Command42, null); ButtonItem06 = NewButton("Print Preview", Command07, null); ButtonItem07 = NewButton("Page Setup...", Command12, null);
      ButtonItem08 = NewButton("Properties", Command08, null); ButtonItem46 = NewButton("Refresh Documents", Command04, null); ButtonItem45 = NewButton("Clear Recent Documents", Command05, null);
      LabelItem01.Text = "Recent Documents";
      ItemContainer04.SubItems.Add(LabelItem01);
      ButtonItem31 = NewButton("", Command03, null); ButtonItem32 = NewButton("", Command03, null); ButtonItem33 = NewButton("", Command03, null); ButtonItem34 = NewButton("", Command03, null);
      ButtonItem35 = NewButton("", Command03, null); ButtonItem36 = NewButton("", Command03, null); ButtonItem37 = NewButton("", Command03, null); ButtonItem38 = NewButton("", Command03, null);
      ButtonItem39 = NewButton("", Command03, null); ButtonItem40 = NewButton("", Command03, null); ButtonItem41 = NewButton("", Command03, null); ButtonItem42 = NewButton("", Command03, null);
      ButtonItem43 = NewButton("", Command03, null); ButtonItem44 = NewButton("", Command03, null);
      ItemContainer04.SubItems.AddRange(new BaseItem[] { ButtonItem31, ButtonItem32, ButtonItem33, ButtonItem34, ButtonItem35, ButtonItem36, ButtonItem37, ButtonItem38, ButtonItem39, ButtonItem40, ButtonItem41, ButtonItem42, ButtonItem43, ButtonItem44 });
      ItemContainer01.SubItems.AddRange(new BaseItem[] { ButtonItem03, ButtonItem04, ButtonItem49, ButtonItem118, ButtonItem50, ButtonItem05, ButtonItem06, ButtonItem07, ButtonItem08, ButtonItem46, ItemContainer04, ButtonItem45 });
      ItemContainer04.BeginGroup = true; ButtonItem45.BeginGroup = true; ButtonItem05.BeginGroup = true;
      StartButton.Text = "File";
      StartButton.SubItems.Add(ItemContainer01);

      // Quick-access items: new, save, undo, redo.
      ButtonItem01 = NewButton("New", Command01, null); ButtonItem48 = NewButton("Save", Command09, 0); ButtonItem02 = NewButton("Undo", null, null); ButtonItem15 = NewButton("Redo", null, null);
      ButtonItem01.Name = "ButtonItem01"; ButtonItem48.Name = "ButtonItem48"; ButtonItem02.Name = "ButtonItem02"; ButtonItem15.Name = "ButtonItem15";
      RibbonControl.QuickToolbarItems.AddRange(new BaseItem[] { ButtonItem01, ButtonItem48, ButtonItem02, ButtonItem15, QatCustomizeItem });

      // Home tab: clipboard, editing, formatting, proofing, spinning and view modes.
      ButtonItem09 = NewButton("Paste", null, null); ButtonItem10 = NewButton("Cut", null, null); ButtonItem11 = NewButton("Copy", null, null);
      AddBar(RibbonPanelHome, RibbonBar01, "Clipboard", ButtonItem09, ButtonItem10, ButtonItem11);
      ButtonItem107 = NewButton("Undo", null, null); ButtonItem108 = NewButton("Redo", null, null); ButtonItem104 = NewButton("Find", Command25, null);
      ButtonItem105 = NewButton("Replace", Command26, null); ButtonItem106 = NewButton("Hyperlink", null, null);
      AddBar(RibbonPanelHome, RibbonBar16, "Editing", ButtonItem107, ButtonItem108, ButtonItem104, ButtonItem105, ButtonItem106);
      ButtonItem22 = NewButton("B", null, null); ButtonItem23 = NewButton("I", null, null); ButtonItem24 = NewButton("U", null, null);
      ButtonItem18 = NewButton("Left", null, null); ButtonItem19 = NewButton("Center", null, null); ButtonItem20 = NewButton("Right", null, null); ButtonItem21 = NewButton("Justify", null, null);
      ButtonItem17 = NewButton("Bullets", null, null); ButtonItem16 = NewButton("Numbering", null, null); ButtonItem25 = NewButton("Outdent", null, null); ButtonItem26 = NewButton("Indent", null, null);
      AddBar(RibbonPanelHome, RibbonBar02, "Format", ButtonItem22, ButtonItem23, ButtonItem24, ButtonItem18, ButtonItem19, ButtonItem20, ButtonItem21, ButtonItem17, ButtonItem16, ButtonItem25, ButtonItem26);
      ButtonItem88 = NewButton("Auto Spelling", Command11, ResourceStrings.GetLocalizedString(5937)); ButtonItem89 = NewButton("Check Word", null, null); ButtonItem90 = NewButton("Spelling", null, null);
      ButtonItem91 = NewButton("Dictionary", Command15, null); ButtonItem92 = NewButton("Auto Synonyms", Command11, ResourceStrings.GetLocalizedString(7811)); ButtonItem93 = NewButton("Synonym Word", null, null);
      ButtonItem94 = NewButton("Synonyms", null, null); ButtonItem87 = NewButton("Protected Words", Command17, null); ButtonItem95 = NewButton("Get Updates", appCommandApplyUpdates, null);
      ButtonItem88.AutoCheckOnClick = true; ButtonItem92.AutoCheckOnClick = true;
      AddBar(RibbonPanelHome, RibbonBar13, "Proofing", ButtonItem88, ButtonItem89, ButtonItem90, ButtonItem91, ButtonItem92, ButtonItem93, ButtonItem94, ButtonItem87, ButtonItem95);
      ButtonItem99 = NewButton("Favorites", Command24, bool.TrueString); ButtonItem100 = NewButton("Favorites (All)", Command24, bool.FalseString);
      ButtonItem120 = NewButton("Best", Command27, bool.TrueString); ButtonItem121 = NewButton("Best (All)", Command27, bool.FalseString);
      ButtonItem101 = NewButton("Multi Synonyms", Command50, null); ButtonItem102 = NewButton("Spin Document", Command36, false); ButtonItem109 = NewButton("Mark Synonyms", Command44, null);
      ButtonItem103 = NewButton("Updates", appCommandApplyUpdates, null);
      ButtonItem101.AutoCheckOnClick = true;
      AddBar(RibbonPanelHome, RibbonBar15, "Spin", ButtonItem99, ButtonItem100, ButtonItem120, ButtonItem121, ButtonItem101, ButtonItem102, ButtonItem109, ButtonItem103);
      ButtonItem96 = NewButton("Editor", null, "SpinEditor"); ButtonItem97 = NewButton("Original", null, "OriginalView"); ButtonItem98 = NewButton("Spun", null, "SpinView");
      ButtonItem96.Checked = true;
      AddBar(RibbonPanelHome, RibbonBar14, "View", ButtonItem96, ButtonItem97, ButtonItem98);

      // View tab: editor font, syntax colours, colour style.
      ComboBoxItem01.Name = Strings.FontEditorFonts; ComboBoxItem02.Name = Strings.FontEditorFontsSize; ComboBoxItem03.Name = "ComboBoxItem03"; ComboBoxItem04.Name = "ComboBoxItem04";
      foreach (FontFamily family in FontFamily.Families)
        ComboBoxItem01.Items.Add(new ComboItem(family.Name, family.Name));
      foreach (int size in new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20 })
        ComboBoxItem02.Items.Add(new ComboItem(size.ToString(), size.ToString()));
      AddBar(RibbonPanelView, RibbonBar05, "Editor Font", ComboBoxItem01, ComboBoxItem02);
      ComboBoxItem01.SelectedIndexChanged += new EventHandler(OnFontChanged);
      ComboBoxItem02.SelectedIndexChanged += new EventHandler(OnFontChanged);
      ColorPickerDropDown09.Name = Strings.ColorBoxColorDefault; ColorPickerDropDown02.Name = Strings.ColorBoxPunctuation; ColorPickerDropDown03.Name = Strings.ColorBoxBrackets;
      ColorPickerDropDown04.Name = Strings.ColorBoxCharacters; ColorPickerDropDown05.Name = Strings.ColorBoxPlaceholders; ColorPickerDropDown06.Name = Strings.ColorBoxConditionals;
      ColorPickerDropDown07.Name = Strings.ColorBoxMarkup; ColorPickerDropDown08.Name = Strings.ColorBoxPragma; ColorPickerDropDown10.Name = Strings.ColorBoxComment;
      ColorPickerDropDown11.Name = Strings.ColorBoxCustom;
      ColorPickerDropDown09.Text = "Normal"; ColorPickerDropDown02.Text = "No Synonym"; ColorPickerDropDown03.Text = "No Spelling"; ColorPickerDropDown04.Text = "HTML";
      ColorPickerDropDown05.Text = "Level 1"; ColorPickerDropDown06.Text = "Level 2"; ColorPickerDropDown07.Text = "Level 3"; ColorPickerDropDown08.Text = "Level 4";
      ColorPickerDropDown10.Text = "Tag"; ColorPickerDropDown11.Text = "Protected";
      foreach (ColorPickerDropDown picker in new ColorPickerDropDown[] { ColorPickerDropDown09, ColorPickerDropDown02, ColorPickerDropDown03, ColorPickerDropDown04, ColorPickerDropDown05,
        ColorPickerDropDown06, ColorPickerDropDown07, ColorPickerDropDown08, ColorPickerDropDown10, ColorPickerDropDown11 })
        picker.SelectedColorChanged += new EventHandler(OnColorPicked);
      AddBar(RibbonPanelView, RibbonBar04, "Colors", ColorPickerDropDown09, ColorPickerDropDown02, ColorPickerDropDown03, ColorPickerDropDown04, ColorPickerDropDown05,
        ColorPickerDropDown06, ColorPickerDropDown07, ColorPickerDropDown08, ColorPickerDropDown10, ColorPickerDropDown11);
      ButtonItem28 = NewButton("Blue", null, null); ButtonItem29 = NewButton("Silver", null, null); ButtonItem30 = NewButton("Black", null, null);
      ColorPickerDropDown01.Text = "Tint";
      ColorPickerDropDown01.ColorPreview += new EventHandler<ColorPreviewEventArgs>(HandleColorPreview);
      ColorPickerDropDown01.ExpandChange += new EventHandler(ResetColorPreview);
      ColorPickerDropDown01.SelectedColorChanged += new EventHandler(SetColorPickerState);
      AddBar(RibbonPanelView, RibbonBar03, "Style", ButtonItem28, ButtonItem29, ButtonItem30, ColorPickerDropDown01);

      // Tools tab: tagging, spinning, export, publishing, plagiarism, projects.
      ButtonItem66 = NewButton("Tagging Import", Command21, null); ButtonItem67 = NewButton("Tagging Export", Command22, null); ButtonItem68 = NewButton("Export Project", Command34, null);
      AddBar(RibbonPanel03, RibbonBar08, "Tagging", ButtonItem66, ButtonItem67, ButtonItem68);
      ButtonItem69 = NewButton("Spin All", Command36, true);
      AddBar(RibbonPanel03, RibbonBar09, "Spin", ButtonItem69);
      ButtonItem70 = NewButton("Export", Command37, null); ButtonItem71 = NewButton("Export Profiles", Command35, null);
      AddBar(RibbonPanel03, RibbonBar10, "Export", ButtonItem70, ButtonItem71);
      ButtonItem72 = NewButton("Print", Command42, null); ButtonItem73 = NewButton("Info", Command39, null); ButtonItem74 = NewButton("WordPress Sites", Command32, null);
      ButtonItem76 = NewButton("Post to WordPress", Command33, null); ButtonItem75 = NewButton("Export Project", Command34, null);
      AddBar(RibbonPanel03, RibbonBar11, "Publish", ButtonItem72, ButtonItem73, ButtonItem74, ButtonItem76, ButtonItem75);
      ButtonItem78 = NewButton("Copyscape", Command43, null);
      AddBar(RibbonPanel03, RibbonBar12, "Plagiarism", ButtonItem78);
      ButtonItem111 = NewButton("New Project", Command38, null); ButtonItem112 = NewButton("Manage Projects", Command40, null); ButtonItem113 = NewButton("Select Project", Command41, null);
      ButtonItem114 = NewButton("Tags", Command23, null); ButtonItem115 = NewButton("Signatures", Command31, null); ButtonItem110 = NewButton("Synonym Manager", Command16, null);
      AddBar(RibbonPanel03, RibbonBar18, "Projects", ButtonItem111, ButtonItem112, ButtonItem113, ButtonItem114, ButtonItem115, ButtonItem110);

      // Options tab: quick synonym options, spinning options, general options.
      ButtonItem58 = Toggle("Show Quality", Strings.SettingsAutoChecked); ButtonItem59 = Toggle("Show Favorites", Strings.SettingsAutoFavorites);
      ButtonItem60 = Toggle("Skip Non-Synonyms", Strings.SettingsSkipSelectedWords);
      AddBar(RibbonPanel04, RibbonBar06, "Quick Synonyms", ButtonItem58, ButtonItem59, ButtonItem60);
      foreach (int length in new int[] { 2, 3, 4, 5, 6, 7 })
        ComboBoxItem03.Items.Add(new ComboItem(length.ToString(), length.ToString()));
      ButtonItem61 = Toggle("Show Warnings", Strings.SettingsShowWarningsOnClose);
      AddBar(RibbonPanel04, RibbonBar07, "Spinning", ComboBoxItem03, ComboBoxItem04, ButtonItem61);
      ComboBoxItem03.SelectedIndexChanged += new EventHandler(OnDensityWordLengthChanged);
      ComboBoxItem04.SelectedIndexChanged += new EventHandler(OnMinSpinQualityChanged);
      ButtonItem62 = Toggle("Auto Updates", Strings.SettingsAutoUpdate); ButtonItem79 = Toggle("Auto Learn", Strings.SettingsAutolearn);
      ButtonItem116 = Toggle("Show Project", Strings.SettingsShowProject); ButtonItem119 = Toggle("No Coloring", Strings.SettingsColoring);
      ButtonItem117 = NewButton("Reset Workspace", Command14, null);
      AddBar(RibbonPanel04, RibbonBar17, "General", ButtonItem62, ButtonItem79, ButtonItem116, ButtonItem119, ButtonItem117);

      // Preview tab, shown with the preview views.
      ButtonItem122 = NewButton("Text", Command51, ResourceStrings.GetLocalizedString(29572)); ButtonItem123 = NewButton("HTML", Command51, ResourceStrings.GetLocalizedString(29829));
      ButtonItem124 = NewButton("Browser", Command51, ResourceStrings.GetLocalizedString(30071));
      AddBar(RibbonPanel05, RibbonBar19, "Preview Format", ButtonItem122, ButtonItem123, ButtonItem124);
      RibbonTabItem05.Group = RibbonTabItemGroup;
      RibbonTabItemGroup.Visible = false;

      // Help menu on the tab strip.
      ButtonItem54 = NewButton("Help", null, null);
      ButtonItem80 = NewButton("Help", Command06, "WebsiteHelp"); ButtonItem81 = NewButton("Videos", Command06, "WebsiteVideos"); ButtonItem82 = NewButton("Support", Command06, "WebSiteSupport");
      ButtonItem83 = NewButton("Affiliates", Command06, "WebsiteAffiliate"); ButtonItem84 = NewButton("Register...", Command06, "LicenseUnlock");
      ButtonItem85 = NewButton("License Details...", Command06, "LicenseInfo"); ButtonItem86 = NewButton("About...", Command06, "About");
      ButtonItem54.SubItems.AddRange(new BaseItem[] { ButtonItem80, ButtonItem81, ButtonItem82, ButtonItem83, ButtonItem84, ButtonItem85, ButtonItem86 });

      Tab(RibbonTabHome, RibbonPanelHome, "Home"); Tab(RibbonTabView, RibbonPanelView, "View"); Tab(RibbonTabItem03, RibbonPanel03, "Tools");
      Tab(RibbonTabItem04, RibbonPanel04, "Options"); Tab(RibbonTabItem05, RibbonPanel05, "Preview");
      RibbonControl.Items.AddRange(new BaseItem[] { StartButton, RibbonTabHome, RibbonTabView, RibbonTabItem03, RibbonTabItem04, RibbonTabItem05, ButtonItem54 });
      RibbonControl.Name = "RibbonControl";

      // Pop-up menus: document context menu, quick spin row menu, synonym list menu.
      ButtonItem12 = NewButton("Cut", null, null); ButtonItem13 = NewButton("Copy", null, null); ButtonItem14 = NewButton("Paste", null, null); ButtonItem47 = NewButton("Select All", null, null);
      LabelItem02.Visible = false;
      LabelItem02.Click += new EventHandler(HandleNoOp);
      popupDocsMenu = NewButton("Document", null, null);
      popupDocsMenu.SubItems.AddRange(new BaseItem[] { LabelItem02, ButtonItem47, ButtonItem12, ButtonItem13, ButtonItem14 });
      popupDocsMenu.ExpandChange += new EventHandler(OnSidebarToggled);
      ButtonItem56 = NewButton("Add to Favorites", Command18, "btnSetLearnTypeSimilarConcepts"); ButtonItem57 = NewButton("Add as Synonym", Command18, "btnSetLearnTypeExactWord");
      ButtonItem77 = NewButton("Replace Learned Word", Command18, "btnRemoveLearnedWord");
      ButtonItem55 = NewButton("Quick Spin", null, null);
      ButtonItem55.SubItems.AddRange(new BaseItem[] { ContextWordItem, ButtonItem56, ButtonItem57, ButtonItem77 });
      LabelItem13.Name = ResourceStrings.GetLocalizedString(43983);
      ButtonItem64 = NewButton("Find", Command30, null); ButtonItem65 = NewButton("Remove", Command29, null);
      ButtonItem63 = NewButton("Synonyms", null, null);
      ButtonItem63.SubItems.AddRange(new BaseItem[] { LabelItem13, ButtonItem64, ButtonItem65 });
      ContextMenuBar.Items.AddRange(new BaseItem[] { popupDocsMenu, ButtonItem55, ButtonItem63 });

      // Status bar: position, counts, spin, progress, project, trial, view modes, zoom.
      ButtonItem51 = NewButton("Editor", null, "SpinEditor"); ButtonItem52 = NewButton("Original", null, "OriginalView"); ButtonItem53 = NewButton("Spun", null, "SpinView");
      ButtonItem51.Checked = true;
      LabelItem05.Visible = false; ProgressBarItem.Visible = false; LabelItem17.Visible = false; LabelItem17.Text = "Trial";
      SliderItem.Maximum = 200; SliderItem.Value = 100; SliderItem.Text = "1";
      SliderItem.ValueChanged += delegate { SetZoomFromSlider(); };
      Bar01.Name = "Bar01"; Bar02.Name = "Bar02"; Bar03.Name = "Bar03"; Bar04.Name = "Bar04";
      Bar02.Items.AddRange(new BaseItem[] { LabelItem03, LabelItem04, LabelItem05, ProgressBarItem, LabelItem15, LabelItem17, ButtonItem51, ButtonItem52, ButtonItem53, SliderItem });

      // Quick spin panel: the word at the caret, its synonyms, the filter and the replace modes.
      foreach (Panel panel in new Panel[] { PanelDockContainer01, PanelDockContainer02, PanelDockContainer03, PanelDockContainer04, PanelDockContainer06 })
        panel.Size = new Size(240, 410);
      PanelDockContainer05.Size = new Size(605, 130);
      PictureBox.SetBounds(2, 4, 16, 16);
      Place(PanelDockContainer01, ContextLabel, "", 20, 4, 150, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer01, ButtonX03, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer01, ButtonX02, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer01, FilterTextBox, "", 2, 28, 170, 22, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer01, ApplyButton, "Add", 175, 27, 62, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer01, AddButton, "Single", 2, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer01, ButtonX05, "Word", 60, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer01, ButtonX06, "All", 118, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer01, ButtonX08, "Words", 176, 54, 61, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer01, ListBoxX01, "", 2, 80, 235, 300, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer01, ButtonX01, "Rate Up", 2, 384, 235, 22, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      PanelDockContainer01.Controls.Add(PictureBox);
      AddButton.Name = ResourceStrings.GetLocalizedString(49321); ButtonX05.Name = ResourceStrings.GetLocalizedString(49605);
      ButtonX06.Name = ResourceStrings.GetLocalizedString(49161); ButtonX08.Name = ResourceStrings.GetLocalizedString(49421);
      AddButton.Checked = true; ListBoxX01.SelectionMode = SelectionMode.MultiSimple;
      AddButton.AutoCheckOnClick = true; ButtonX05.AutoCheckOnClick = true; ButtonX06.AutoCheckOnClick = true; ButtonX08.AutoCheckOnClick = true;
      ButtonX01.Command = Command19; ApplyButton.Command = Command20;
      PanelDockContainer01.Resize += new EventHandler(UpdateLabelPosition);

      // Synonyms panel: the synonyms of the selected spin block, adding one.
      Place(PanelDockContainer03, Label02, "", 2, 4, 170, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer03, ButtonX11, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer03, ButtonX10, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer03, ListBoxX02, "", 2, 28, 235, 300, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer03, replaceTextBox, "", 2, 332, 235, 22, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer03, AddSynonymButton, "Add", 2, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Left);
      Place(PanelDockContainer03, ButtonX23, "Spin", 121, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Right);
      ButtonX11.Command = appCommandPreviousDelimitedText; ButtonX10.Command = appCommandNextDelimitedText;
      ButtonX11.CommandParameter = "sentence"; ButtonX10.CommandParameter = "sentence";
      AddSynonymButton.Command = Command28; ButtonX23.Command = Command49;

      // Paragraph panel: the synonyms of the paragraph spin block, adding one.
      Place(PanelDockContainer06, Label03, "", 2, 4, 170, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer06, ButtonX20, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer06, ButtonX19, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(PanelDockContainer06, ListBoxX03, "", 2, 28, 235, 250, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer06, ParagraphTextBox, "", 2, 282, 235, 72, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer06, AddParagraphSynonymButton, "Add", 2, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Left);
      Place(PanelDockContainer06, ButtonX22, "Spin", 121, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Right);
      ParagraphTextBox.Multiline = true;
      ButtonX20.Command = appCommandPreviousDelimitedText; ButtonX19.Command = appCommandNextDelimitedText;
      ButtonX20.CommandParameter = "sentence"; ButtonX19.CommandParameter = "sentence";
      AddParagraphSynonymButton.Command = Command46; ButtonX22.Command = Command48;

      // Sentence spinner panel: filled with one list per word of the sentence at the caret.
      PanelDockContainer04.AutoScroll = true;

      // Density panel: the keyword density of the document.
      Place(PanelDockContainer02, DataGridView01, "", 2, 28, 235, 350, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(PanelDockContainer02, ButtonX09, "Calculate", 2, 2, 235, 22, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      ButtonX09.Command = Command10;
      DataGridView01.ReadOnly = true; DataGridView01.AllowUserToAddRows = false; DataGridView01.RowHeadersVisible = false;
      DataGridView01.CellClick += new DataGridViewCellEventHandler(OnResultGridCellClick);

      // Log panel: the entries of the memory log, filtered by type.
      Place(PanelDockContainer05, ButtonX16, "Errors", 2, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer05, ButtonX17, "Warnings", 84, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer05, ButtonX18, "Information", 166, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer05, ButtonX15, "Clear", 248, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(PanelDockContainer05, DataGridViewX, "", 2, 28, 600, 100, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      foreach (ButtonX toggle in new ButtonX[] { ButtonX16, ButtonX17, ButtonX18 })
      {
        toggle.AutoCheckOnClick = true;
        toggle.Checked = true;
        toggle.Click += new EventHandler(RefreshLog);
      }
      ButtonX15.Click += new EventHandler(ClearLog);
      ImageColumn.HeaderText = ""; ImageColumn.Width = 24; ImageColumn.DefaultCellStyle.NullValue = null; TextColumn01.HeaderText = "Date"; TextColumn02.HeaderText = "Time"; TextColumn03.HeaderText = "Message";
      TextColumn03.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      DataGridViewX.Columns.AddRange(new DataGridViewColumn[] { ImageColumn, TextColumn01, TextColumn02, TextColumn03 });
      DataGridViewX.ReadOnly = true; DataGridViewX.AllowUserToAddRows = false; DataGridViewX.RowHeadersVisible = false;

      // Docked windows: the spinners at the right, the paragraph spinner at the left, density and log at the bottom.
      DockPanels(Bar01, DockSite02, DockStyle.Right, DockContainerItem01, PanelDockContainer01, "Quick Spin", DockContainerItem03, PanelDockContainer03, "Synonyms", DockContainerItem04, PanelDockContainer04, "Sentence");
      DockPanels(Bar03, DockSite01, DockStyle.Left, DockContainerItem06, PanelDockContainer06, "Paragraph");
      DockPanels(Bar04, DockSite04, DockStyle.Bottom, DockContainerItem05, PanelDockContainer05, "Log", DockContainerItem02, PanelDockContainer02, "Density");
      Bar03.AutoHide = true;
      DockSite08.Dock = DockStyle.Bottom;
      DockSite08.Controls.Add(Bar02);
      DotNetBarManager.Bars.AddRange(new Bar[] { Bar01, Bar02, Bar03, Bar04 });

      TabStrip.Dock = DockStyle.Top;
      OpenFileDialog.Filter = "Text files (*.txt)|*.txt|Rich text files (*.rtf)|*.rtf|All files (*.*)|*.*";
      SaveFileDialog.Filter = "Text files (*.txt)|*.txt|Rich text files (*.rtf)|*.rtf";

      // The form: MDI documents, the ribbon on top, the docked windows around them.
      Controls.AddRange(new Control[] { TabStrip, DockSite01, DockSite02, DockSite04, DockSite08, RibbonControl, ContextMenuBar });
      AllowDrop = true;
      KeyPreview = true;
      ClientSize = new Size(950, 700);
      Name = "frmMain";
      StartPosition = FormStartPosition.Manual;
      Text = Application.ProductName;

      KeyDown += new KeyEventHandler(HandleEditorKeyDown);
      FormClosed += new FormClosedEventHandler(SaveSettingsOnClose);
      DragEnter += new DragEventHandler(SetDragMoveEffect);
      DragDrop += new DragEventHandler(HandleDragDrop);
      MdiChildActivate += new EventHandler(RefreshActiveDocument);
      MdiChildActivate += new EventHandler(RefreshViews);
      Load += new EventHandler(OnIgnoreChangesEnabled);
      FormClosing += new FormClosingEventHandler(OnIgnoreChangesDisabled);

      // Thesaurus updates and licence state.
      SCThesaurus.UpdatesAvailableEvent += new UpdatesAvailableHandler(OnUpdateCheckFinished);
      SCThesaurus.DownloadComplete += new DownloadCompleteEventHandler(OnUpdateCompleted);
      SCThesaurus.DownloadFailed += new DownloadFailedEventHandler(OnUpdateFailed);
      SCThesaurus.PercentProgress += new ThesaurusDownloadProgressHandler(OnUpdateProgress);
      SCThesaurus.ThesaurusUpdated += new ThesaurusUpdatedEventHandler(HideUpdateNotices);
      SCThesaurus.NewVersionAvailableEvent += new NewVersionAvailableEventHandler(ShowNewVersion);
      TalvoDex.Support.LicenseManager.EvaluationExpired += new TalvoDex.License.EvaluationExpiredEventHandler(HandleExpiredLicense);
      TalvoDex.Support.LicenseManager.LicenseFailed += new TalvoDex.License.LicenseFailedEventHandler(HandleUnregisteredLicense);
      TalvoDex.Support.LicenseManager.AuthenticationExpired += new TalvoDex.License.AuthenticationExpiredEventHandler(ShowSubscriptionForm);

      WireUpEvents();
      ResumeLayout(false);
    }

    private Command NewCommand(EventHandler handler)
    {
      Command command = new Command(Components);
      if (handler != null)
        command.Executed += handler;
      return command;
    }

    private static ButtonItem NewButton(string text, Command command, object parameter)
    {
      ButtonItem item = new ButtonItem();
      item.Text = text;
      item.Command = command;
      item.CommandParameter = parameter;
      return item;
    }

    /// <summary>A button that keeps an option on or off: its parameter names the option.</summary>
    private ButtonItem Toggle(string text, string setting)
    {
      ButtonItem item = NewButton(text, Command13, setting);
      item.AutoCheckOnClick = true;
      return item;
    }

    private static void AddBar(RibbonPanel panel, RibbonBar bar, string text, params BaseItem[] items)
    {
      bar.Text = text;
      bar.Items.AddRange(items);
      panel.Controls.Add(bar);
    }

    private static void Tab(RibbonTabItem tab, RibbonPanel panel, string text)
    {
      tab.Text = text;
      tab.Panel = panel;
    }

    private static void Place(Control parent, Control control, string text, int x, int y, int width, int height, AnchorStyles anchor)
    {
      control.Text = text;
      control.SetBounds(x, y, width, height);
      control.Anchor = anchor;
      parent.Controls.Add(control);
    }

    /// <summary>A docked bar at an edge of the window holding panels: item, panel and tab text, by threes.</summary>
    private static void DockPanels(Bar bar, DockSite site, DockStyle edge, params object[] panels)
    {
      for (int i = 0; i < panels.Length; i += 3)
      {
        DockContainerItem item = (DockContainerItem)panels[i];
        item.Control = (Control)panels[i + 1];
        item.Text = (string)panels[i + 2];
        bar.Items.Add(item);
      }
      site.Dock = edge;
      site.Controls.Add(bar);
    }
  }
}
