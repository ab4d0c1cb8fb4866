using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TalvoDex.Controls
{
    [DefaultBindingProperty("ListBoxXRow")]
    public sealed class ListBoxX : System.Windows.Forms.ListBox
    {
        public ListBoxX()
            : base()
        {
            // OwnerDrawVariable is required so OnMeasureItem is called for each row and separator
            // rows can be taller.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this._ImageSize = new Size(16, 16);
            this._SeparatorStyle = DashStyle.Solid;
            this._SeparatorColor = SystemColors.ControlLight;
            this._SeparatorMargin = 3;
            this._SeparatorWidth = 1;
            this._EnableImage = false;
            this._EnableImage2 = false;
            this._CurrentIndex = -1;
        }

        #region Public properties and methods

        /// <summary>
        /// Gets or sets contents of list box.
        /// </summary>
        [Browsable(false)]
        public ListBoxXRow ListBoxXRow
        {
            get { return _ListBoxRow; }
            set { _ListBoxRow = value; }
        }

        /// <summary>
        /// Adds text string to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        public void Add(string value)
        {
            Items.Add(new ListBoxXRow(value, null, null, false));
        }

        /// <summary>
        /// Adds text string to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        /// <param name="hasSeparator">Enable separator line after text string.</param>
        public void Add(string value, bool hasSeparator)
        {
            Items.Add(new ListBoxXRow(value, null, null, hasSeparator));
        }

        /// <summary>
        /// Adds text string and image to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        /// <param name="img">Image to show to left of text string.</param>
        public void Add(string value, Image img)
        {
            Items.Add(new ListBoxXRow(value, img, null, false));
        }

        /// <summary>
        /// Adds text string and image to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        /// <param name="img">Image to show to left of text string.</param>
        /// <param name="hasSeparator">Enable separator line after text string.</param>
        public void Add(string value, Image img, bool hasSeparator)
        {
            Items.Add(new ListBoxXRow(value, img, null, hasSeparator));
        }

        /// <summary>
        /// Adds text string and two images to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        /// <param name="img1">Image to show to left of text string.</param>
        /// <param name="img2">Image to show to left of text string.</param>
        public void Add(string value, Image img1, Image img2)
        {
            Items.Add(new ListBoxXRow(value, img1, img2, false));
        }

        /// <summary>
        /// Adds text string and two images to internal container.
        /// </summary>
        /// <param name="value">Text string to add.</param>
        /// <param name="img1">Image to show to left of text string.</param>
        /// <param name="img2">Image to show to left of text string.</param>
        /// <param name="hasSeparator">Enable separator line after text string.</param>
        public void Add(string value, Image img1, Image img2, bool hasSeparator)
        {
            Items.Add(new ListBoxXRow(value, img1, img2, hasSeparator));
        }

        /// <summary>
        /// Sets a value indicating whether a separator appears below an item at a specified index in the ListBoxX control.
        /// </summary>
        /// <param name="index">The zero-based index of the item to modify. </param>
        public void SetSeparator(int index)
        {
            ((ListBoxXRow)Items[index]).Separator = true;
        }

        /// <summary>
        /// Sets a value indicating whether a separator appears below an item at a specified index in the ListBoxX control.
        /// </summary>
        /// <param name="index">The zero-based index of the item to modify. </param>
        /// <param name="hasSeparator">true if a separator is displayed below the item; otherwise, false.</param>
        public void SetSeparator(int index, bool hasSeparator)
        {
            ((ListBoxXRow)Items[index]).Separator = hasSeparator;
        }

        /// <summary>
        /// Sets an image at a specified index in the ListBox control.
        /// </summary>
        /// <param name="index">The zero-based index of the item to modify. </param>
        /// <param name="img">New image to set.</param>
        public void SetImage(int index, Image img)
        {
            ((ListBoxXRow)Items[index]).Icon1 = img;
        }

        /// <summary>
        /// Sets an image at a specified index in the ListBox control.
        /// </summary>
        /// <param name="index">The zero-based index of the item to modify. </param>
        /// <param name="img">New image to set.</param>
        public void SetImage2(int index, Image img)
        {
            ((ListBoxXRow)Items[index]).Icon2 = img;
        }

        /// <summary>
        /// Removes all items from the internal container.
        /// </summary>
        public void Clear()
        {
            // The guard is raised before clearing so the SelectedIndexChanged calls fired by
            // SelectedIndices.Clear and Items.Clear neither raise SelectionChanged nor record a
            // snapshot. The snapshot stays at -1, so the next real selection always notifies.
            _ResetSelectionEvent = true;
            _PreviousSelectedCount = -1;
            _PreviousSelectedIndex = -1;
            SelectedIndices.Clear();
            Items.Clear();
            _ResetSelectionEvent = false;
        }

        /// <summary>
        /// Gets or sets a value that specifies the line style of the separators.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("Gets or sets the separator style.")]
        [Category("Separator")]
        public DashStyle SeparatorStyle
        {
            get { return _SeparatorStyle; }
            set { _SeparatorStyle = value; }
        }

        /// <summary>
        /// Gets or sets the color of the separators.
        /// </summary>
        [Category("Separator")]
        [Description("Gets or sets the separator color.")]
        [Browsable(true)]
        public Color SeparatorColor
        {
            get { return _SeparatorColor; }
            set { _SeparatorColor = value; }
        }

        /// <summary>
        /// Gets or sets the width of the separators.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        [Category("Separator")]
        [Description("Gets or sets the separator width.")]
        public int SeparatorWidth
        {
            get { return _SeparatorWidth; }
            set { _SeparatorWidth = value; }
        }

        /// <summary>
        /// Gets or sets the width of the separator left/right margin.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(3)]
        [Description("Gets or sets the separator margin.")]
        [Category("Separator")]
        public int SeparatorMargin
        {
            get { return _SeparatorMargin; }
            set { _SeparatorMargin = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether control draws item image.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Enable icon to the left of the list items.")]
        [Category("Appearance")]
        public bool EnableImage
        {
            get { return _EnableImage; }
            set { this._EnableImage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether control draws item image.
        /// </summary>
        [DefaultValue(false)]
        [Description("Enable a second icon to the left of the list items.")]
        [Browsable(true)]
        [Category("Appearance")]
        public bool EnableImage2
        {
            get { return _EnableImage2; }
            set { this._EnableImage2 = value; }
        }

        /// <summary>
        /// Gets or sets the size of the images to draw.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Image height and width.")]
        [DefaultValue("16, 16")]
        public Size ImageSize
        {
            get { return _ImageSize; }
            set { _ImageSize = value; }
        }

        /// <summary>
        /// Gets the index of the focused item.
        /// </summary>
        public int CurrentIndex
        {
            get { return _CurrentIndex; }
            // The setter ignores assigned values. The index only follows the painted focus.
            set
            {
            }
        }

        /// <summary>
        /// Occurs when the SelectedIndex property has changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A MouseEventArgs containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int pictureWidth = 0;
            if (_EnableImage)
                pictureWidth += _ImageSize.Width;
            if (_EnableImage2)
                pictureWidth += _ImageSize.Width;
            // A press counts as an icon click only when at least one icon column is enabled and X
            // falls within the icon widths. With 16-pixel icons and both enabled, X from 0 to 32
            // qualifies. This test leaves out the 1-pixel gaps that drawing adds, so it is up to 2
            // pixels narrower than the drawn icon area (34 pixels).
            if (e.X <= pictureWidth && (_EnableImage || _EnableImage2))
                _IconClicked = true;
            else
                _IconClicked = false;
            // _IconClicked must be set before base.OnMouseDown, because the base handler changes the
            // selection and raises OnSelectedIndexChanged, which reads the flag.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the System.Windows.Forms.ListBox.MouseUp event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clears the flag so a later keyboard or programmatic selection change is not treated
            // as an icon click.
            _IconClicked = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Determines whether the control contains the specified item text.
        /// </summary>
        /// <param name="value">The text string to find.</param>
        /// <returns>True if the specified text exists in the collection; otherwise, false.</returns>
        public bool Contains(string value)
        {
            return Contains(value, false);
        }

        /// <summary>
        /// Determines whether the control contains the specified item text.
        /// </summary>
        /// <param name="value">The text string to find.</param>
        /// <param name="isCaseInsensitive">True to perform case-insensitive search; otherwise, false.</param>
        /// <returns>True if the specified text exists in the collection; otherwise, false.</returns>
        public bool Contains(string value, bool isCaseInsensitive)
        {
            foreach (ListBoxXRow listBoxXRow in Items)
            {
                if (listBoxXRow.Value == value)
                {
                    return true;
                }
                else if (isCaseInsensitive)
                {
                    // An exact match is tried first. The lower-cased comparison runs only when
                    // case-insensitive matching was requested. This loop throws if any item is not
                    // a ListBoxXRow, or on a null row text, or on a null value when
                    // case-insensitive.
                    if (listBoxXRow.Value.ToLower() == value.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the event associated with the SelectionChanged.
        /// </summary>
        public void ResetSelectionEvent()
        {
            // Forces the next SelectedIndexChanged to raise SelectionChanged, whatever the
            // selection is.
            _PreviousSelectedCount = -1;
            _PreviousSelectedIndex = -1;
        }

        /// <summary>
        /// Raises the SelectedIndexChanged event.
        /// </summary>
        /// <param name="e">An EventArgs containing the event data.</param>
        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            // With no subscriber the snapshot is reset, so a handler attached later gets notified
            // on the next change even if the selection looks the same.
            if (SelectionChanged == null)
            {
                _PreviousSelectedCount = -1;
                _PreviousSelectedIndex = -1;
            }
            // While Clear or a programmatic toggle runs, the comparison and the snapshot update
            // are skipped entirely, so no SelectionChanged is raised for those intermediate
            // states.
            if (!_ResetSelectionEvent)
            {
                // Clicks in the icon area toggle the focused row instead of taking the click's
                // normal selection. The _ResetSelectionEvent guard stops the nested
                // SelectedIndexChanged from SetSelected from re-entering this branch. _IconClicked is
                // cleared so one click toggles only once.
                if (_IconClicked && _CurrentIndex >= 0)
                {
                    _ResetSelectionEvent = true;
                    this.SetSelected(_CurrentIndex, !this.GetSelected(_CurrentIndex));
                    _ResetSelectionEvent = false;
                    _IconClicked = false;
                }
                // SelectionChanged is raised only when the selected count or the primary index
                // differs from the last notification. Repeated SelectedIndexChanged calls with the
                // same result stay silent. The -1 sentinels make the first real change always
                // fire.
                if (this.SelectedIndices.Count != _PreviousSelectedCount || this.SelectedIndex != _PreviousSelectedIndex)
                {
                    if (SelectionChanged != null)
                        SelectionChanged(this, EventArgs.Empty);
                }
                _PreviousSelectedCount = this.SelectedIndices.Count;
                _PreviousSelectedIndex = this.SelectedIndex;
            }
            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// Raises the System.Windows.Forms.ListBox.MeasureItem event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.MeasureItemEventArgs that contains the event data.</param>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (e.Index >= 0 && this.Items != null && this.Items.Count > 0)
            {
                // The row height is the font height plus 2 pixels of padding. When icons are
                // enabled it is raised to at least ImageSize.Height + 1. A separator adds
                // SeparatorWidth + 2 on top. For example, a 13-pixel font with 16-pixel icons and
                // a 1-pixel separator gives max(15, 17) + 3 = 20.
                e.ItemHeight = this.Font.Height    // Text
                               + 2;                // Padding

                if (e.Index >= 0 && this.Items != null && this.Items.Count > 0)
                {
                    if (_EnableImage || _EnableImage2)
                    {
                        // The icon height plus 1 leaves room for the 1-pixel bottom offset used
                        // when drawing icons.
                        if (e.ItemHeight < ImageSize.Height + 1)
                        {
                            e.ItemHeight = ImageSize.Height + 1;
                        }
                    }
                    // Rows that are not ListBoxXRow, such as items added directly to Items, never
                    // get separator space.
                    if (Items[e.Index] is ListBoxXRow && ((ListBoxXRow)Items[e.Index]).Separator)
                    {
                        e.ItemHeight += (_SeparatorWidth + 2);
                    }
                }
            }
            base.OnMeasureItem(e);
        }

        /// <summary>
        /// Raises the System.Windows.Forms.ListBox.DrawItem event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.DrawItemEventArgs that contains the event data.</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0 && this.Items != null && this.Items.Count > 0)
            {
                Graphics g = e.Graphics;
                ListBoxXRow listBoxXRow = Items[e.Index] as ListBoxXRow;
                // _CurrentIndex is only updated here, when the focused row is painted. The
                // icon-click toggle therefore acts on the last row drawn with focus, and it stays
                // -1 until some row is painted focused.
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                    _CurrentIndex = e.Index;

                // Each enabled icon column is ImageSize.Width plus a 1-pixel gap, so with both
                // enabled and 16-pixel icons the text and selection start at X = 34. The icons
                // themselves are never covered by the selection fill.
                int pictureWidth = 0;
                if (_EnableImage)
                    pictureWidth += ImageSize.Width + 1;
                if (_EnableImage2)
                    pictureWidth += ImageSize.Width + 1;

                // The separator band of SeparatorWidth + 2 pixels sits at the top of the row's
                // bounds. The selection fill and the focus rectangle use only the area below it.
                int rowTop = e.Bounds.Top;
                int rowHeight = e.Bounds.Height;
                if (listBoxXRow != null && listBoxXRow.Separator)
                {
                    rowTop += _SeparatorWidth + 2;
                    rowHeight -= (_SeparatorWidth + 2);
                }

                #region Item background
                using (Brush backgroundBrush = new SolidBrush(this.BackColor))
                {
                    // The whole bounds, including the separator band and the icon columns, are
                    // cleared first so that stale selection colour does not remain when a row is
                    // deselected.
                    g.FillRectangle(backgroundBrush, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                }
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    Brush selectionBrush;
                    if (Enabled)
                        selectionBrush = SystemBrushes.Highlight;
                    else
                        selectionBrush = SystemBrushes.ControlDark;
                    if ((e.State & DrawItemState.Focus) == DrawItemState.Focus) // Focused item
                    {
                        // A focused selection is inset by 1 pixel so the dotted focus rectangle
                        // drawn later stays visible around it.
                        g.FillRectangle(selectionBrush, e.Bounds.Left + pictureWidth + 1, rowTop + 1, e.Bounds.Width - pictureWidth - 2, rowHeight - 2);
                    }
                    else
                    {
                        g.FillRectangle(selectionBrush, e.Bounds.Left + pictureWidth, rowTop, e.Bounds.Width - pictureWidth, rowHeight);
                    }
                }
                #endregion

                #region Item image
                if (_EnableImage)
                {
                    if (listBoxXRow != null && listBoxXRow.Icon1 != null)
                    {
                        Image image;
                        if (Enabled)
                        {
                            image = listBoxXRow.Icon1;
                        }
                        else
                        {
                            // A new greyscale bitmap is built on every paint of a disabled row,
                            // pixel by pixel.
                            image = CreateDisabledImage(listBoxXRow.Icon1);
                        }
                        // Icons are bottom-aligned, sitting 1 pixel above the row's bottom edge,
                        // so a separator above them does not push them out of the row.
                        g.DrawImage(image, new Rectangle(e.Bounds.X,
                                                        e.Bounds.Y + e.Bounds.Height - 1 - ImageSize.Height,
                                                        ImageSize.Width,
                                                        ImageSize.Height));
                        if (!Enabled) image.Dispose();
                    }
                }
                if (_EnableImage2)
                {
                    if (listBoxXRow != null && listBoxXRow.Icon2 != null)
                    {
                        Image image;
                        if (Enabled)
                        {
                            image = listBoxXRow.Icon2;
                        }
                        else
                        {
                            image = CreateDisabledImage(listBoxXRow.Icon2);
                        }
                        int delta;
                        // The second icon shifts right by one column only when the first column is
                        // enabled, even if that row's first image is null.
                        if (_EnableImage)
                            delta = ImageSize.Width + 1;
                        else
                            delta = 0;
                        g.DrawImage(image, new Rectangle(e.Bounds.X + delta,
                                                        e.Bounds.Y + e.Bounds.Height - 1 - ImageSize.Height,
                                                        ImageSize.Width,
                                                        ImageSize.Height));
                        if (!Enabled) image.Dispose();
                    }
                }
                #endregion

                #region Item separator
                int textTop = e.Bounds.Top;
                if (listBoxXRow != null && listBoxXRow.Separator)
                {
                    using (Pen pen = new Pen(_SeparatorColor, _SeparatorWidth))
                    {
                        pen.DashStyle = _SeparatorStyle;
                        // The line is drawn 1 pixel below the row top. The right end is at
                        // Bounds.Width - SeparatorMargin, measured from the control's left edge
                        // rather than from Bounds.Left.
                        g.DrawLine(pen, e.Bounds.Left + _SeparatorMargin, textTop + 1, e.Bounds.Width - _SeparatorMargin, textTop + 1);
                    }
                    // The text baseline moves below the separator band so the text does not
                    // overlap the line.
                    textTop += _SeparatorWidth + 2;
                }
                #endregion

                #region Item text
                Brush brush;
                if (Enabled)
                {
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        brush = SystemBrushes.HighlightText;
                    else
                        brush = new SolidBrush(e.ForeColor);
                }
                else
                {
                    brush = SystemBrushes.GrayText;
                }

                string text;
                if (listBoxXRow != null)
                {
                    text = listBoxXRow.Value;
                }
                else
                {
                    // Rows that are not ListBoxXRow are drawn using their string conversion.
                    text = Convert.ToString(Items[e.Index]);
                }

                // Newlines are replaced with NUL characters so each row stays on a single line,
                // within the height measured above.
                g.DrawString(text.Replace('\n', '\0'), e.Font, brush, e.Bounds.Left + pictureWidth, textTop + 1);
                if (Enabled && (e.State & DrawItemState.Selected) != DrawItemState.Selected) brush.Dispose();
                #endregion

                #region Item dotted line if item is focused
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                {
                    // The focus rectangle covers only the text area below the separator band.
                    // Width and height are reduced by 1 so the right and bottom edges stay inside
                    // the bounds.
                    using (Pen pen = new Pen(SystemPens.ControlDark.Color, SystemPens.ControlDark.Width))
                    {
                        pen.DashStyle = DashStyle.Dot;
                        g.DrawRectangle(pen, e.Bounds.Left + pictureWidth, rowTop, e.Bounds.Width - 1 - pictureWidth, rowHeight - 1);
                    }
                }
                #endregion

            }
            base.OnDrawItem(e);
        }

        /// <summary>
        /// Creates a grayscale copy of an image.
        /// </summary>
        /// <param name="image">Source image to process.</param>
        /// <returns>Image with disable look.</returns>
        private Image CreateDisabledImage(Image image)
        {
            // Create disabled image
            Bitmap disabledImage = new Bitmap(image);
            for (int y = 0; y < disabledImage.Height; y++)
            {
                for (int x = 0; x < disabledImage.Width; x++)
                {
                    Color positiveColor = disabledImage.GetPixel(x, y);
                    // Luminosity is weighted 0.3 R + 0.59 G + 0.11 B, so pure red (255, 0, 0)
                    // becomes grey 76. Alpha is dropped and the result is opaque.
                    int luminosityColor = (int)(positiveColor.R * 0.3 + positiveColor.G * 0.59 + positiveColor.B * 0.11);
                    disabledImage.SetPixel(x, y, Color.FromArgb(luminosityColor, luminosityColor, luminosityColor));
                }
            }
            // Makes a pix transparent
            disabledImage.MakeTransparent(disabledImage.GetPixel(0, 0));
            return disabledImage;
        }

        #endregion                                    // Public properties and methods

        #region Private fields

        private int _CurrentIndex = -1;

        private bool _IconClicked = false;
        private bool _EnableImage = false; // Flag to indicate if icon should be drawn
        private bool _EnableImage2 = false; // Flag to indicate if second icon should be drawn
        private bool _ResetSelectionEvent = false;

        private int _PreviousSelectedCount = -1;
        private int _PreviousSelectedIndex = -1;

        private DashStyle _SeparatorStyle; // Defines the line style of the separators
        private Color _SeparatorColor; // The color of the separators
        private Size _ImageSize; // Image size
        private int _SeparatorWidth; // The width of the separators
        private int _SeparatorMargin; // The width of the separator left/right margin
        private ListBoxXRow _ListBoxRow;

        #endregion // Private fields
    }
}
