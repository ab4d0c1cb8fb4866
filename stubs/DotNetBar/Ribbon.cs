// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// the ribbon. A RibbonControl is a strip (application button, quick-access items, one button per tab) over
// the selected tab's RibbonPanel; a RibbonPanel lines up its RibbonBars left to right; a RibbonBar shows its
// items in a tool strip with its Text as caption underneath, or, when the panel is too narrow for it, one
// button that drops that tool strip down.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class RibbonControl : Control, IItemHost
    {
        private readonly ToolStrip strip = ItemStrip.NewStrip();
        private readonly ToolStripSeparator qatSeparator = new ToolStripSeparator();
        private RibbonTabItem selected;

        public RibbonControl()
        {
            Items = new SubItemsCollection(this) { Changed = RebuildItems };
            QuickToolbarItems = new SubItemsCollection(this) { Changed = RebuildItems };
            Dock = DockStyle.Top;
            Height = 130;
            Controls.Add(strip);
            StyleManager.Changed += ApplyStyle;
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            BackColor = StyleManager.RibbonColor;
            strip.BackColor = BackColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) StyleManager.Changed -= ApplyStyle;
            base.Dispose(disposing);
        }

        /// <summary>Tabs (RibbonTabItem) and any other items shown on the tab strip.</summary>
        public SubItemsCollection Items { get; }
        /// <summary>Items shown at the left of the tab strip (quick-access toolbar).</summary>
        public SubItemsCollection QuickToolbarItems { get; }
        internal RibbonTabItem SelectedRibbonTabItem => selected;

        /// <summary>Which quick-access items are shown: "qat:" and their names, comma separated. Other text is ignored.</summary>
        public string QatLayout
        {
            get
            {
                var names = new List<string>();
                foreach (var item in QuickToolbarItems)
                    if (item.Visible && !(item is QatCustomizeItem) && !string.IsNullOrEmpty(item.Name)) names.Add(item.Name);
                return "qat:" + string.Join(",", names);
            }
            set
            {
                if (value == null || !value.StartsWith("qat:", StringComparison.Ordinal)) return;
                var names = new HashSet<string>(value.Substring(4).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                foreach (var item in QuickToolbarItems)
                    if (!(item is QatCustomizeItem) && !(item is Office2007StartButton) && !string.IsNullOrEmpty(item.Name)) item.Visible = names.Contains(item.Name);
            }
        }

        void IItemHost.RebuildItems() => RebuildItems();

        internal void RebuildItems()
        {
            strip.SuspendLayout();
            var want = new List<ToolStripItem>();
            foreach (var item in Items)
                if (item is Office2007StartButton) want.Add(item.Realize(false));
            ItemStrip.Collect(QuickToolbarItems, false, want);
            if (want.Count > 0) want.Add(qatSeparator);
            foreach (var item in Items)
                if (!(item is Office2007StartButton)) want.Add(item.Realize(false));
            ItemStrip.Apply(strip.Items, want);
            strip.ResumeLayout();
            foreach (var tab in Tabs)
                if (tab.Panel != null && tab.Panel.Parent != this) Controls.Add(tab.Panel);
            if (selected == null || !Items.Contains(selected) || !selected.Visible) Select(FirstVisibleTab());
            else Select(selected);
        }

        private IEnumerable<RibbonTabItem> Tabs
        {
            get { foreach (var item in Items) if (item is RibbonTabItem tab) yield return tab; }
        }

        internal RibbonTabItem FirstVisibleTab()
        {
            foreach (var tab in Tabs) if (tab.Visible) return tab;
            return null;
        }

        internal void Select(RibbonTabItem tab)
        {
            selected = tab;
            foreach (var t in Tabs)
            {
                t.Resync();
                if (t.Panel != null) t.Panel.Visible = t == tab;
            }
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int h = strip.GetPreferredSize(Size.Empty).Height;
            strip.SetBounds(0, 0, Width, h);
            foreach (var tab in Tabs)
                if (tab.Panel != null && tab.Panel.Parent == this) tab.Panel.SetBounds(0, h, Width, Math.Max(0, Height - h));
        }
    }

    /// <summary>A tab of the ribbon; clicking it shows its Panel.</summary>
    public class RibbonTabItem : BaseItem
    {
        private RibbonPanel panel;
        private RibbonTabItemGroup group;

        public RibbonPanel Panel { get => panel; set { panel = value; (Parent as RibbonControl)?.RebuildItems(); } }

        public RibbonTabItemGroup Group
        {
            get => group;
            set { group?.Tabs.Remove(this); group = value; group?.Tabs.Add(this); Resync(); }
        }

        /// <summary>True while the tab is the selected one.</summary>
        public bool Checked => Parent is RibbonControl ribbon && ribbon.SelectedRibbonTabItem == this;

        public override bool Visible { get => base.Visible && (group == null || group.Visible); set => base.Visible = value; }

        public void Select() => (Parent as RibbonControl)?.Select(this);

        internal void Resync() => Sync();

        protected override void OnClick(EventArgs e) { Select(); base.OnClick(e); }

        /// <summary>The tab strip is laid out again, as Mono places a tab that is shown again only then.</summary>
        protected override void SyncStrip(ToolStripItem strip)
        {
            if (strip is ToolStripButton b) b.Checked = Checked;
            strip.Owner?.PerformLayout();
        }
    }

    /// <summary>A set of tabs shown or hidden together.</summary>
    public class RibbonTabItemGroup : Component
    {
        private bool visible = true;
        internal readonly List<RibbonTabItem> Tabs = new List<RibbonTabItem>();

        public RibbonTabItemGroup() { }
        public RibbonTabItemGroup(IContainer container) { container?.Add(this); }

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                foreach (var tab in Tabs)
                {
                    tab.Resync();
                    if (!value && tab.Checked && tab.Parent is RibbonControl ribbon) ribbon.Select(ribbon.FirstVisibleTab());
                }
            }
        }
    }

    /// <summary>The page of a ribbon tab: lines up its RibbonBars left to right, in the order of Controls.</summary>
    public class RibbonPanel : Panel
    {
        public RibbonPanel() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (e.Control is RibbonBar) e.Control.Dock = DockStyle.None;
            base.OnControlAdded(e);
        }

        private bool layingOut;

        /// <summary>Bars that do not fit the width are collapsed into a button that drops their items down.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (layingOut) return;
            layingOut = true;
            try
            {
                var bars = new List<RibbonBar>();
                foreach (Control c in Controls) if (c is RibbonBar bar && bar.Visible) bars.Add(bar);
                // From the left, each bar is shown whole if it fits beside the others collapsed.
                int total = 2;
                foreach (var bar in bars) total += bar.CollapsedWidth + 2;
                foreach (var bar in bars)
                {
                    int more = bar.ExpandedWidth - bar.CollapsedWidth;
                    bool collapse = ClientSize.Width > 0 && total + more > ClientSize.Width;
                    if (!collapse) total += more;
                    bar.Collapsed = collapse;
                }
                int x = 2;
                foreach (var bar in bars)
                {
                    int w = bar.GetPreferredSize(Size.Empty).Width;
                    bar.SetBounds(x, 2, w, Math.Max(0, ClientSize.Height - 4));
                    x += w + 2;
                }
            }
            finally { layingOut = false; }
        }
    }

    /// <summary>A group of ribbon items with a caption (its Text) underneath.</summary>
    public class RibbonBar : Control, IItemHost
    {
        private const int CaptionHeight = 16;
        private readonly ToolStrip strip = ItemStrip.NewStrip();
        private readonly ToolStrip collapsedStrip = ItemStrip.NewStrip();
        private readonly ToolStripDropDownButton collapsedButton = new ToolStripDropDownButton();
        private StripHost collapsedHost;
        private bool collapsed;

        public RibbonBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Items = new SubItemsCollection(this) { Changed = RebuildItems };
            strip.AutoSize = false;
            Controls.Add(strip);
            collapsedStrip.Items.Add(collapsedButton);
            // A click on a button in the dropped-down bar closes the drop-down, as a menu does.
            strip.ItemClicked += (s, e) => { if (collapsed && !(e.ClickedItem is ToolStripDropDownItem)) collapsedButton.HideDropDown(); };
        }

        /// <summary>The width the bar takes with its items shown.</summary>
        internal int ExpandedWidth
        {
            get
            {
                int tw = TextRenderer.MeasureText(Text ?? "", Font).Width;
                return Math.Max(ItemStrip.Measure(strip, false).Width, tw) + 6;
            }
        }

        /// <summary>The width the bar takes collapsed into one button.</summary>
        internal int CollapsedWidth => collapsedStrip.GetPreferredSize(Size.Empty).Width + 6;

        /// <summary>When true the bar shows one button, named as the bar, that drops the bar's items down.</summary>
        internal bool Collapsed
        {
            get => collapsed;
            set
            {
                if (collapsed == value) return;
                collapsed = value;
                if (value)
                {
                    Controls.Remove(strip);
                    strip.Size = ItemStrip.Measure(strip, false);
                    if (collapsedHost == null) collapsedHost = new StripHost(strip) { AutoSize = false, Margin = Padding.Empty };
                    collapsedHost.Size = strip.Size;
                    collapsedButton.DropDownItems.Add(collapsedHost);
                    Controls.Add(collapsedStrip);
                }
                else
                {
                    collapsedButton.HideDropDown();
                    collapsedButton.DropDownItems.Clear();
                    Controls.Remove(collapsedStrip);
                    Controls.Add(strip);
                }
                PerformLayout();
                Invalidate();
            }
        }

        public SubItemsCollection Items { get; }

        void IItemHost.RebuildItems() => RebuildItems();

        internal void RebuildItems()
        {
            strip.SuspendLayout();
            ItemStrip.Fill(strip.Items, Items, false);
            strip.ResumeLayout();
            Parent?.PerformLayout();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var p = ItemStrip.Measure(strip, false);
            return new Size(collapsed ? CollapsedWidth : ExpandedWidth, p.Height + CaptionHeight + 4);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (collapsed) collapsedStrip.SetBounds(2, 2, Math.Max(0, Width - 4), collapsedStrip.GetPreferredSize(Size.Empty).Height);
            else strip.SetBounds(2, 2, Math.Max(0, Width - 4), Math.Max(0, Height - CaptionHeight - 4));
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); collapsedButton.Text = Text; Invalidate(); Parent?.PerformLayout(); }

        /// <summary>The strip and host that are not among the bar's controls are disposed with it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) { collapsedHost?.Dispose(); strip.Dispose(); collapsedStrip.Dispose(); }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var caption = new Rectangle(0, Height - CaptionHeight - 1, Width, CaptionHeight);
            TextRenderer.DrawText(e.Graphics, Text, Font, caption, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            e.Graphics.DrawLine(SystemPens.ControlDark, Width - 1, 2, Width - 1, Height - 3);
        }
    }
}
