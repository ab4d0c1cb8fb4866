// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// the stand-alone controls, each built on the Windows Forms control it extends. Style objects only hold values.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A push button that can also be a toggle (Checked) and run a Command.</summary>
    public class ButtonX : Button, ICommandSource
    {
        private bool isChecked;
        private Command command;

        /// <summary>
        /// In this stub ColorTable and Style are only stored and change nothing that is drawn; a
        /// DotNetBar ButtonX paints itself with the chosen colour table and style.
        /// </summary>
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        /// <summary>Checked flips on every click (toggle buttons).</summary>
        public bool AutoCheckOnClick { get; set; }
        public object CommandParameter { get; set; }
        public Command Command { get => command; set => global::DevComponents.DotNetBar.Command.Bind(this, ref command, value, OnCommandChanged); }

        /// <summary>A checked button is drawn highlighted.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                BackColor = value ? Color.FromArgb(255, 213, 141) : SystemColors.Control;
                if (!value) UseVisualStyleBackColor = true;
            }
        }

        private void OnCommandChanged(Command c)
        {
            Enabled = c.Enabled;
            if (c.CheckedWasSet) Checked = c.Checked;
            if (!string.IsNullOrEmpty(c.Text)) Text = c.Text;
        }

        internal void ClickFromCommand() => OnClick(EventArgs.Empty);

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick(e);
            command?.ExecuteFrom(this);
        }
    }

    /// <summary>A label drawing its text with the given alignments and wrapping.</summary>
    public class LabelX : Control
    {
        private StringAlignment textAlignment = StringAlignment.Near, textLineAlignment = StringAlignment.Center;
        private bool wordWrap;
        private int paddingRight;

        public LabelX()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        protected override Size DefaultSize => new Size(100, 23);
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public StringAlignment TextAlignment { get => textAlignment; set { textAlignment = value; Invalidate(); } }
        public StringAlignment TextLineAlignment { get => textLineAlignment; set { textLineAlignment = value; Invalidate(); } }
        public bool WordWrap { get => wordWrap; set { wordWrap = value; Invalidate(); } }
        public int PaddingRight { get => paddingRight; set { paddingRight = value; Invalidate(); } }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var flags = TextFormatFlags.NoPrefix
                | (textAlignment == StringAlignment.Center ? TextFormatFlags.HorizontalCenter : textAlignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left)
                | (textLineAlignment == StringAlignment.Center ? TextFormatFlags.VerticalCenter : textLineAlignment == StringAlignment.Far ? TextFormatFlags.Bottom : TextFormatFlags.Top)
                | (wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            var rect = new Rectangle(0, 0, Math.Max(0, Width - paddingRight), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, rect, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }

    /// <summary>Tabs for the MDI children of the form it sits on; a click activates the child, and the close button
    /// closes the active one.</summary>
    public class TabStrip : Control
    {
        private readonly ToolStrip strip = ItemStrip.NewStrip();
        private readonly ToolStripButton close = new ToolStripButton("x") { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Close" };
        private Form mdi;

        public TabStrip()
        {
            strip.AutoSize = false;
            strip.Dock = DockStyle.Fill;
            Controls.Add(strip);
            close.Click += (s, e) => mdi?.ActiveMdiChild?.Close();
        }

        protected override Size DefaultSize => new Size(300, 26);

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            var form = FindForm();
            if (form == null || !form.IsMdiContainer || form == mdi) return;
            mdi = form;
            mdi.MdiChildActivate += (s, e) => RefreshTabs();
            RefreshTabs();
        }

        private void RefreshTabs()
        {
            strip.Items.Clear();
            foreach (var child in mdi.MdiChildren)
            {
                if (child.IsDisposed || child.Disposing) continue;
                var tab = new ToolStripButton(child.Text) { Checked = child == mdi.ActiveMdiChild };
                tab.Click += (s, e) => child.Activate();
                child.TextChanged -= ChildChanged;
                child.TextChanged += ChildChanged;
                child.FormClosed -= ChildChanged;
                child.FormClosed += ChildChanged;
                strip.Items.Add(tab);
            }
            if (strip.Items.Count > 0) strip.Items.Add(close);
        }

        private void ChildChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated) BeginInvoke((Action)RefreshTabs);
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>A text box that shows WatermarkText (greyed) while it is empty.</summary>
    public class TextBoxX : TextBox
    {
        private readonly Label mark = new Label { AutoSize = true, ForeColor = SystemColors.GrayText, Location = new Point(1, 1), Cursor = Cursors.IBeam, Visible = false };
        private eWatermarkBehavior behavior;

        public TextBoxX()
        {
            mark.Click += (s, e) => Focus();
            Controls.Add(mark);
        }

        public ElementStyle Border { get; } = new ElementStyle();
        public string WatermarkText { get => mark.Text; set { mark.Text = value ?? ""; UpdateMark(); } }
        public Font WatermarkFont { get => mark.Font; set => mark.Font = value; }
        public eWatermarkBehavior WatermarkBehavior { get => behavior; set { behavior = value; UpdateMark(); } }

        private void UpdateMark()
        {
            mark.BackColor = BackColor;
            mark.Visible = mark.Text.Length > 0 && TextLength == 0 && (behavior == eWatermarkBehavior.HideNonEmpty || !Focused);
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); UpdateMark(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); UpdateMark(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); UpdateMark(); }
        protected override void OnBackColorChanged(EventArgs e) { base.OnBackColorChanged(e); UpdateMark(); }
    }

    public class CheckBoxX : CheckBox
    {
        private bool focusCues = true;

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        /// <summary>The value the box stands for when checked.</summary>
        public string CheckValue { get; set; }
        public bool FocusCuesEnabled { get => focusCues; set { focusCues = value; Invalidate(); } }
        protected override bool ShowFocusCues => focusCues && base.ShowFocusCues;
    }

    /// <summary>A bordered panel with its Text as title; child controls are placed below the title.</summary>
    public class GroupPanel : Panel
    {
        private readonly Panel content = new Panel { BackColor = Color.Transparent };

        public GroupPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            base.Controls.Add(content);
        }

        /// <summary>The controls of the area below the title.</summary>
        public new ControlCollection Controls => content.Controls;
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public Color CanvasColor { get; set; } = SystemColors.Control;
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public bool DrawTitleBox { get; set; } = true;

        private int TitleHeight => string.IsNullOrEmpty(Text) ? 0 : Font.Height + 4;

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); PerformLayout(); Invalidate(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            content.SetBounds(1, TitleHeight + 1, Math.Max(0, Width - 2), Math.Max(0, Height - TitleHeight - 2));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            if (TitleHeight == 0) return;
            var title = new Rectangle(2, 1, Width - 4, TitleHeight);
            if (DrawTitleBox) e.Graphics.FillRectangle(SystemBrushes.ControlLight, title);
            var align = Style.TextAlignment == eStyleTextAlignment.Center ? TextFormatFlags.HorizontalCenter
                : Style.TextAlignment == eStyleTextAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            TextRenderer.DrawText(e.Graphics, Text, Font, title, ForeColor, align | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }

    public class DataGridViewX : DataGridView
    {
        /// <summary>
        /// In this stub HighlightSelectedColumnHeaders is only stored, and column headers are drawn
        /// as a plain DataGridView draws them; the DotNetBar grid highlights the headers of the
        /// selected columns when it is set.
        /// </summary>
        public bool HighlightSelectedColumnHeaders { get; set; } = true;

        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        private DataGridViewRow enteredNewRow;

        /// <summary>
        /// Mono raises UserAddedRow each time the current cell moves onto the row for new entries,
        /// with that row; Windows Forms raises it once, when the user has begun a new row, with the
        /// fresh row for new entries below it. Under Mono it is passed on only then: when the row
        /// entered before has become a row of its own, just above e.Row.
        /// </summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            if (IsMono)
            {
                bool begun = enteredNewRow != null && e.Row.Index > 0 && Rows[e.Row.Index - 1] == enteredNewRow && !enteredNewRow.IsNewRow;
                enteredNewRow = e.Row;
                if (!begun) return;
            }
            base.OnUserAddedRow(e);
        }

        /// <summary>
        /// Mono's grid deletes the selected rows on the Delete key without raising UserDeletingRow:
        /// it is raised here for each row, as Windows Forms does, and a cancelled row stays.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (IsMono && e.KeyCode == Keys.Delete && AllowUserToDeleteRows && !IsCurrentCellInEditMode && SelectedRows.Count > 0)
            {
                DataGridViewRow[] rows = new DataGridViewRow[SelectedRows.Count];
                SelectedRows.CopyTo(rows, 0);
                foreach (DataGridViewRow row in rows)
                {
                    if (row.IsNewRow) continue;
                    DataGridViewRowCancelEventArgs args = new DataGridViewRowCancelEventArgs(row);
                    OnUserDeletingRow(args);
                    if (args.Cancel) continue;
                    Rows.Remove(row);
                    OnUserDeletedRow(new DataGridViewRowEventArgs(row));
                }
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }
    }

    /// <summary>A column of whole numbers kept within MinValue..MaxValue.</summary>
    public class DataGridViewIntegerInputColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Cells are edited in an ordinary text box in this stub, not in the numeric input editor
        /// the DotNetBar column hosts. A typed value is clamped when it is parsed: with MinValue 1
        /// and MaxValue 10, "25" is stored as 10 and "-3" as 1. Text that is not an int goes to the
        /// base parser.
        /// </summary>
        public DataGridViewIntegerInputColumn() { CellTemplate = new IntegerCell(); ValueType = typeof(int); }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public int MinValue { get; set; } = int.MinValue;
        public int MaxValue { get; set; } = int.MaxValue;

        private class IntegerCell : DataGridViewTextBoxCell
        {
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
                System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
            {
                var column = OwningColumn as DataGridViewIntegerInputColumn;
                if (column != null && int.TryParse(Convert.ToString(formattedValue), out int v))
                    return Math.Max(column.MinValue, Math.Min(column.MaxValue, v));
                return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
        }
    }

    public class DataGridViewButtonXColumn : DataGridViewButtonColumn
    {
        public eButtonColor ColorTable { get; set; }
    }

    /// <summary>Shows its Image with a fading mirror image below it.</summary>
    public class ReflectionImage : Control
    {
        private Image image;

        public ReflectionImage()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Image Image { get => image; set { image = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image == null) return;
            int w = Math.Min(Width, image.Width), h = Math.Min(Height, image.Height);
            int x = (Width - w) / 2;
            e.Graphics.DrawImage(image, new Rectangle(x, 0, w, h));
            int rh = Math.Min(Height - h, h / 3);
            if (rh <= 0) return;
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = 0.3f });
                // Mirror: the bottom rows of the image drawn upside down under it.
                var points = new[] { new Point(x, h + rh), new Point(x + w, h + rh), new Point(x, h) };
                using (var mirrored = new Bitmap(w, rh))
                {
                    using (var g = Graphics.FromImage(mirrored))
                        g.DrawImage(image, new Rectangle(0, 0, w, rh), 0, image.Height - rh * image.Height / h, image.Width, rh * image.Height / h, GraphicsUnit.Pixel);
                    e.Graphics.DrawImage(mirrored, points, new Rectangle(0, 0, w, rh), GraphicsUnit.Pixel, attributes);
                }
            }
        }
    }
}
