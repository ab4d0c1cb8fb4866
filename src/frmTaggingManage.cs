using System;

namespace TalvoDex
{
    public sealed partial class frmTaggingManage
    {
        /// <summary>
        /// A new tag column can be added once its name is typed and no column has that name yet.
        /// </summary>
        private void tbAddOption_TextChanged(object sender, EventArgs e)
        {
            string tagName = tbAddOption.Text.Trim();
            btnAdd.Enabled = tagName.Length > 0 && !dgrdGrid.Columns.Contains(tagName);
        }
    }
}
