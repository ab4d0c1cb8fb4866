/*
 * A hidden WinForms control that holds one SearchContext, exposed through the getter-only Layer
 * property, and draws a fixed text label at its top-left corner.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalvoDex.Support
{
    #region Design

    #region Internal Controls

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class PaintSurface : Control
    {
        #region Fields

        private SearchContext layer = new SearchContext();

        #endregion

        #region Constructors

        public PaintSurface() {}

        #endregion

        #region Properties

        [Browsable(false)]
        public SearchContext Layer { get { return layer; } }

        #endregion

        #region Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            // Calling the base first raises the Paint event, so the label drawn next lands on top
            // of anything those handlers paint.
            base.OnPaint(e);
            e.Graphics.DrawString("(border)", Font, Brushes.Black, 0, 0);
        }

        #endregion
    }

    #endregion

    #endregion
}
