/*
 * Holds the data for one list row: a text value, two images and a flag that marks the row as a
 * separator. Every field can be replaced through its property after construction. ToString returns
 * the value, so a list control that shows items by their string form displays that text.
 */
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591

namespace TalvoDex.Controls
{
    public sealed class ListBoxXRow
    {
        private string rowValue;
        private Image firstIcon;
        private Image secondIcon;
        private bool isSeparator;

        public ListBoxXRow(string value, Image icon1, Image icon2, bool separator)
        {
            this.rowValue = value;
            this.firstIcon = icon1;
            this.secondIcon = icon2;
            this.isSeparator = separator;
        }

        public string Value
        {
            get
            {
                return this.rowValue;
            }
            set
            {
                this.rowValue = value;
            }
        }

        public Image Icon1
        {
            get
            {
                return this.firstIcon;
            }
            set
            {
                this.firstIcon = value;
            }
        }

        public Image Icon2
        {
            get
            {
                return this.secondIcon;
            }
            set
            {
                this.secondIcon = value;
            }
        }

        public bool Separator
        {
            get
            {
                return this.isSeparator;
            }
            set
            {
                this.isSeparator = value;
            }
        }

        /// <summary>
        /// Returns the stored value unchanged, so a row built with a null value yields null here
        /// rather than an empty string.
        /// </summary>
        public override string ToString()
        {
            return this.rowValue;
        }
    }
}
