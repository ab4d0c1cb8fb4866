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
      cmdNewDocument = NewCommand(NewDocument);
      cmdOpenDocument = NewCommand(OpenDocumentFile);
      cmdRefreshDocuments = NewCommand(OnRefreshDocumentsClicked);
      cmdClearRecentDocuments = NewCommand(ClearRecentDocuments);
      cmdHelpItem = NewCommand(ShowHelpItem);
      cmdPrintPreview = NewCommand(PrintPreviewDocument);
      cmdDocumentProperties = NewCommand(ShowDocumentProperties);
      cmdSave = NewCommand(SaveDocuments);
      cmdDensityReport = NewCommand(OnDensityReportClicked);
      cmdAutoProofing = NewCommand(ToggleAutoProofing);
      cmdPageSetup = NewCommand(ShowPageSetup);
      cmdToggleOption = NewCommand(OnOptionToggled);
      cmdResetWorkspace = NewCommand(OnResetWorkspaceClicked);
      cmdDictionary = NewCommand(OnSpellManageClicked);
      cmdSynonymManager = NewCommand(OnSynonymManageClicked);
      cmdProtectedWords = NewCommand(OnProtectedWordsClicked);
      cmdQuickSpinMenu = NewCommand(null);
      cmdQuickSpinRateUp = NewCommand(null);
      cmdQuickSpinAdd = NewCommand(null);
      cmdTaggingImport = NewCommand(OnTaggingImportClicked);
      cmdTaggingExport = NewCommand(OpenTaggingExport);
      cmdTaggingManage = NewCommand(OpenTaggingManage);
      cmdSpinFavorites = NewCommand(OnFavoriteSynonymCommand);
      cmdFind = NewCommand(OnSearchClicked);
      cmdReplace = NewCommand(OnReplaceClicked);
      cmdSpinBest = NewCommand(OnBestSynonymCommand);
      cmdAddSentenceSynonym = NewCommand(null);
      cmdRemoveSynonym = NewCommand(null);
      cmdFindSynonym = NewCommand(null);
      cmdSignatures = NewCommand(OpenSignatures);
      cmdWordpressSites = NewCommand(OpenWordpressSite);
      cmdWordpressPost = NewCommand(OpenWordpressSubmit);
      cmdExportProject = NewCommand(ExportWithWarnings);
      cmdExportProfiles = NewCommand(OpenExportProfile);
      cmdSpinDocuments = NewCommand(SpinDocuments);
      cmdExport = NewCommand(OpenExport);
      cmdNewProject = NewCommand(OpenProjectNew);
      cmdDocumentInfo = NewCommand(ShowDocumentInfo);
      cmdManageProjects = NewCommand(OpenProjectManage);
      cmdSelectProject = NewCommand(OpenProjectSelect);
      cmdPrint = NewCommand(PrintDocumentCommand);
      cmdOpenCopyscape = NewCommand(OpenCopyscape);
      cmdMarkSynonyms = NewCommand(MarkSynonyms);
      cmdAddParagraphSynonym = NewCommand(null);
      cmdUndo = NewCommand(null);
      cmdSpinParagraphSynonym = NewCommand(null);
      cmdSpinSentenceSynonym = NewCommand(null);
      cmdMultiSynonyms = NewCommand(OnMultiSynonymsClicked);
      cmdPreviewFormat = NewCommand(SelectPreviewFormat);
      appCommandApplyUpdates = NewCommand(OnGetUpdatesClicked);
      appCommandNextDelimitedText = NewCommand(null);
      appCommandPreviousDelimitedText = NewCommand(null);

      // Ribbon, tabs, panels and bars.
      RibbonControl = new RibbonControl();
      StartButton = new Office2007StartButton(); QatCustomizeItem = new QatCustomizeItem(); StyleManager = new StyleManager(Components);
      RibbonTabHome = new RibbonTabItem(); RibbonTabView = new RibbonTabItem(); RibbonTabTools = new RibbonTabItem(); RibbonTabOptions = new RibbonTabItem(); RibbonTabPreview = new RibbonTabItem();
      RibbonPanelHome = new RibbonPanel(); RibbonPanelView = new RibbonPanel(); RibbonPanelTools = new RibbonPanel(); RibbonPanelOptions = new RibbonPanel(); RibbonPanelPreview = new RibbonPanel();
      RibbonTabItemGroup = new RibbonTabItemGroup(Components);
      RibbonBarClipboard = new RibbonBar(); RibbonBarFormat = new RibbonBar(); RibbonBarStyle = new RibbonBar(); RibbonBarColors = new RibbonBar(); RibbonBarEditorFont = new RibbonBar(); RibbonBarQuickSynonyms = new RibbonBar();
      RibbonBarSpinning = new RibbonBar(); RibbonBarTagging = new RibbonBar(); RibbonBarSpinAll = new RibbonBar(); RibbonBarExport = new RibbonBar(); RibbonBarPublish = new RibbonBar();
      RibbonBarPlagiarism = new RibbonBar(); RibbonBarProofing = new RibbonBar(); RibbonBarView = new RibbonBar(); RibbonBarSpin = new RibbonBar(); RibbonBarEditing = new RibbonBar();
      RibbonBarGeneral = new RibbonBar(); RibbonBarProjects = new RibbonBar(); RibbonBarPreviewFormat = new RibbonBar();
      appMenuContainer = new ItemContainer(); recentDocumentsContainer = new ItemContainer();
      lblRecentDocuments = new LabelItem(); lblPopupHeading = new LabelItem(); lblStatusPosition = new LabelItem(); lblStatusCounts = new LabelItem(); lblStatusSpin = new LabelItem();
      lblSynonymsMenuHeading = new LabelItem(); lblStatusProject = new LabelItem(); lblStatusTrial = new LabelItem(); ContextWordItem = new LabelItem();
      colorTint = new ColorPickerDropDown(); colorNoSynonym = new ColorPickerDropDown(); colorNoSpelling = new ColorPickerDropDown(); colorHtmlTag = new ColorPickerDropDown();
      colorSpinLevel1 = new ColorPickerDropDown(); colorSpinLevel2 = new ColorPickerDropDown(); colorSpinLevel3 = new ColorPickerDropDown(); colorSpinLevel4 = new ColorPickerDropDown();
      colorNormalText = new ColorPickerDropDown(); colorTag = new ColorPickerDropDown(); colorProtected = new ColorPickerDropDown();
      cboEditorFont = new ComboBoxItem(); cboEditorFontSize = new ComboBoxItem(); cboDensityWordLength = new ComboBoxItem(); cboMinSpinQuality = new ComboBoxItem();
      SliderItem = new SliderItem(); ProgressBarItem = new ProgressBarItem(); SuperTooltip = new SuperTooltip(Components);

      // Docking, status bar and pop-up menus.
      DotNetBarManager = new DotNetBarManager(Components);
      dockSiteLeft = new DockSite(); dockSiteRight = new DockSite(); dockSiteBottom = new DockSite(); dockSiteStatusBar = new DockSite();
      barSpinPanels = new Bar(); barStatus = new Bar(); barParagraph = new Bar(); barLogPanels = new Bar(); ContextMenuBar = new ContextMenuBar();
      panelQuickSpin = new PanelDockContainer(); panelDensity = new PanelDockContainer(); panelSynonyms = new PanelDockContainer();
      panelSentence = new PanelDockContainer(); panelLog = new PanelDockContainer(); panelParagraph = new PanelDockContainer();
      dockQuickSpin = new DockContainerItem(); dockDensity = new DockContainerItem(); dockSynonyms = new DockContainerItem();
      dockSentence = new DockContainerItem(); dockLog = new DockContainerItem(); dockParagraph = new DockContainerItem();
      TabStrip = new TabStrip(); OpenFileDialog = new OpenFileDialog(); SaveFileDialog = new SaveFileDialog(); PictureBox = new PictureBox();

      // Panel controls.
      btnQuickSpinRateUp = new ButtonX(); btnQuickSpinNext = new ButtonX(); btnQuickSpinPrevious = new ButtonX(); btnQuickSpinAdd = new ButtonX(); btnModeWord = new ButtonX(); btnModeAll = new ButtonX();
      btnModeSingle = new ButtonX(); btnModeWords = new ButtonX(); btnCalculateDensity = new ButtonX(); btnSynonymsNext = new ButtonX(); btnSynonymsPrevious = new ButtonX(); AddSynonymButton = new ButtonX();
      btnClearLog = new ButtonX(); btnLogErrors = new ButtonX(); btnLogWarnings = new ButtonX(); btnLogInformation = new ButtonX(); btnParagraphNext = new ButtonX(); btnParagraphPrevious = new ButtonX();
      AddParagraphSynonymButton = new ButtonX(); btnSpinParagraphSynonym = new ButtonX(); btnSpinSentenceSynonym = new ButtonX();
      txtQuickSpinSynonym = new TextBoxX(); replaceTextBox = new TextBoxX(); ParagraphTextBox = new TextBoxX();
      ContextLabel = new Label(); lblSentenceOriginal = new Label(); lblParagraphOriginal = new Label();
      lstQuickSpin = new ListBoxX(); lstSentenceSynonyms = new ListBoxX(); lstParagraphSynonyms = new ListBoxX();
      gridDensity = new DataGridView(); gridLog = new DataGridViewX();
      colLogIcon = new DataGridViewImageColumn(); colLogDate = new DataGridViewTextBoxColumn(); colLogTime = new DataGridViewTextBoxColumn(); colLogMessage = new DataGridViewTextBoxColumn();

      // Application menu: new, open, save, print, the recent documents, clearing them.
      btnMenuNew = NewButton("New", cmdNewDocument, null); btnMenuOpen = NewButton("Open...", cmdOpenDocument, null);
      btnMenuSave = NewButton("Save", cmdSave, 0); btnMenuSaveAs = NewButton("Save As...", cmdSave, 1); btnMenuSaveAll = NewButton("Save All", cmdSave, 2);
      btnMenuPrint = NewButton("Print...", cmdPrint, null); btnMenuPrintPreview = NewButton("Print Preview", cmdPrintPreview, null); btnMenuPageSetup = NewButton("Page Setup...", cmdPageSetup, null);
      btnMenuProperties = NewButton("Properties", cmdDocumentProperties, null); btnMenuRefreshDocuments = NewButton("Refresh Documents", cmdRefreshDocuments, null); btnMenuClearRecentDocuments = NewButton("Clear Recent Documents", cmdClearRecentDocuments, null);
      lblRecentDocuments.Text = "Recent Documents";
      recentDocumentsContainer.SubItems.Add(lblRecentDocuments);
      btnRecentDocument1 = NewButton("", cmdOpenDocument, null); btnRecentDocument2 = NewButton("", cmdOpenDocument, null); btnRecentDocument3 = NewButton("", cmdOpenDocument, null); btnRecentDocument4 = NewButton("", cmdOpenDocument, null);
      btnRecentDocument5 = NewButton("", cmdOpenDocument, null); btnRecentDocument6 = NewButton("", cmdOpenDocument, null); btnRecentDocument7 = NewButton("", cmdOpenDocument, null); btnRecentDocument8 = NewButton("", cmdOpenDocument, null);
      btnRecentDocument9 = NewButton("", cmdOpenDocument, null); btnRecentDocument10 = NewButton("", cmdOpenDocument, null); btnRecentDocument11 = NewButton("", cmdOpenDocument, null); btnRecentDocument12 = NewButton("", cmdOpenDocument, null);
      btnRecentDocument13 = NewButton("", cmdOpenDocument, null); btnRecentDocument14 = NewButton("", cmdOpenDocument, null);
      recentDocumentsContainer.SubItems.AddRange(new BaseItem[] { btnRecentDocument1, btnRecentDocument2, btnRecentDocument3, btnRecentDocument4, btnRecentDocument5, btnRecentDocument6, btnRecentDocument7, btnRecentDocument8, btnRecentDocument9, btnRecentDocument10, btnRecentDocument11, btnRecentDocument12, btnRecentDocument13, btnRecentDocument14 });
      appMenuContainer.SubItems.AddRange(new BaseItem[] { btnMenuNew, btnMenuOpen, btnMenuSave, btnMenuSaveAs, btnMenuSaveAll, btnMenuPrint, btnMenuPrintPreview, btnMenuPageSetup, btnMenuProperties, btnMenuRefreshDocuments, recentDocumentsContainer, btnMenuClearRecentDocuments });
      recentDocumentsContainer.BeginGroup = true; btnMenuClearRecentDocuments.BeginGroup = true; btnMenuPrint.BeginGroup = true;
      StartButton.Text = "File";
      StartButton.SubItems.Add(appMenuContainer);

      // Quick-access items: new, save, undo, redo.
      btnQatNew = NewButton("New", cmdNewDocument, null); btnQatSave = NewButton("Save", cmdSave, 0); btnQatUndo = NewButton("Undo", null, null); btnQatRedo = NewButton("Redo", null, null);
      btnQatNew.Name = "ButtonItem01"; btnQatSave.Name = "ButtonItem48"; btnQatUndo.Name = "ButtonItem02"; btnQatRedo.Name = "ButtonItem15";
      RibbonControl.QuickToolbarItems.AddRange(new BaseItem[] { btnQatNew, btnQatSave, btnQatUndo, btnQatRedo, QatCustomizeItem });

      // Home tab: clipboard, editing, formatting, proofing, spinning and view modes.
      btnPaste = NewButton("Paste", null, null); btnCut = NewButton("Cut", null, null); btnCopy = NewButton("Copy", null, null);
      AddBar(RibbonPanelHome, RibbonBarClipboard, "Clipboard", btnPaste, btnCut, btnCopy);
      btnUndo = NewButton("Undo", null, null); btnRedo = NewButton("Redo", null, null); btnFind = NewButton("Find", cmdFind, null);
      btnReplace = NewButton("Replace", cmdReplace, null); btnHyperlink = NewButton("Hyperlink", null, null);
      AddBar(RibbonPanelHome, RibbonBarEditing, "Editing", btnUndo, btnRedo, btnFind, btnReplace, btnHyperlink);
      btnBold = NewButton("B", null, null); btnItalic = NewButton("I", null, null); btnUnderline = NewButton("U", null, null);
      btnAlignLeft = NewButton("Left", null, null); btnAlignCenter = NewButton("Center", null, null); btnAlignRight = NewButton("Right", null, null); btnAlignJustify = NewButton("Justify", null, null);
      btnBullets = NewButton("Bullets", null, null); btnNumbering = NewButton("Numbering", null, null); btnOutdent = NewButton("Outdent", null, null); btnIndent = NewButton("Indent", null, null);
      AddBar(RibbonPanelHome, RibbonBarFormat, "Format", btnBold, btnItalic, btnUnderline, btnAlignLeft, btnAlignCenter, btnAlignRight, btnAlignJustify, btnBullets, btnNumbering, btnOutdent, btnIndent);
      btnAutoSpelling = NewButton("Auto Spelling", cmdAutoProofing, ResourceStrings.GetLocalizedString(5937)); btnCheckWord = NewButton("Check Word", null, null); btnSpelling = NewButton("Spelling", null, null);
      btnDictionary = NewButton("Dictionary", cmdDictionary, null); btnAutoSynonyms = NewButton("Auto Synonyms", cmdAutoProofing, ResourceStrings.GetLocalizedString(7811)); btnSynonymWord = NewButton("Synonym Word", null, null);
      btnSynonyms = NewButton("Synonyms", null, null); btnProtectedWords = NewButton("Protected Words", cmdProtectedWords, null); btnGetUpdates = NewButton("Get Updates", appCommandApplyUpdates, null);
      btnAutoSpelling.AutoCheckOnClick = true; btnAutoSynonyms.AutoCheckOnClick = true;
      AddBar(RibbonPanelHome, RibbonBarProofing, "Proofing", btnAutoSpelling, btnCheckWord, btnSpelling, btnDictionary, btnAutoSynonyms, btnSynonymWord, btnSynonyms, btnProtectedWords, btnGetUpdates);
      btnSpinFavorites = NewButton("Favorites", cmdSpinFavorites, bool.TrueString); btnSpinFavoritesAll = NewButton("Favorites (All)", cmdSpinFavorites, bool.FalseString);
      btnSpinBest = NewButton("Best", cmdSpinBest, bool.TrueString); btnSpinBestAll = NewButton("Best (All)", cmdSpinBest, bool.FalseString);
      btnMultiSynonyms = NewButton("Multi Synonyms", cmdMultiSynonyms, null); btnSpinDocument = NewButton("Spin Document", cmdSpinDocuments, false); btnMarkSynonyms = NewButton("Mark Synonyms", cmdMarkSynonyms, null);
      btnUpdates = NewButton("Updates", appCommandApplyUpdates, null);
      btnMultiSynonyms.AutoCheckOnClick = true;
      AddBar(RibbonPanelHome, RibbonBarSpin, "Spin", btnSpinFavorites, btnSpinFavoritesAll, btnSpinBest, btnSpinBestAll, btnMultiSynonyms, btnSpinDocument, btnMarkSynonyms, btnUpdates);
      btnViewEditor = NewButton("Editor", null, "SpinEditor"); btnViewOriginal = NewButton("Original", null, "OriginalView"); btnViewSpun = NewButton("Spun", null, "SpinView");
      btnViewEditor.Checked = true;
      AddBar(RibbonPanelHome, RibbonBarView, "View", btnViewEditor, btnViewOriginal, btnViewSpun);

      // View tab: editor font, syntax colours, colour style.
      cboEditorFont.Name = Strings.FontEditorFonts; cboEditorFontSize.Name = Strings.FontEditorFontsSize; cboDensityWordLength.Name = "ComboBoxItem03"; cboMinSpinQuality.Name = "ComboBoxItem04";
      foreach (FontFamily family in FontFamily.Families)
        cboEditorFont.Items.Add(new ComboItem(family.Name, family.Name));
      foreach (int size in new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20 })
        cboEditorFontSize.Items.Add(new ComboItem(size.ToString(), size.ToString()));
      AddBar(RibbonPanelView, RibbonBarEditorFont, "Editor Font", cboEditorFont, cboEditorFontSize);
      cboEditorFont.SelectedIndexChanged += new EventHandler(OnFontChanged);
      cboEditorFontSize.SelectedIndexChanged += new EventHandler(OnFontChanged);
      colorNormalText.Name = Strings.ColorBoxNormalText; colorNoSynonym.Name = Strings.ColorBoxNoSynonym; colorNoSpelling.Name = Strings.ColorBoxNoSpelling;
      colorHtmlTag.Name = Strings.ColorBoxHtmlTag; colorSpinLevel1.Name = Strings.ColorBoxSpinLevel1; colorSpinLevel2.Name = Strings.ColorBoxSpinLevel2;
      colorSpinLevel3.Name = Strings.ColorBoxSpinLevel3; colorSpinLevel4.Name = Strings.ColorBoxSpinLevel4; colorTag.Name = Strings.ColorBoxTag;
      colorProtected.Name = Strings.ColorBoxProtected;
      colorNormalText.Text = "Normal"; colorNoSynonym.Text = "No Synonym"; colorNoSpelling.Text = "No Spelling"; colorHtmlTag.Text = "HTML";
      colorSpinLevel1.Text = "Level 1"; colorSpinLevel2.Text = "Level 2"; colorSpinLevel3.Text = "Level 3"; colorSpinLevel4.Text = "Level 4";
      colorTag.Text = "Tag"; colorProtected.Text = "Protected";
      foreach (ColorPickerDropDown picker in new ColorPickerDropDown[] { colorNormalText, colorNoSynonym, colorNoSpelling, colorHtmlTag, colorSpinLevel1,
        colorSpinLevel2, colorSpinLevel3, colorSpinLevel4, colorTag, colorProtected })
        picker.SelectedColorChanged += new EventHandler(OnColorPicked);
      AddBar(RibbonPanelView, RibbonBarColors, "Colors", colorNormalText, colorNoSynonym, colorNoSpelling, colorHtmlTag, colorSpinLevel1,
        colorSpinLevel2, colorSpinLevel3, colorSpinLevel4, colorTag, colorProtected);
      btnStyleBlue = NewButton("Blue", null, null); btnStyleSilver = NewButton("Silver", null, null); btnStyleBlack = NewButton("Black", null, null);
      colorTint.Text = "Tint";
      colorTint.ColorPreview += new EventHandler<ColorPreviewEventArgs>(HandleColorPreview);
      colorTint.ExpandChange += new EventHandler(ResetColorPreview);
      colorTint.SelectedColorChanged += new EventHandler(SetColorPickerState);
      AddBar(RibbonPanelView, RibbonBarStyle, "Style", btnStyleBlue, btnStyleSilver, btnStyleBlack, colorTint);

      // Tools tab: tagging, spinning, export, publishing, plagiarism, projects.
      btnTaggingImport = NewButton("Tagging Import", cmdTaggingImport, null); btnTaggingExport = NewButton("Tagging Export", cmdTaggingExport, null); btnTaggingExportProject = NewButton("Export Project", cmdExportProject, null);
      AddBar(RibbonPanelTools, RibbonBarTagging, "Tagging", btnTaggingImport, btnTaggingExport, btnTaggingExportProject);
      btnSpinAll = NewButton("Spin All", cmdSpinDocuments, true);
      AddBar(RibbonPanelTools, RibbonBarSpinAll, "Spin", btnSpinAll);
      btnExport = NewButton("Export", cmdExport, null); btnExportProfiles = NewButton("Export Profiles", cmdExportProfiles, null);
      AddBar(RibbonPanelTools, RibbonBarExport, "Export", btnExport, btnExportProfiles);
      btnPublishPrint = NewButton("Print", cmdPrint, null); btnDocumentInfo = NewButton("Info", cmdDocumentInfo, null); btnWordpressSites = NewButton("WordPress Sites", cmdWordpressSites, null);
      btnWordpressPost = NewButton("Post to WordPress", cmdWordpressPost, null); btnExportProject = NewButton("Export Project", cmdExportProject, null);
      AddBar(RibbonPanelTools, RibbonBarPublish, "Publish", btnPublishPrint, btnDocumentInfo, btnWordpressSites, btnWordpressPost, btnExportProject);
      btnCopyscape = NewButton("Copyscape", cmdOpenCopyscape, null);
      AddBar(RibbonPanelTools, RibbonBarPlagiarism, "Plagiarism", btnCopyscape);
      btnNewProject = NewButton("New Project", cmdNewProject, null); btnManageProjects = NewButton("Manage Projects", cmdManageProjects, null); btnSelectProject = NewButton("Select Project", cmdSelectProject, null);
      btnTags = NewButton("Tags", cmdTaggingManage, null); btnSignatures = NewButton("Signatures", cmdSignatures, null); btnSynonymManager = NewButton("Synonym Manager", cmdSynonymManager, null);
      AddBar(RibbonPanelTools, RibbonBarProjects, "Projects", btnNewProject, btnManageProjects, btnSelectProject, btnTags, btnSignatures, btnSynonymManager);

      // Options tab: quick synonym options, spinning options, general options.
      btnShowQuality = Toggle("Show Quality", Strings.SettingsShowQuality); btnShowFavorites = Toggle("Show Favorites", Strings.SettingsShowFavorites);
      btnSkipNonSynonyms = Toggle("Skip Non-Synonyms", Strings.SettingsSkipNonSynonyms);
      AddBar(RibbonPanelOptions, RibbonBarQuickSynonyms, "Quick Synonyms", btnShowQuality, btnShowFavorites, btnSkipNonSynonyms);
      foreach (int length in new int[] { 2, 3, 4, 5, 6, 7 })
        cboDensityWordLength.Items.Add(new ComboItem(length.ToString(), length.ToString()));
      btnShowWarnings = Toggle("Show Warnings", Strings.SettingsShowWarnings);
      AddBar(RibbonPanelOptions, RibbonBarSpinning, "Spinning", cboDensityWordLength, cboMinSpinQuality, btnShowWarnings);
      cboDensityWordLength.SelectedIndexChanged += new EventHandler(OnDensityWordLengthChanged);
      cboMinSpinQuality.SelectedIndexChanged += new EventHandler(OnMinSpinQualityChanged);
      btnAutoUpdates = Toggle("Auto Updates", Strings.SettingsAutoUpdate); btnAutoLearn = Toggle("Auto Learn", Strings.SettingsAutolearn);
      btnShowProject = Toggle("Show Project", Strings.SettingsShowProject); btnNoColoring = Toggle("No Coloring", Strings.SettingsDisableColoring);
      btnResetWorkspace = NewButton("Reset Workspace", cmdResetWorkspace, null);
      AddBar(RibbonPanelOptions, RibbonBarGeneral, "General", btnAutoUpdates, btnAutoLearn, btnShowProject, btnNoColoring, btnResetWorkspace);

      // Preview tab, shown with the preview views.
      btnPreviewText = NewButton("Text", cmdPreviewFormat, ResourceStrings.GetLocalizedString(29572)); btnPreviewHtml = NewButton("HTML", cmdPreviewFormat, ResourceStrings.GetLocalizedString(29829));
      btnPreviewBrowser = NewButton("Browser", cmdPreviewFormat, ResourceStrings.GetLocalizedString(30071));
      AddBar(RibbonPanelPreview, RibbonBarPreviewFormat, "Preview Format", btnPreviewText, btnPreviewHtml, btnPreviewBrowser);
      RibbonTabPreview.Group = RibbonTabItemGroup;
      RibbonTabItemGroup.Visible = false;

      // Help menu on the tab strip.
      btnHelpMenu = NewButton("Help", null, null);
      btnHelp = NewButton("Help", cmdHelpItem, "WebsiteHelp"); btnVideos = NewButton("Videos", cmdHelpItem, "WebsiteVideos"); btnSupport = NewButton("Support", cmdHelpItem, "WebSiteSupport");
      btnAffiliates = NewButton("Affiliates", cmdHelpItem, "WebsiteAffiliate"); btnRegister = NewButton("Register...", cmdHelpItem, "LicenseUnlock");
      btnLicenseDetails = NewButton("License Details...", cmdHelpItem, "LicenseInfo"); btnAbout = NewButton("About...", cmdHelpItem, "About");
      btnHelpMenu.SubItems.AddRange(new BaseItem[] { btnHelp, btnVideos, btnSupport, btnAffiliates, btnRegister, btnLicenseDetails, btnAbout });

      Tab(RibbonTabHome, RibbonPanelHome, "Home"); Tab(RibbonTabView, RibbonPanelView, "View"); Tab(RibbonTabTools, RibbonPanelTools, "Tools");
      Tab(RibbonTabOptions, RibbonPanelOptions, "Options"); Tab(RibbonTabPreview, RibbonPanelPreview, "Preview");
      RibbonControl.Items.AddRange(new BaseItem[] { StartButton, RibbonTabHome, RibbonTabView, RibbonTabTools, RibbonTabOptions, RibbonTabPreview, btnHelpMenu });
      RibbonControl.Name = "RibbonControl";

      // Pop-up menus: document context menu, quick spin row menu, synonym list menu.
      btnPopupCut = NewButton("Cut", null, null); btnPopupCopy = NewButton("Copy", null, null); btnPopupPaste = NewButton("Paste", null, null); btnPopupSelectAll = NewButton("Select All", null, null);
      lblPopupHeading.Visible = false;
      lblPopupHeading.Click += new EventHandler(HandleNoOp);
      popupDocsMenu = NewButton("Document", null, null);
      popupDocsMenu.SubItems.AddRange(new BaseItem[] { lblPopupHeading, btnPopupSelectAll, btnPopupCut, btnPopupCopy, btnPopupPaste });
      popupDocsMenu.ExpandChange += new EventHandler(OnDocsMenuExpandChange);
      btnQuickSpinFavorite = NewButton("Add to Favorites", cmdQuickSpinMenu, "btnSetLearnTypeSimilarConcepts"); btnQuickSpinAddSynonym = NewButton("Add as Synonym", cmdQuickSpinMenu, "btnSetLearnTypeExactWord");
      btnQuickSpinRemoveLearned = NewButton("Replace Learned Word", cmdQuickSpinMenu, "btnRemoveLearnedWord");
      popupQuickSpinMenu = NewButton("Quick Spin", null, null);
      popupQuickSpinMenu.SubItems.AddRange(new BaseItem[] { ContextWordItem, btnQuickSpinFavorite, btnQuickSpinAddSynonym, btnQuickSpinRemoveLearned });
      lblSynonymsMenuHeading.Name = ResourceStrings.GetLocalizedString(43983);
      btnSynonymsMenuFind = NewButton("Find", cmdFindSynonym, null); btnSynonymsMenuRemove = NewButton("Remove", cmdRemoveSynonym, null);
      popupSynonymsMenu = NewButton("Synonyms", null, null);
      popupSynonymsMenu.SubItems.AddRange(new BaseItem[] { lblSynonymsMenuHeading, btnSynonymsMenuFind, btnSynonymsMenuRemove });
      ContextMenuBar.Items.AddRange(new BaseItem[] { popupDocsMenu, popupQuickSpinMenu, popupSynonymsMenu });

      // Status bar: position, counts, spin, progress, project, trial, view modes, zoom.
      btnStatusViewEditor = NewButton("Editor", null, "SpinEditor"); btnStatusViewOriginal = NewButton("Original", null, "OriginalView"); btnStatusViewSpun = NewButton("Spun", null, "SpinView");
      btnStatusViewEditor.Checked = true;
      lblStatusSpin.Visible = false; ProgressBarItem.Visible = false; lblStatusTrial.Visible = false; lblStatusTrial.Text = "Trial";
      SliderItem.Maximum = 200; SliderItem.Value = 100; SliderItem.Text = "1";
      SliderItem.ValueChanged += delegate { SetZoomFromSlider(); };
      barSpinPanels.Name = "Bar01"; barStatus.Name = "Bar02"; barParagraph.Name = "Bar03"; barLogPanels.Name = "Bar04";
      barStatus.Items.AddRange(new BaseItem[] { lblStatusPosition, lblStatusCounts, lblStatusSpin, ProgressBarItem, lblStatusProject, lblStatusTrial, btnStatusViewEditor, btnStatusViewOriginal, btnStatusViewSpun, SliderItem });

      // Quick spin panel: the word at the caret, its synonyms, the filter and the replace modes.
      foreach (Panel panel in new Panel[] { panelQuickSpin, panelDensity, panelSynonyms, panelSentence, panelParagraph })
        panel.Size = new Size(240, 410);
      panelLog.Size = new Size(605, 130);
      PictureBox.SetBounds(2, 4, 16, 16);
      Place(panelQuickSpin, ContextLabel, "", 20, 4, 150, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelQuickSpin, btnQuickSpinPrevious, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelQuickSpin, btnQuickSpinNext, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelQuickSpin, txtQuickSpinSynonym, "", 2, 28, 170, 22, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelQuickSpin, btnQuickSpinAdd, "Add", 175, 27, 62, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelQuickSpin, btnModeSingle, "Single", 2, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelQuickSpin, btnModeWord, "Word", 60, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelQuickSpin, btnModeAll, "All", 118, 54, 56, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelQuickSpin, btnModeWords, "Words", 176, 54, 61, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelQuickSpin, lstQuickSpin, "", 2, 80, 235, 300, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelQuickSpin, btnQuickSpinRateUp, "Rate Up", 2, 384, 235, 22, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      panelQuickSpin.Controls.Add(PictureBox);
      btnModeSingle.Name = ResourceStrings.GetLocalizedString(49321); btnModeWord.Name = ResourceStrings.GetLocalizedString(49605);
      btnModeAll.Name = ResourceStrings.GetLocalizedString(49161); btnModeWords.Name = ResourceStrings.GetLocalizedString(49421);
      btnModeSingle.Checked = true; lstQuickSpin.SelectionMode = SelectionMode.MultiSimple;
      btnModeSingle.AutoCheckOnClick = true; btnModeWord.AutoCheckOnClick = true; btnModeAll.AutoCheckOnClick = true; btnModeWords.AutoCheckOnClick = true;
      btnQuickSpinRateUp.Command = cmdQuickSpinRateUp; btnQuickSpinAdd.Command = cmdQuickSpinAdd;
      panelQuickSpin.Resize += new EventHandler(UpdateLabelPosition);

      // Synonyms panel: the synonyms of the selected spin block, adding one.
      Place(panelSynonyms, lblSentenceOriginal, "", 2, 4, 170, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelSynonyms, btnSynonymsPrevious, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelSynonyms, btnSynonymsNext, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelSynonyms, lstSentenceSynonyms, "", 2, 28, 235, 300, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelSynonyms, replaceTextBox, "", 2, 332, 235, 22, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelSynonyms, AddSynonymButton, "Add", 2, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Left);
      Place(panelSynonyms, btnSpinSentenceSynonym, "Spin", 121, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Right);
      btnSynonymsPrevious.Command = appCommandPreviousDelimitedText; btnSynonymsNext.Command = appCommandNextDelimitedText;
      btnSynonymsPrevious.CommandParameter = "sentence"; btnSynonymsNext.CommandParameter = "sentence";
      AddSynonymButton.Command = cmdAddSentenceSynonym; btnSpinSentenceSynonym.Command = cmdSpinSentenceSynonym;

      // Paragraph panel: the synonyms of the paragraph spin block, adding one.
      Place(panelParagraph, lblParagraphOriginal, "", 2, 4, 170, 18, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelParagraph, btnParagraphPrevious, "<", 175, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelParagraph, btnParagraphNext, ">", 207, 2, 30, 22, AnchorStyles.Top | AnchorStyles.Right);
      Place(panelParagraph, lstParagraphSynonyms, "", 2, 28, 235, 250, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelParagraph, ParagraphTextBox, "", 2, 282, 235, 72, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelParagraph, AddParagraphSynonymButton, "Add", 2, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Left);
      Place(panelParagraph, btnSpinParagraphSynonym, "Spin", 121, 358, 116, 22, AnchorStyles.Bottom | AnchorStyles.Right);
      ParagraphTextBox.Multiline = true;
      btnParagraphPrevious.Command = appCommandPreviousDelimitedText; btnParagraphNext.Command = appCommandNextDelimitedText;
      btnParagraphPrevious.CommandParameter = "sentence"; btnParagraphNext.CommandParameter = "sentence";
      AddParagraphSynonymButton.Command = cmdAddParagraphSynonym; btnSpinParagraphSynonym.Command = cmdSpinParagraphSynonym;

      // Sentence spinner panel: filled with one list per word of the sentence at the caret.
      panelSentence.AutoScroll = true;

      // Density panel: the keyword density of the document.
      Place(panelDensity, gridDensity, "", 2, 28, 235, 350, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      Place(panelDensity, btnCalculateDensity, "Calculate", 2, 2, 235, 22, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      btnCalculateDensity.Command = cmdDensityReport;
      gridDensity.ReadOnly = true; gridDensity.AllowUserToAddRows = false; gridDensity.RowHeadersVisible = false;
      gridDensity.CellClick += new DataGridViewCellEventHandler(OnResultGridCellClick);

      // Log panel: the entries of the memory log, filtered by type.
      Place(panelLog, btnLogErrors, "Errors", 2, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelLog, btnLogWarnings, "Warnings", 84, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelLog, btnLogInformation, "Information", 166, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelLog, btnClearLog, "Clear", 248, 2, 80, 22, AnchorStyles.Top | AnchorStyles.Left);
      Place(panelLog, gridLog, "", 2, 28, 600, 100, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      foreach (ButtonX toggle in new ButtonX[] { btnLogErrors, btnLogWarnings, btnLogInformation })
      {
        toggle.AutoCheckOnClick = true;
        toggle.Checked = true;
        toggle.Click += new EventHandler(RefreshLog);
      }
      btnClearLog.Click += new EventHandler(ClearLog);
      colLogIcon.HeaderText = ""; colLogIcon.Width = 24; colLogIcon.DefaultCellStyle.NullValue = null; colLogDate.HeaderText = "Date"; colLogTime.HeaderText = "Time"; colLogMessage.HeaderText = "Message";
      colLogMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      gridLog.Columns.AddRange(new DataGridViewColumn[] { colLogIcon, colLogDate, colLogTime, colLogMessage });
      gridLog.ReadOnly = true; gridLog.AllowUserToAddRows = false; gridLog.RowHeadersVisible = false;

      // Docked windows: the spinners at the right, the paragraph spinner at the left, density and log at the bottom.
      DockPanels(barSpinPanels, dockSiteRight, DockStyle.Right, dockQuickSpin, panelQuickSpin, "Quick Spin", dockSynonyms, panelSynonyms, "Synonyms", dockSentence, panelSentence, "Sentence");
      DockPanels(barParagraph, dockSiteLeft, DockStyle.Left, dockParagraph, panelParagraph, "Paragraph");
      DockPanels(barLogPanels, dockSiteBottom, DockStyle.Bottom, dockLog, panelLog, "Log", dockDensity, panelDensity, "Density");
      barParagraph.AutoHide = true;
      dockSiteStatusBar.Dock = DockStyle.Bottom;
      dockSiteStatusBar.Controls.Add(barStatus);
      DotNetBarManager.Bars.AddRange(new Bar[] { barSpinPanels, barStatus, barParagraph, barLogPanels });

      TabStrip.Dock = DockStyle.Top;
      OpenFileDialog.Filter = "Text files (*.txt)|*.txt|Rich text files (*.rtf)|*.rtf|All files (*.*)|*.*";
      SaveFileDialog.Filter = "Text files (*.txt)|*.txt|Rich text files (*.rtf)|*.rtf";

      // The form: MDI documents, the ribbon on top, the docked windows around them.
      Controls.AddRange(new Control[] { TabStrip, dockSiteLeft, dockSiteRight, dockSiteBottom, dockSiteStatusBar, RibbonControl, ContextMenuBar });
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
      MdiChildActivate += new EventHandler(CloseSearchForms);
      Load += new EventHandler(OnMainWindowLoad);
      FormClosing += new FormClosingEventHandler(OnMainWindowClosing);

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
      ButtonItem item = NewButton(text, cmdToggleOption, setting);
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
