using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Support;

namespace TalvoDex
{
    public sealed partial class frmTaggingManage : Office2007Form
    {
        private IContainer components;
        private DataGridViewX grdTags;
        private ButtonX btnAdd;
        private TextBoxX tbNewTag;
        private ContextMenuBar contextMenuBar;
        private ButtonItem contextItem;
        private ButtonItem btnRemove;
        private ButtonX btnOk;
        private ButtonX btnApply;
        private ButtonX btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public frmTaggingManage()
        {
            InitializeComponent();
            for (int i = 0; i < Options.Instance.Export.Tags.Count; i++)
            {
                if (Options.Instance.Export.Tags[i].ProjectGuid == Options.Instance.Project.ActiveProject)
                {
                    foreach (ExportTagOptions tagOption in Options.Instance.Export.Tags[i].TagValues)
                    {
                        grdTags.Columns.Add(tagOption.TagName, tagOption.TagName);
                        if (tagOption.Values != null)
                        {
                            for (int row = 0; row < tagOption.Values.Count; row++)
                            {
                                if (grdTags.Rows.Count <= row + 1)
                                    grdTags.Rows.Add();
                                grdTags.Rows[row].Cells[tagOption.TagName].Value = tagOption.Values[row];
                            }
                        }
                    }
                }
            }
        }

        private static string LastSelected = "";

