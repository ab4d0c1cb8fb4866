using System;

namespace TalvoDex
{
    public sealed partial class frmTaggingManage
    {
        /// <summary>
        /// A new tag column can be added once its name is typed and no column has that name yet.
        /// </summary>
        private void tbNewTag_TextChanged(object sender, EventArgs e)
        {
            string tagName = tbNewTag.Text.Trim();
            btnAdd.Enabled = tagName.Length > 0 && !grdTags.Columns.Contains(tagName);
        }
    }
}
