// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// docking. A DockSite is docked to an edge of the main window and holds Bars. A Bar either shows ordinary
// items in a tool strip (toolbar, status bar) or, when it holds DockContainerItems, is a docked window: a
// caption with auto-hide and close buttons, the selected item's control (a PanelDockContainer), and a tab per
// item. An auto-hidden bar shrinks to a strip of buttons; a click on one shows the bar until focus leaves it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Knows the docked bars and saves/restores their layout.</summary>
    public class DotNetBarManager : Component
    {
        public DotNetBarManager() { }
        public DotNetBarManager(IContainer container) { container?.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();

        /// <summary>"bars:" then, per bar, "Name=visible,autohide,selected index" separated by ';'. Other text is ignored.</summary>
        public string LayoutDefinition
        {
            // This get and the set below read and write their own "bars:" text in this stub. The
            // DotNetBarManager in DotNetBar writes its layout as XML. Such XML does not start with
            // "bars:", so the set here ignores it and leaves every bar as it is.
            get
            {
                var parts = new List<string>();
                foreach (var bar in Bars)
                    parts.Add(bar.Name + "=" + (bar.Shown ? 1 : 0) + "," + (bar.AutoHide ? 1 : 0) + "," + bar.SelectedIndex);
                return "bars:" + string.Join(";", parts);
            }
            set
            {
                if (value == null || !value.StartsWith("bars:", StringComparison.Ordinal)) return;
                foreach (var part in value.Substring(5).Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq <= 0) continue;
                    var bar = Bars.Find(b => b.Name == part.Substring(0, eq));
                    var v = part.Substring(eq + 1).Split(',');
                    if (bar == null || v.Length < 3 || !int.TryParse(v[2], out int index)) continue;
                    bar.Visible = v[0] == "1";
                    bar.AutoHide = v[1] == "1";
                    bar.SelectedIndex = index;
                }
            }
        }
    }

    /// <summary>An edge of the window holding bars; it takes the thickness its visible bars need.</summary>
    public class DockSite : Control
    {
        private bool sizing;
        internal Size Requested;

        private bool Vertical => Dock == DockStyle.Left || Dock == DockStyle.Right;
        private bool Edge => Vertical || Dock == DockStyle.Top || Dock == DockStyle.Bottom;

        private List<Bar> VisibleBars()
        {
            var bars = new List<Bar>();
            foreach (Control c in Controls) if (c is Bar b && b.Shown) bars.Add(b);
            return bars;
        }

        internal void RecalcLayout()
        {
            if (Edge)
            {
                int t = 0;
                foreach (var bar in VisibleBars()) t = Math.Max(t, bar.Thickness(Vertical, Requested));
                sizing = true;
                if (Vertical) Width = t; else Height = t;
                sizing = false;
            }
            PerformLayout();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!sizing && (specified & BoundsSpecified.Size) != 0) Requested = new Size(width, height);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); RecalcLayout(); }
        protected override void OnControlRemoved(ControlEventArgs e) { base.OnControlRemoved(e); RecalcLayout(); }
        protected override void OnDockChanged(EventArgs e) { base.OnDockChanged(e); RecalcLayout(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            var bars = VisibleBars();
            int len = Vertical ? Height : Width;
            for (int i = 0; i < bars.Count; i++)
            {
                int a = len * i / bars.Count, b = len * (i + 1) / bars.Count;
                bars[i].SiteSizing = true;
                if (Vertical) bars[i].SetBounds(0, a, Width, b - a); else bars[i].SetBounds(a, 0, b - a, Height);
                bars[i].SiteSizing = false;
            }
        }
    }

    public class Bar : Control, IItemHost
    {
        private readonly ToolStrip strip = ItemStrip.NewStrip();
        private readonly ToolStrip caption = ItemStrip.NewStrip();
        private readonly ToolStrip tabs = ItemStrip.NewStrip();
        private readonly ToolStrip collapsed = ItemStrip.NewStrip();
        private readonly Panel content = new Panel();
        private readonly ToolStripLabel title = new ToolStripLabel();
        private DockContainerItem selected;
        private bool autoHide, popped, shown = true;
        internal bool SiteSizing;
        private Size requested;

        public Bar()
        {
            Items = new SubItemsCollection(this) { Changed = RebuildItems };
            strip.AutoSize = false;
            // Tabs that do not fit the width are reached through the overflow button.
            tabs.CanOverflow = true;
            caption.Items.Add(title);
            var close = new ToolStripButton("x") { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Close" };
            close.Click += (s, e) => Visible = false;
            var pin = new ToolStripButton("\u2190") { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Auto Hide" };
            pin.Click += (s, e) => AutoHide = !autoHide;
            caption.Items.Add(close);
            caption.Items.Add(pin);
            Controls.AddRange(new Control[] { strip, caption, tabs, content, collapsed });
            Leave += (s, e) => { if (popped) { popped = false; Relayout(); } };
        }

        public SubItemsCollection Items { get; }

        /// <summary>The bar's items (and the menus they made) are disposed with it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (var item in Items) item.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Shrinks a docked window to a strip of buttons at its edge.</summary>
        public bool AutoHide { get => autoHide; set { autoHide = value; popped = false; Relayout(); } }

        public DockContainerItem SelectedDockContainerItem { get => selected; set { selected = value; RebuildItems(); } }

        public void RecalcLayout() => RebuildItems();

        internal bool Shown => shown;

        private List<DockContainerItem> DockItems(bool visibleOnly)
        {
            var list = new List<DockContainerItem>();
            foreach (var item in Items) if (item is DockContainerItem d && (!visibleOnly || d.Visible)) list.Add(d);
            return list;
        }

        internal int SelectedIndex
        {
            get => DockItems(false).IndexOf(selected);
            set { var list = DockItems(false); if (value >= 0 && value < list.Count) SelectedDockContainerItem = list[value]; }
        }

        private bool DockMode => DockItems(false).Count > 0;
        private bool Collapsed => autoHide && !popped && DockMode;

        protected override void SetVisibleCore(bool value)
        {
            shown = value;
            base.SetVisibleCore(value);
            (Parent as DockSite)?.RecalcLayout();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!SiteSizing && (specified & BoundsSpecified.Size) != 0) requested = new Size(width, height);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>The thickness the bar wants across its dock site.</summary>
        internal int Thickness(bool vertical, Size siteRequested)
        {
            if (!DockMode) { var p = ItemStrip.Measure(strip, vertical); return vertical ? p.Width : p.Height; }
            if (Collapsed) return 26;
            int own = vertical ? requested.Width : requested.Height, site = vertical ? siteRequested.Width : siteRequested.Height;
            return own > 40 ? own : site > 40 ? site : 220;
        }

        void IItemHost.RebuildItems() => RebuildItems();

        internal virtual void RebuildItems()
        {
            SuspendLayout();
            tabs.Items.Clear();
            collapsed.Items.Clear();
            if (!DockMode) ItemStrip.Fill(strip.Items, Items, false);
            else
            {
                var items = DockItems(true);
                if (selected == null || !items.Contains(selected)) selected = items.Count > 0 ? items[0] : null;
                foreach (var item in DockItems(false))
                {
                    var c = item.Control;
                    if (c == null) continue;
                    if (c.Parent != content) content.Controls.Add(c);
                    // Only the shown control fills the area: Mono would squeeze a hidden one to nothing and lose its
                    // anchored layout.
                    c.Dock = item == selected ? DockStyle.Fill : DockStyle.None;
                    c.Visible = item == selected;
                }
                title.Text = selected != null ? selected.Text : Text;
                var site = Parent as DockSite;
                bool upright = site != null && (site.Dock == DockStyle.Left || site.Dock == DockStyle.Right);
                collapsed.LayoutStyle = upright ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
                foreach (var item in items)
                {
                    var tab = new ToolStripButton(item.Text) { Checked = item == selected };
                    tab.Click += (s, e) => { tabs.OverflowButton.HideDropDown(); SelectedDockContainerItem = item; };
                    tabs.Items.Add(tab);
                    var show = upright ? new ToolStripButton(null, UprightText(item.Text)) { ImageScaling = ToolStripItemImageScaling.None, ToolTipText = item.Text }
                        : new ToolStripButton(item.Text);
                    show.Click += (s, e) => { popped = true; selected = item; RebuildItems(); item.Control?.SelectNextControl(null, true, true, true, true); };
                    collapsed.Items.Add(show);
                }
            }
            ResumeLayout(false);
            Relayout();
        }

        private Image UprightText(string text)
        {
            var size = TextRenderer.MeasureText(string.IsNullOrEmpty(text) ? " " : text, Font);
            var bitmap = new Bitmap(size.Height, size.Width + 4);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.TranslateTransform(size.Height, 0);
                g.RotateTransform(90);
                g.DrawString(text ?? "", Font, SystemBrushes.ControlText, 2, 0);
            }
            return bitmap;
        }

        private void Relayout()
        {
            bool dock = DockMode, folded = Collapsed;
            strip.Visible = !dock;
            collapsed.Visible = folded;
            caption.Visible = content.Visible = dock && !folded;
            tabs.Visible = dock && !folded && tabs.Items.Count > 1;
            PerformLayout();
            (Parent as DockSite)?.RecalcLayout();
        }

        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); RebuildItems(); }

        /// <summary>A docked window's control added to the bar itself goes into the content area.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!(e.Control is ToolStrip) && e.Control != content) RebuildItems();
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (selected == null) title.Text = Text; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (!DockMode) { strip.SetBounds(0, 0, Width, Height); return; }
            if (Collapsed) { collapsed.SetBounds(0, 0, Width, Height); return; }
            int ch = caption.GetPreferredSize(Size.Empty).Height, th = tabs.Items.Count > 1 ? tabs.Items[0].GetPreferredSize(Size.Empty).Height + tabs.Padding.Vertical + 2 : 0;
            caption.AutoSize = false;
            caption.SetBounds(0, 0, Width, ch);
            tabs.SetBounds(0, Height - th, Width, th);
            content.SetBounds(0, ch, Width, Math.Max(0, Height - ch - th));
        }
    }

    /// <summary>A bar that is never shown: it only holds the items used as context menus (ButtonItem.Popup).</summary>
    public class ContextMenuBar : Bar, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public bool AntiAlias { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }

        internal override void RebuildItems() { }
        protected override void SetVisibleCore(bool value) => base.SetVisibleCore(false);
    }

    /// <summary>A docked window of a Bar: its Control (a PanelDockContainer) and its tab text.</summary>
    public class DockContainerItem : BaseItem
    {
        private Control control;

        public Control Control { get => control; set { control = value; (Parent as Bar)?.RebuildItems(); } }
        public override string Text { get => base.Text; set { base.Text = value; (Parent as Bar)?.RebuildItems(); } }
        public override bool Visible { get => base.Visible; set { base.Visible = value; (Parent as Bar)?.RebuildItems(); } }
    }

    public class PanelDockContainer : Panel
    {
        public PanelDockContainer() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
    }
}