        private void InitializeComponent()
        {
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTaggingManage));
            this.grdTags = new DataGridViewX();
            this.btnAdd = new ButtonX();
            this.tbNewTag = new TextBoxX();
            this.contextMenuBar = new ContextMenuBar();
            this.contextItem = new ButtonItem();
            this.btnRemove = new ButtonItem();
            this.btnOk = new ButtonX();
            this.btnApply = new ButtonX();
            this.btnCancel = new ButtonX();
            ((ISupportInitialize)(this.grdTags)).BeginInit();
            ((ISupportInitialize)(this.contextMenuBar)).BeginInit();
            this.SuspendLayout();
            // 
            // grdTags
            // 
            this.grdTags.AllowUserToOrderColumns = true;
            this.grdTags.AllowUserToResizeRows = false;
            this.grdTags.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grdTags.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grdTags.BackgroundColor = SystemColors.Window;
            this.grdTags.BorderStyle = BorderStyle.Fixed3D;
            this.grdTags.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font(ResourceStrings.GetLocalizedString(1), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.ControlText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.grdTags.DefaultCellStyle = cellStyle;
            this.grdTags.GridColor = Color.FromArgb(170, 170, 170);
            this.grdTags.HighlightSelectedColumnHeaders = false;
            this.grdTags.Location = new Point(12, 12);
            this.grdTags.MultiSelect = false;
            this.grdTags.Name = ResourceStrings.GetLocalizedString(895);
            this.grdTags.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grdTags.Size = new Size(392, 292);
            this.grdTags.TabIndex = 0;
            this.grdTags.CellMouseDown += new DataGridViewCellMouseEventHandler(this.grdTags_CellMouseDown);
            this.grdTags.CellValueChanged += new DataGridViewCellEventHandler(this.grdTags_CellValueChanged);
            this.grdTags.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.grdTags_RowsRemoved);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = AccessibleRole.PushButton;
            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAdd.ColorTable = eButtonColor.BlueWithBackground;
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new Point(335, 310);
            this.btnAdd.Name = ResourceStrings.GetLocalizedString(74145);
            this.btnAdd.Size = new Size(69, 20);
            this.btnAdd.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnAdd.TabIndex = 6;
            this.btnAdd.Text = ResourceStrings.GetLocalizedString(47375);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // tbNewTag
            // 
            this.tbNewTag.AcceptsReturn = true;
            this.tbNewTag.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbNewTag.Border.Class = ResourceStrings.GetLocalizedString(4506);
            this.tbNewTag.Border.CornerType = eCornerType.Square;
            this.tbNewTag.Location = new Point(12, 310);
            this.tbNewTag.Multiline = true;
            this.tbNewTag.Name = ResourceStrings.GetLocalizedString(74170);
            this.tbNewTag.Size = new Size(317, 20);
            this.tbNewTag.TabIndex = 5;
            this.tbNewTag.WatermarkBehavior = eWatermarkBehavior.HideNonEmpty;
            this.tbNewTag.WatermarkFont = new Font(ResourceStrings.GetLocalizedString(1), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tbNewTag.WatermarkText = ResourceStrings.GetLocalizedString(74197);
            this.tbNewTag.KeyDown += new KeyEventHandler(this.CheckKey);
            this.tbNewTag.TextChanged += new EventHandler(this.tbNewTag_TextChanged);
            // 
            // contextMenuBar
            // 
            this.contextMenuBar.AntiAlias = true;
            this.contextMenuBar.Items.AddRange(new BaseItem[] {
            this.contextItem});
            this.contextMenuBar.Location = new Point(170, 48);
            this.contextMenuBar.Name = ResourceStrings.GetLocalizedString(42972);
            this.contextMenuBar.Size = new Size(75, 25);
            this.contextMenuBar.Stretch = true;
            this.contextMenuBar.Style = eDotNetBarStyle.StyleManagerControlled;
            this.contextMenuBar.TabIndex = 7;
            this.contextMenuBar.TabStop = false;
            this.contextMenuBar.Text = ResourceStrings.GetLocalizedString(42972);
            // 
            // contextItem
            // 
            this.contextItem.AutoExpandOnClick = true;
            this.contextItem.Name = ResourceStrings.GetLocalizedString(74232);
            this.contextItem.SubItems.AddRange(new BaseItem[] {
            this.btnRemove});
            this.contextItem.Text = ResourceStrings.GetLocalizedString(74261);
            // 
            // btnRemove
            // 
            this.btnRemove.Image = ((Image)(resources.GetObject(ResourceStrings.GetLocalizedString(74284))));
            this.btnRemove.Name = ResourceStrings.GetLocalizedString(74329);
            this.btnRemove.Text = ResourceStrings.GetLocalizedString(44187);
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleRole = AccessibleRole.PushButton;
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.ColorTable = eButtonColor.BlueWithBackground;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(335, 338);
            this.btnOk.Name = ResourceStrings.GetLocalizedString(1094);
            this.btnOk.Size = new Size(69, 20);
            this.btnOk.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = ResourceStrings.GetLocalizedString(1111);
            this.btnOk.Click += new EventHandler(this.OK_Click);
            // 
            // btnApply
            // 
            this.btnApply.AccessibleRole = AccessibleRole.PushButton;
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.ColorTable = eButtonColor.BlueWithBackground;
            this.btnApply.Enabled = false;
            this.btnApply.Location = new Point(260, 338);
            this.btnApply.Name = ResourceStrings.GetLocalizedString(1118);
            this.btnApply.Size = new Size(69, 20);
            this.btnApply.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnApply.TabIndex = 11;
            this.btnApply.Text = ResourceStrings.GetLocalizedString(1141);
            this.btnApply.Click += new EventHandler(this.DoSave);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.ColorTable = eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 338);
            this.btnCancel.Name = ResourceStrings.GetLocalizedString(1154);
            this.btnCancel.Size = new Size(69, 20);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = ResourceStrings.GetLocalizedString(1179);
            // 
            // frmTaggingManage
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(416, 370);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.contextMenuBar);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.tbNewTag);
            this.Controls.Add(this.grdTags);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(240, 200);
            this.Name = ResourceStrings.GetLocalizedString(74362);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceStrings.GetLocalizedString(31057);
            this.FormClosing += new FormClosingEventHandler(this.frmTaggingManage_FormClosing);
            this.Load += new EventHandler(this.frmTaggingManage_Load);
            ((ISupportInitialize)(this.grdTags)).EndInit();
            ((ISupportInitialize)(this.contextMenuBar)).EndInit();
            this.ResumeLayout(false);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            grdTags.Columns.Remove(LastSelected);
            btnOk.Enabled = true; btnApply.Enabled = true;
        }

        private void btnAdd_Click(object Sender, EventArgs E)
        {
            grdTags.Columns.Add(tbNewTag.Text.Trim(), tbNewTag.Text.Trim());
            tbNewTag.Text = "";
            btnOk.Enabled = true; btnApply.Enabled = true;
        }

        private void CheckKey(object Sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The box accepts Enter as input, so the key is kept out of it.
                e.SuppressKeyPress = true;
                if (btnAdd.Enabled)
                {
                    btnAdd_Click(this, System.EventArgs.Empty);
                }
                else
                {
                    tbNewTag.Text = "";
                }
            }
        }

        private void grdTags_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            btnOk.Enabled = true; btnApply.Enabled = true;
        }

        private void DoSave(object sender, EventArgs e)
        {
            SaveList();
        }

        private void OK_Click(object sender, EventArgs e)
        {
            SaveList();
            this.Close();
        }

        private void SaveList()
        {
            List<ExportTagOptions> values = new List<ExportTagOptions>();
            foreach (DataGridViewColumn column in grdTags.Columns)
            {
                List<string> subValues = new List<string>();
                for (int i = 0; i < grdTags.Rows.Count - 1; i++)
                {
                    subValues.Add(grdTags.Rows[i].Cells[column.Index].Value != null ? grdTags.Rows[i].Cells[column.Index].Value.ToString() : null);
                }
                values.Add(new ExportTagOptions(column.Name, subValues));
            }
            bool updated = false;
            for (int i = 0; i < Options.Instance.Export.Tags.Count; i++)
            {
                if (Options.Instance.Export.Tags[i].ProjectGuid == Options.Instance.Project.ActiveProject)
                {
                    Options.Instance.Export.Tags[i].TagValues = values;
                    updated = true;
                    break;
                }
            }
            if (!updated)
            {
                Options.Instance.Export.Tags.Add(new ExportProjectTagOptions(Options.Instance.Project.ActiveProject, values));
            }
            btnApply.Enabled = false;
        }

        private void grdTags_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            btnOk.Enabled = true; btnApply.Enabled = true;
        }

        private void frmTaggingManage_Load(object sender, EventArgs e)
        {
            // The stored values filled in, and the rows the grid sets up as it is made, are no change
            // of the user's: Apply and OK start off.
            btnOk.Enabled = false; btnApply.Enabled = false;
        }

        private void frmTaggingManage_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (btnApply.Enabled && Options.Instance.Miscellaneous.ShowWarnings)
            {
                using (frmWarning warning = new frmWarning())
                {
                    if (warning.ShowDialog() != DialogResult.OK)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void grdTags_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only react to right mouse button clicks on column headers
            if (e.Button != MouseButtons.Right) return;
            if (e.ColumnIndex < 0) return;
            if (e.ColumnIndex > grdTags.Columns.Count) return;
            if (e.RowIndex >= 0) return;
            LastSelected = grdTags.Columns[e.ColumnIndex].Name;
            contextItem.Expanded = false;
            contextItem.Popup(Control.MousePosition);
        }
    }
}
