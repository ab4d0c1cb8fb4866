// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// the wizard. One WizardPage shows at a time; an interior page gets a header with its title and description.
// The footer's Back/Next/Finish/Cancel buttons follow each page's button states (Auto: Back when there is a
// page to go back to; an exterior page after the first is an end page: Finish there and on the last page,
// Next on the other pages when a page follows; Cancel always) and raise the page-change events, which may
// redirect or cancel the change.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eWizardButtonState { Auto, True, False }
    public enum eWizardPageChangeSource { BackButton, NextButton, Code }
    public enum eWizardStyle { Default, Office2007 }
    public enum eWizardTitleImageAlignment { Left, Right }

    public class WizardPageChangeEventArgs : EventArgs
    {
        public WizardPageChangeEventArgs(WizardPage newPage, WizardPage oldPage, eWizardPageChangeSource source)
        { NewPage = newPage; OldPage = oldPage; PageChangeSource = source; }
        public WizardPage NewPage { get; set; }
        public WizardPage OldPage { get; }
        public eWizardPageChangeSource PageChangeSource { get; }
    }

    /// <summary>Set NewPage to go elsewhere, or Cancel to stay.</summary>
    public class WizardCancelPageChangeEventArgs : WizardPageChangeEventArgs
    {
        public WizardCancelPageChangeEventArgs(WizardPage newPage, WizardPage oldPage, eWizardPageChangeSource source) : base(newPage, oldPage, source) { }
        public bool Cancel { get; set; }
    }

    public delegate void WizardPageChangeEventHandler(object sender, WizardPageChangeEventArgs e);
    public delegate void WizardCancelPageChangeEventHandler(object sender, WizardCancelPageChangeEventArgs e);

    public class WizardPageCollection : Collection<WizardPage>
    {
        private readonly Wizard wizard;
        internal WizardPageCollection(Wizard wizard) { this.wizard = wizard; }

        public void AddRange(WizardPage[] pages) { foreach (var page in pages) Add(page); }

        protected override void InsertItem(int index, WizardPage page) { base.InsertItem(index, page); wizard.PageAdded(page); }
        protected override void RemoveItem(int index) { wizard.Controls.Remove(this[index]); base.RemoveItem(index); wizard.UpdateButtons(); }
    }

    public class WizardPage : Panel
    {
        private eWizardButtonState back, next, finish, cancel;
        private bool interior = true;
        private string title = "", description = "";

        public WizardPage() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }

        private Wizard Wizard => Parent as Wizard;

        public eWizardButtonState BackButtonEnabled { get => back; set { back = value; Wizard?.UpdateButtons(); } }
        public eWizardButtonState NextButtonEnabled { get => next; set { next = value; Wizard?.UpdateButtons(); } }
        public eWizardButtonState FinishButtonEnabled { get => finish; set { finish = value; Wizard?.UpdateButtons(); } }
        public eWizardButtonState CancelButtonEnabled { get => cancel; set { cancel = value; Wizard?.UpdateButtons(); } }
        /// <summary>An interior page is shown under the wizard's header; an exterior one (welcome, end) fills the wizard.</summary>
        public bool InteriorPage { get => interior; set { interior = value; Wizard?.PerformLayout(); Wizard?.UpdateButtons(); } }
        public string PageTitle { get => title; set { title = value ?? ""; Wizard?.Invalidate(); } }
        public string PageDescription { get => description; set { description = value ?? ""; Wizard?.Invalidate(); } }
        public bool AntiAlias { get; set; } = true;
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();

        public event WizardPageChangeEventHandler AfterPageDisplayed;
        public event WizardPageChangeEventHandler AfterPageHidden;
        public event CancelEventHandler NextButtonClick;

        internal void RaiseDisplayed(WizardPageChangeEventArgs e) => AfterPageDisplayed?.Invoke(this, e);
        internal void RaiseHidden(WizardPageChangeEventArgs e) => AfterPageHidden?.Invoke(this, e);
        internal void RaiseNextButtonClick(CancelEventArgs e) => NextButtonClick?.Invoke(this, e);
    }

    public class Wizard : UserControl
    {
        private const int FooterHeight = 46, HeaderHeight = 60;
        private readonly Button back = new Button { Text = "< Back" }, next = new Button { Text = "Next >" },
            finish = new Button { Text = "Finish" }, cancel = new Button { Text = "Cancel" }, help = new Button { Text = "Help" };
        private readonly Stack<WizardPage> history = new Stack<WizardPage>();
        private WizardPage current;
        private int titleIndent = 10, descriptionIndent = 10;

        public Wizard()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            WizardPages = new WizardPageCollection(this);
            Controls.AddRange(new Control[] { back, next, finish, cancel, help });
            // On the wizard's own colour a disabled button's text looks like an enabled one's.
            foreach (var b in new[] { back, next, finish, cancel, help }) b.BackColor = SystemColors.Control;
            back.Click += (s, e) => Go(history.Count > 0 ? history.Peek() : null, eWizardPageChangeSource.BackButton);
            next.Click += (s, e) =>
            {
                var args = new CancelEventArgs();
                current?.RaiseNextButtonClick(args);
                if (!args.Cancel) Go(FollowingPage(), eWizardPageChangeSource.NextButton);
            };
            finish.Click += (s, e) => FinishButtonClick?.Invoke(this, new CancelEventArgs());
            cancel.Click += (s, e) => CancelButtonClick?.Invoke(this, new CancelEventArgs());
            UpdateButtons();
        }

        public WizardPageCollection WizardPages { get; }
        public eWizardStyle ButtonStyle { get; set; }
        public int FinishButtonTabIndex { get => finish.TabIndex; set => finish.TabIndex = value; }
        public ElementStyle FooterStyle { get; } = new ElementStyle();
        public ElementStyle HeaderStyle { get; } = new ElementStyle();
        public Font HeaderCaptionFont { get; set; }
        public int HeaderTitleIndent { get => titleIndent; set { titleIndent = value; Invalidate(); } }
        public int HeaderDescriptionIndent { get => descriptionIndent; set { descriptionIndent = value; Invalidate(); } }
        /// <summary>
        /// HeaderImageAlignment, HeaderImageSize and HeaderShadowVisible are only stored in this
        /// stub. OnPaint draws no header image and no shadow, which the DotNetBar Wizard does draw.
        /// </summary>
        public eWizardTitleImageAlignment HeaderImageAlignment { get; set; }
        public Size HeaderImageSize { get; set; }
        public bool HeaderShadowVisible { get; set; }
        /// <summary>
        /// The Help button here raises no event when it is clicked, and it is shown unless
        /// HelpButtonVisible is set to false.
        /// </summary>
        public bool HelpButtonVisible { get => help.Visible; set => help.Visible = value; }
        /// <summary>
        /// LicenseKey is only stored in this stub; no license check is made with it, as it is in
        /// DotNetBar.
        /// </summary>
        public string LicenseKey { get; set; }

        public event WizardCancelPageChangeEventHandler WizardPageChanging;
        public event WizardPageChangeEventHandler WizardPageChanged;
        public event CancelEventHandler CancelButtonClick;
        public event CancelEventHandler FinishButtonClick;

        /// <summary>Moves to the following page as the Next button would, whatever the button's state.</summary>
        public void NavigateNext() => Go(FollowingPage(), eWizardPageChangeSource.Code);

        private WizardPage FollowingPage()
        {
            int i = current == null ? -1 : WizardPages.IndexOf(current);
            return i + 1 < WizardPages.Count ? WizardPages[i + 1] : null;
        }

        internal void PageAdded(WizardPage page)
        {
            if (page.Parent != this) Controls.Add(page);
            page.Visible = current == null ? WizardPages.IndexOf(page) == 0 : page == current;
            PerformLayout();
            UpdateButtons();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (current == null && WizardPages.Count > 0) Show(WizardPages[0], null, eWizardPageChangeSource.Code);
        }

        private void Go(WizardPage target, eWizardPageChangeSource source)
        {
            var old = current;
            var args = new WizardCancelPageChangeEventArgs(target, old, source);
            WizardPageChanging?.Invoke(this, args);
            var page = args.NewPage;
            if (args.Cancel || page == null || page == old) return;
            if (source == eWizardPageChangeSource.BackButton)
            {
                if (history.Contains(page)) while (history.Pop() != page) { }
            }
            else if (old != null) history.Push(old);
            Show(page, old, source);
        }

        private void Show(WizardPage page, WizardPage old, eWizardPageChangeSource source)
        {
            current = page;
            foreach (var p in WizardPages) p.Visible = p == page;
            PerformLayout();
            Invalidate();
            UpdateButtons();
            var e = new WizardPageChangeEventArgs(page, old, source);
            old?.RaiseHidden(e);
            page.RaiseDisplayed(e);
            WizardPageChanged?.Invoke(this, e);
        }

        private static bool State(eWizardButtonState state, bool auto) => state == eWizardButtonState.True || (state == eWizardButtonState.Auto && auto);

        internal void UpdateButtons()
        {
            var p = current ?? (WizardPages.Count > 0 ? WizardPages[0] : null);
            int i = p == null ? -1 : WizardPages.IndexOf(p);
            bool endPage = p != null && !p.InteriorPage && i > 0;
            back.Enabled = p != null && State(p.BackButtonEnabled, history.Count > 0);
            next.Enabled = p != null && State(p.NextButtonEnabled, i < WizardPages.Count - 1 && !endPage);
            finish.Enabled = p != null && State(p.FinishButtonEnabled, i == WizardPages.Count - 1 || endPage);
            cancel.Enabled = p != null && State(p.CancelButtonEnabled, true);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int top = Height - FooterHeight, y = top + (FooterHeight - 23) / 2, x = Width - 8;
            foreach (var b in new[] { cancel, finish, next, back })
            {
                x -= 75;
                b.SetBounds(x, y, 75, 23);
                x -= b == finish ? 12 : b == cancel ? 8 : 0;
            }
            help.SetBounds(8, y, 75, 23);
            foreach (var page in WizardPages)
            {
                if (page.InteriorPage) page.SetBounds(7, HeaderHeight + 12, Math.Max(0, Width - 14), Math.Max(0, top - HeaderHeight - 24));
                else page.SetBounds(0, 0, Width, Math.Max(0, top));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int top = Height - FooterHeight;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, top, Width, top);
            if (current == null || !current.InteriorPage) return;
            var line = HeaderStyle.BorderBottomColor.IsEmpty ? SystemColors.ControlDark : HeaderStyle.BorderBottomColor;
            using (var pen = new Pen(line)) e.Graphics.DrawLine(pen, 0, HeaderHeight, Width, HeaderHeight);
            var flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
            using (var bold = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, current.PageTitle, HeaderCaptionFont ?? bold,
                    new Rectangle(titleIndent, 8, Width - titleIndent - 8, 18), ForeColor, flags);
            TextRenderer.DrawText(e.Graphics, current.PageDescription, Font,
                new Rectangle(descriptionIndent, 28, Width - descriptionIndent - 8, HeaderHeight - 30), ForeColor, flags);
        }
    }
}
