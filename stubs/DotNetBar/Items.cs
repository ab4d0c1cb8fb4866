// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// commands and the items that ribbons, bars and menus hold. Each item shows through a Windows Forms
// ToolStrip item that it creates when a bar or menu takes it (a menu entry in menus, a tool button in bars).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace DevComponents.DotNetBar
{
    /// <summary>What a clicked item hands to its command's Executed handlers (the item is the sender).</summary>
    public interface ICommandSource
    {
        Command Command { get; set; }
        object CommandParameter { get; set; }
    }

    /// <summary>An action shared by several items and buttons; they run it when clicked and show its Checked/Enabled.
    /// Run from code (Execute) it is its own source, with its own CommandParameter (null unless set).</summary>
    public class Command : Component, ICommandSource
    {
        private bool enabled = true, isChecked;
        private string text;
        internal bool CheckedWasSet;
        internal readonly List<ICommandSource> Sources = new List<ICommandSource>();
        internal event Action<Command> StateChanged;

        public Command() { }
        public Command(IContainer container) { container?.Add(this); }

        public string Name { get; set; }
        public string Text { get => text; set { text = value; StateChanged?.Invoke(this); } }
        public bool Enabled { get => enabled; set { enabled = value; StateChanged?.Invoke(this); } }
        public bool Checked { get => isChecked; set { isChecked = value; CheckedWasSet = true; StateChanged?.Invoke(this); } }
        public object CommandParameter { get; set; }
        Command ICommandSource.Command { get => this; set { } }

        public event EventHandler Executed;

        /// <summary>Runs the command with the command itself as sender.</summary>
        public void Execute() => Executed?.Invoke(this, EventArgs.Empty);

        internal void ExecuteFrom(object source) => Executed?.Invoke(source, EventArgs.Empty);

        /// <summary>Clicks the first enabled item or button bound to the command (so handlers see its CommandParameter).</summary>
        public void RaiseClick()
        {
            foreach (var source in Sources.ToArray())
            {
                if (source is BaseItem item && item.Enabled) { item.PerformClick(); return; }
                if (source is ButtonX button && button.Enabled) { button.ClickFromCommand(); return; }
            }
            Execute();
        }

        internal static void Bind(ICommandSource source, ref Command field, Command value, Action<Command> changed)
        {
            if (field == value) return;
            if (field != null) { field.Sources.Remove(source); field.StateChanged -= changed; }
            field = value;
            if (value == null) return;
            value.Sources.Add(source);
            value.StateChanged += changed;
            changed(value);
        }
    }

    /// <summary>Items held by an item, bar or ribbon: indexable by position or by Name.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly object owner;
        internal Action Changed;

        internal SubItemsCollection(object owner) { this.owner = owner; }

        public BaseItem this[string name]
        {
            get { foreach (var item in this) if (item.Name == name) return item; return null; }
        }

        public void AddRange(BaseItem[] items) { foreach (var item in items) Add(item); }

        protected override void InsertItem(int index, BaseItem item) { base.InsertItem(index, item); item.Parent = owner; Changed?.Invoke(); }
        protected override void SetItem(int index, BaseItem item) { base.SetItem(index, item); item.Parent = owner; Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
    }

    /// <summary>Puts items into a tool strip or menu; containers are opened out in menus.</summary>
    internal static class ItemStrip
    {
        /// <summary>The ToolStrip items that show the given items, with a separator before each BeginGroup item.</summary>
        public static List<ToolStripItem> Collect(IEnumerable<BaseItem> items, bool menu, List<ToolStripItem> into = null)
        {
            var list = into ?? new List<ToolStripItem>();
            foreach (var item in new List<BaseItem>(items))
            {
                if (item.BeginGroup && list.Count > 0) list.Add(item.Separator);
                if (menu && item is ItemContainer container) Collect(container.SubItems, true, list);
                else list.Add(item.Realize(menu));
            }
            return list;
        }

        /// <summary>Makes the collection hold exactly these items, moving as few as possible (items that stay are not
        /// taken out and put back, which would lose hosted controls on some runtimes).</summary>
        public static void Apply(ToolStripItemCollection target, List<ToolStripItem> want)
        {
            for (int i = target.Count - 1; i >= 0; i--) if (!want.Contains(target[i])) target.RemoveAt(i);
            int j = 0;
            foreach (ToolStripItem t in target)
            {
                while (j < want.Count && want[j] != t) j++;
                if (j++ >= want.Count) { target.Clear(); break; }
            }
            for (int k = 0; k < want.Count; k++)
                if (k >= target.Count || target[k] != want[k]) target.Insert(k, want[k]);
        }

        public static void Fill(ToolStripItemCollection target, IEnumerable<BaseItem> items, bool menu) => Apply(target, Collect(items, menu));

        /// <summary>The size a strip needs for its shown items.</summary>
        public static Size Measure(ToolStrip strip, bool vertical)
        {
            int along = 0, across = 0;
            foreach (ToolStripItem item in strip.Items)
            {
                if (!item.Available) continue;
                var p = item is ToolStripControlHost host && !host.AutoSize ? host.Size : item.GetPreferredSize(Size.Empty);
                p += item.Margin.Size;
                along += vertical ? p.Height : p.Width;
                across = Math.Max(across, vertical ? p.Width : p.Height);
            }
            var size = vertical ? new Size(across, along) : new Size(along, across);
            return size + strip.Padding.Size + new Size(4, 2);
        }

        public static ToolStrip NewStrip(bool vertical = false) => new ToolStrip
        {
            GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, Dock = DockStyle.None, AutoSize = true,
            LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow,
        };
    }

    public class BaseItem : Component, ICommandSource
    {
        private string name = "", text = "", tooltip = "";
        private bool enabled = true, visible = true, beginGroup;
        private Command command;
        internal ToolStripItem Strip;
        private bool stripInMenu;
        internal object Parent;
        private ToolStripSeparator separator;
        internal ToolStripSeparator Separator => separator ?? (separator = new ToolStripSeparator());

        public BaseItem() { SubItems = new SubItemsCollection(this) { Changed = OnSubItemsChanged }; }
        protected BaseItem(string name, string text) : this() { this.name = name ?? ""; this.text = text ?? ""; }

        public string Name { get => name; set { name = value ?? ""; Sync(); } }
        public virtual string Text { get => text; set { text = value ?? ""; Sync(); } }
        public object Tag { get; set; }
        public virtual bool Enabled { get => enabled; set { enabled = value; Sync(); } }
        public virtual bool Visible { get => visible; set { visible = value; Sync(); } }
        public bool BeginGroup { get => beginGroup; set { beginGroup = value; } }
        public string Tooltip { get => tooltip; set { tooltip = value ?? ""; Sync(); } }
        public SubItemsCollection SubItems { get; }
        public object CommandParameter { get; set; }
        public Command Command { get => command; set => global::DevComponents.DotNetBar.Command.Bind(this, ref command, value, OnCommandChanged); }

        public event EventHandler Click;

        public override string ToString() => Text;

        /// <summary>Acts as if the user clicked the item.</summary>
        public void PerformClick() { if (Enabled) OnClick(EventArgs.Empty); }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
            command?.ExecuteFrom(this);
        }

        protected virtual void OnCommandChanged(Command c)
        {
            Enabled = c.Enabled;
            if (!string.IsNullOrEmpty(c.Text)) Text = c.Text;
        }

        /// <summary>The ToolStrip item that shows this item, made for a menu or for a bar.</summary>
        internal ToolStripItem Realize(bool menu)
        {
            if (Strip == null || stripInMenu != menu)
            {
                var created = CreateStripItem(menu);
                stripInMenu = menu;
                if (created != Strip)
                {
                    Strip = created;
                    created.Click += (s, e) => { if (ClickFromStrip) PerformClick(); };
                    if (created is ToolStripDropDownItem dd)
                    {
                        FillDropDown(dd);
                        dd.DropDownOpening += (s, e) => FillDropDown(dd);
                        dd.DropDownOpened += (s, e) => OnExpandChange();
                        dd.DropDownClosed += (s, e) => OnExpandChange();
                    }
                }
            }
            Sync();
            return Strip;
        }

        protected virtual bool ClickFromStrip => !(Strip is ToolStripDropDownItem dd && dd.HasDropDownItems);
        protected virtual ToolStripItem CreateStripItem(bool menu) => menu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
        protected virtual void FillDropDown(ToolStripDropDownItem dd)
        {
            ItemStrip.Fill(dd.DropDownItems, SubItems, true);
        }
        protected virtual void OnExpandChange() { }

        protected virtual void OnSubItemsChanged()
        {
            if (Strip is ToolStripDropDownItem dd) FillDropDown(dd);
        }

        /// <summary>Shows the item's state on its ToolStrip item.</summary>
        protected void Sync()
        {
            if (Strip == null) return;
            Strip.Name = name;
            if (!(Strip is ToolStripControlHost)) Strip.Text = Text;
            Strip.Enabled = Enabled;
            Strip.Available = Visible;
            Strip.ToolTipText = tooltip;
            SyncStrip(Strip);
        }

        protected virtual void SyncStrip(ToolStripItem strip) { }
    }

    public class ButtonItem : BaseItem
    {
        private bool isChecked;
        private Image image;
        private ContextMenuStrip popup;
        private Timer pulseTimer;

        public ButtonItem() { }
        public ButtonItem(string name, string text) : base(name, text) { }

        public bool Checked { get => isChecked; set { isChecked = value; Sync(); } }
        public Image Image { get => image; set { image = value; Sync(); } }
        /// <summary>Checked flips on every click (toggle buttons).</summary>
        public bool AutoCheckOnClick { get; set; }
        /// <summary>A click on a button with sub-items opens them.</summary>
        public bool AutoExpandOnClick { get; set; }

        public event EventHandler ExpandChange;

        /// <summary>True while the item's drop-down or pop-up menu is open.</summary>
        public bool Expanded
        {
            get => (popup != null && popup.Visible) || (Strip is ToolStripDropDownItem dd && dd.HasDropDownItems && dd.DropDown.Visible);
            set
            {
                if (value) { if (Strip is ToolStripDropDownItem dd) dd.ShowDropDown(); return; }
                if (popup != null && popup.Visible) popup.Close();
                if (Strip is ToolStripDropDownItem d && d.HasDropDownItems && d.DropDown.Visible) d.HideDropDown();
            }
        }

        /// <summary>Shows the sub-items as a context menu at a screen point.</summary>
        public void Popup(Point screenPoint)
        {
            if (popup == null)
            {
                popup = new ContextMenuStrip();
                popup.Opened += (s, e) => OnExpandChange();
                // A menu that took the keyboard (a text box in it) gives it back to the window of its bar.
                popup.Closed += (s, e) => { if (popup.ContainsFocus) (Parent as Control)?.FindForm()?.Activate(); OnExpandChange(); };
            }
            ItemStrip.Fill(popup.Items, SubItems, true);
            popup.Show(screenPoint);
        }

        /// <summary>Shows the sub-items as a context menu; the menu is always kept on the screen.</summary>
        public void PopupMenu(int x, int y, bool verifyScreenPosition) => Popup(new Point(x, y));

        /// <summary>Flashes the item a number of times to draw attention.</summary>
        public void Pulse(int count)
        {
            pulseTimer?.Dispose();
            int left = Math.Max(0, count) * 2;
            pulseTimer = new Timer { Interval = 250 };
            pulseTimer.Tick += (s, e) =>
            {
                if (Strip != null) Strip.BackColor = left % 2 == 0 ? Color.Empty : Color.Orange;
                if (left-- <= 0) { pulseTimer.Stop(); if (Strip != null) Strip.BackColor = Color.Empty; }
            };
            pulseTimer.Start();
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnCommandChanged(Command c)
        {
            base.OnCommandChanged(c);
            if (c.CheckedWasSet) Checked = c.Checked;
        }

        protected override void OnExpandChange() => ExpandChange?.Invoke(this, EventArgs.Empty);

        internal virtual bool HasDropDown => SubItems.Count > 0;

        protected override ToolStripItem CreateStripItem(bool menu)
        {
            if (menu) return new ToolStripMenuItem();
            if (HasDropDown) return new ToolStripDropDownButton();
            return new ToolStripButton();
        }

        protected override void SyncStrip(ToolStripItem strip)
        {
            strip.Image = image;
            if (strip is ToolStripButton b) b.Checked = isChecked;
            if (strip is ToolStripMenuItem m) m.Checked = isChecked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { popup?.Dispose(); pulseTimer?.Dispose(); }
            base.Dispose(disposing);
        }
    }

    /// <summary>The application button at the left of the ribbon; it always opens its sub-items.</summary>
    public class Office2007StartButton : ButtonItem
    {
        internal override bool HasDropDown => true;
    }

    /// <summary>The quick-access toolbar's menu: shows or hides each quick-access item.</summary>
    public class QatCustomizeItem : ButtonItem
    {
        internal override bool HasDropDown => true;

        protected override ToolStripItem CreateStripItem(bool menu)
        {
            var item = base.CreateStripItem(menu);
            if (!menu) item.DisplayStyle = ToolStripItemDisplayStyle.Text;
            return item;
        }

        protected override void SyncStrip(ToolStripItem strip) { if (string.IsNullOrEmpty(Text)) strip.Text = "\u25BE"; }

        protected override void FillDropDown(ToolStripDropDownItem dd)
        {
            dd.DropDownItems.Clear();
            if (!(Parent is RibbonControl ribbon)) return;
            foreach (var item in ribbon.QuickToolbarItems)
            {
                if (item == this || item is Office2007StartButton) continue;
                var entry = new ToolStripMenuItem(string.IsNullOrEmpty(item.Text) ? item.Name : item.Text) { Checked = item.Visible };
                entry.Click += (s, e) => item.Visible = !item.Visible;
                dd.DropDownItems.Add(entry);
            }
        }
    }

    public class LabelItem : BaseItem
    {
        protected override ToolStripItem CreateStripItem(bool menu) => new ToolStripLabel();
    }

    /// <summary>A text box in a bar or menu; ToString() gives the typed text.</summary>
    public class TextBoxItem : BaseItem
    {
        private readonly TextBoxX box = new TextBoxX { Width = 150 };
        private readonly ToolStripControlHost host;

        public TextBoxItem() : this("") { }
        public TextBoxItem(string name) : base(name, "")
        {
            host = new StripHost(box) { AutoSize = false, Size = new Size(box.Width, box.PreferredHeight) };
            box.Click += (s, e) => PerformClick();
            box.KeyDown += (s, e) =>
            {
                KeyDown?.Invoke(this, e);
                // Return (the text taken) and Escape close the menu the box is in, as a menu item does.
                if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape) && host.Owner is ToolStripDropDown menu) menu.Close(ToolStripDropDownCloseReason.ItemClicked);
            };
        }

        public override string Text { get => box.Text; set => box.Text = value ?? ""; }
        public string WatermarkText { get => box.WatermarkText; set => box.WatermarkText = value; }
        public eWatermarkBehavior WatermarkBehavior { get => box.WatermarkBehavior; set => box.WatermarkBehavior = value; }

        public event KeyEventHandler KeyDown;

        protected override bool ClickFromStrip => false;
        protected override ToolStripItem CreateStripItem(bool menu) => host;
    }

    public class ComboBoxItem : BaseItem
    {
        private readonly ToolStripComboBox combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public ComboBoxItem() { combo.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e); }

        public ComboBox.ObjectCollection Items => combo.Items;
        public int SelectedIndex { get => combo.SelectedIndex; set => combo.SelectedIndex = value; }
        public Editors.ComboItem SelectedItem { get => combo.SelectedItem as Editors.ComboItem; set => combo.SelectedItem = value; }
        /// <summary>The text shown in the box: the selected entry's Text.</summary>
        public override string Text { get => combo.Text; set { } }

        public event EventHandler SelectedIndexChanged;

        protected override bool ClickFromStrip => false;
        protected override ToolStripItem CreateStripItem(bool menu) => combo;
    }

    /// <summary>A track bar with a caption; clicking the caption runs the item's Click and Command.</summary>
    public class SliderItem : BaseItem
    {
        private readonly Label caption = new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Cursor = Cursors.Hand };
        private readonly TrackBar track = new TrackBar { TickStyle = TickStyle.None, AutoSize = false, Height = 22, Width = 110, Dock = DockStyle.Right, Minimum = 0, Maximum = 100 };
        private readonly ToolStripControlHost host;

        public SliderItem()
        {
            var panel = new FixedPanel { Height = 22, Width = 160 };
            panel.Controls.Add(caption);
            panel.Controls.Add(track);
            host = new StripHost(panel) { AutoSize = false, Size = panel.Size };
            caption.Click += (s, e) => PerformClick();
            track.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public int Minimum { get => track.Minimum; set => track.Minimum = value; }
        public int Maximum { get => track.Maximum; set => track.Maximum = value; }
        /// <summary>Kept within Minimum..Maximum.</summary>
        public int Value { get => track.Value; set => track.Value = Math.Max(track.Minimum, Math.Min(track.Maximum, value)); }
        public override string Text { get => caption.Text; set => caption.Text = value ?? ""; }

        public event EventHandler ValueChanged;

        protected override bool ClickFromStrip => false;
        protected override ToolStripItem CreateStripItem(bool menu) => host;
    }

    public class ProgressBarItem : BaseItem
    {
        private readonly ToolStripProgressBar bar = new ToolStripProgressBar();

        public int Minimum { get => bar.Minimum; set => bar.Minimum = value; }
        public int Maximum { get => bar.Maximum; set => bar.Maximum = value; }
        /// <summary>Kept within Minimum..Maximum.</summary>
        public int Value { get => bar.Value; set => bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value)); }

        protected override bool ClickFromStrip => false;
        protected override ToolStripItem CreateStripItem(bool menu) => bar;
    }

    /// <summary>Hosts any control in a bar or menu.</summary>
    public class ControlContainerItem : BaseItem
    {
        private Control control;
        private ToolStripControlHost host;

        public Control Control
        {
            get => control;
            set { control = value; host = null; Strip = null; (Parent as IItemHost)?.RebuildItems(); }
        }

        protected override bool ClickFromStrip => false;
        protected override ToolStripItem CreateStripItem(bool menu) => host ?? (host = new StripHost(control ?? new Panel { Size = new Size(1, 1) }));
    }

    /// <summary>Groups items in a row or column inside a bar; in menus its items are listed in place.</summary>
    public class ItemContainer : BaseItem
    {
        private ToolStrip inner;

        public eOrientation LayoutOrientation { get; set; }

        /// <summary>Setting false closes the menu the container's items are shown in.</summary>
        public bool Expanded
        {
            get => Parent is ButtonItem b && b.Expanded;
            set
            {
                if (value) return;
                for (object p = Parent; p is BaseItem item; p = item.Parent)
                    if (item is ButtonItem button) button.Expanded = false;
                foreach (var item in SubItems)
                    if (item.Strip?.Owner is ToolStripDropDown dropDown && dropDown.Visible) dropDown.Close();
            }
        }

        protected override bool ClickFromStrip => false;

        protected override ToolStripItem CreateStripItem(bool menu)
        {
            inner = ItemStrip.NewStrip(LayoutOrientation == eOrientation.Vertical);
            inner.AutoSize = false;
            FillInner();
            return new StripHost(inner) { Margin = Padding.Empty, AutoSize = false, Size = inner.Size };
        }

        protected override void OnSubItemsChanged() => FillInner();

        private void FillInner()
        {
            if (inner == null) return;
            inner.SuspendLayout();
            ItemStrip.Fill(inner.Items, SubItems, false);
            inner.ResumeLayout();
            inner.Size = ItemStrip.Measure(inner, LayoutOrientation == eOrientation.Vertical);
            if (Strip != null) Strip.Size = inner.Size;
        }
    }

    /// <summary>Hosts a control in a tool strip. Mono's host disposes its control even when finalized, on the finalizer
    /// thread; this one only when disposed.</summary>
    internal class StripHost : ToolStripControlHost
    {
        public StripHost(Control control) : base(control) { }
        protected override void Dispose(bool disposing) { if (disposing) base.Dispose(disposing); }
    }

    /// <summary>A panel that wants exactly its size when hosted in a tool strip.</summary>
    internal class FixedPanel : Panel
    {
        public override Size GetPreferredSize(Size proposedSize) => Size;
    }

    /// <summary>A control that shows a list of items in a tool strip.</summary>
    internal interface IItemHost { void RebuildItems(); }

    public class ColorPreviewEventArgs : EventArgs
    {
        public ColorPreviewEventArgs(Color color) { Color = color; }
        public Color Color { get; }
    }

    /// <summary>A button whose drop-down offers a palette of colours; clicking the button part re-applies SelectedColor.</summary>
    public class ColorPickerDropDown : ButtonItem
    {
        private static readonly Color[] Palette =
        {
            Color.Black, Color.DimGray, Color.Gray, Color.DarkGray, Color.Silver, Color.LightGray, Color.Gainsboro, Color.White,
            Color.DarkRed, Color.Red, Color.OrangeRed, Color.Orange, Color.Gold, Color.Yellow, Color.YellowGreen, Color.Lime,
            Color.DarkGreen, Color.Green, Color.SeaGreen, Color.Teal, Color.DarkCyan, Color.Cyan, Color.SkyBlue, Color.DodgerBlue,
            Color.Navy, Color.Blue, Color.RoyalBlue, Color.SlateBlue, Color.Indigo, Color.Purple, Color.Magenta, Color.HotPink,
            Color.Maroon, Color.Brown, Color.Chocolate, Color.Peru, Color.Tan, Color.Khaki, Color.PaleGreen, Color.LightBlue,
        };
        private Color selected = Color.Empty;
        private Bitmap swatch;

        /// <summary>Setting it from code does not raise SelectedColorChanged; a pick in the palette does.</summary>
        public Color SelectedColor { get => selected; set { selected = value; Sync(); } }

        public event EventHandler SelectedColorChanged;
        public event EventHandler<ColorPreviewEventArgs> ColorPreview;

        internal override bool HasDropDown => true;
        protected override bool ClickFromStrip => false;

        protected override ToolStripItem CreateStripItem(bool menu)
        {
            if (menu) return new ToolStripMenuItem();
            var split = new ToolStripSplitButton();
            split.ButtonClick += (s, e) => PerformClick();
            return split;
        }

        protected override void FillDropDown(ToolStripDropDownItem dd)
        {
            if (dd.DropDownItems.Count > 0) return;
            var grid = new FixedPanel { Size = new Size(8 * 18 + 4, 5 * 18 + 4), BackColor = SystemColors.Window };
            for (int i = 0; i < Palette.Length; i++)
            {
                var color = Palette[i];
                var cell = new Panel { BackColor = color, BorderStyle = BorderStyle.FixedSingle, Bounds = new Rectangle(2 + i % 8 * 18, 2 + i / 8 * 18, 16, 16) };
                cell.MouseEnter += (s, e) => ColorPreview?.Invoke(this, new ColorPreviewEventArgs(color));
                // The pick comes before the drop-down closes, as handlers of the closing look at what was picked.
                cell.Click += (s, e) => { Pick(color); dd.HideDropDown(); };
                grid.Controls.Add(cell);
            }
            dd.DropDownItems.Add(new StripHost(grid) { AutoSize = false, Size = grid.Size });
            var more = new ToolStripMenuItem("More Colors...");
            more.Click += (s, e) =>
            {
                using (var dialog = new ColorDialog { Color = selected.IsEmpty ? Color.Black : selected, FullOpen = true })
                    if (dialog.ShowDialog() == DialogResult.OK) Pick(dialog.Color);
            };
            dd.DropDownItems.Add(more);
        }

        private void Pick(Color color)
        {
            SelectedColor = color;
            SelectedColorChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void SyncStrip(ToolStripItem strip)
        {
            base.SyncStrip(strip);
            if (Image != null) return;
            swatch?.Dispose();
            swatch = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(swatch))
            using (var brush = new SolidBrush(selected.IsEmpty ? Color.Transparent : selected))
            {
                g.FillRectangle(brush, 0, 0, 16, 16);
                g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
            }
            strip.Image = swatch;
        }
    }
}

namespace DevComponents.Editors
{
    /// <summary>An entry of a ComboBoxItem; it shows (and ToString() gives) its Text.</summary>
    public class ComboItem
    {
        public ComboItem() { }
        public ComboItem(string name, string text) { Name = name; Text = text; }
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public override string ToString() => Text ?? "";
    }
}
