using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalvoDex.Spelling;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Microsoft.Win32;
using System.Drawing;
using CookComputing.XmlRpc;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed class frmSpellManage : DevComponents.DotNetBar.Office2007Form
	{
		public frmSpellManage()
		{
			this.InitializeComponent();
			
			if (SCSpelling.IgnoreList != null)
			{
				foreach (string b in SCSpelling.IgnoreList)
				{
					ButtonX buttonX = new ButtonX();
					String Black = ResourceStrings.GetLocalizedString(4231) + b;
					buttonX.Name = Black;
					int rowIndex2 = this.superGrid.Rows.Add(b, ResourceStrings.GetLocalizedString(4246), buttonX);
					// Column 2 starts with the blacklist marker; btnApplyClick adds rows carrying
					// it to the blacklist.
					this.superGrid.Rows[rowIndex2].Cells[2].Value = ResourceStrings.GetLocalizedString(4218);
				}
			}
			if (SCSpelling.UserDictionary != null)
			{
				foreach (string b in SCSpelling.UserDictionary)
				{
					ButtonX buttonX = new ButtonX();
					String White = ResourceStrings.GetLocalizedString(4267) + b;
					buttonX.Name = White ;
					int rowIndex2 = this.superGrid.Rows.Add(b, ResourceStrings.GetLocalizedString(4286), buttonX);
					// Column 2 starts with the whitelist marker that btnApplyClick compares
					// against.
					this.superGrid.Rows[rowIndex2].Cells[2].Value = ResourceStrings.GetLocalizedString(4201);
					
				}
			}
			// Adding rows is allowed only when at least one word was loaded, and then the grid is
			// sorted by word so entries from both lists are interleaved.
			if (this.superGrid.Rows.Count > 0)
			{
				this.superGrid.AllowUserToAddRows = true;
				this.superGrid.Sort(this.superGrid.Columns[0], ListSortDirection.Ascending);
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) this.components.Dispose();
			base.Dispose(disposing);
		}
 
		private void InitializeComponent()
		{
			DataGridViewCellStyle d = new DataGridViewCellStyle();
			this.superGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
			this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.btnProofReadingType = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
			this.btnRule = new DevComponents.DotNetBar.ButtonX();
			this.btnApply = new DevComponents.DotNetBar.ButtonX();
			this.btnCancel = new DevComponents.DotNetBar.ButtonX();
			((System.ComponentModel.ISupportInitialize)(this.superGrid)).BeginInit();
			this.SuspendLayout();
			this.superGrid.AllowUserToAddRows = false;
			this.superGrid.AllowUserToDeleteRows = false;
			this.superGrid.AllowUserToOrderColumns = true;
			this.superGrid.AllowUserToResizeRows = false;
			this.superGrid.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.superGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.superGrid.BackgroundColor = SystemColors.Window;
			this.superGrid.BorderStyle = BorderStyle.Fixed3D;
			this.superGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.superGrid.Columns.AddRange(new DataGridViewColumn[] {
									this.dataGridViewTextBoxColumn11,
									this.dataGridViewTextBoxColumn12,
									this.btnProofReadingType});
			d.Alignment = DataGridViewContentAlignment.MiddleLeft;
			d.BackColor = SystemColors.Window;
			d.Font = new System.Drawing.Font(ResourceStrings.GetLocalizedString(1), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			d.ForeColor = SystemColors.ControlText;
			d.SelectionBackColor = SystemColors.Highlight;
			d.SelectionForeColor = SystemColors.ControlText;
			d.WrapMode = DataGridViewTriState.False;
			this.superGrid.DefaultCellStyle = d;
			this.superGrid.GridColor = Color.FromArgb(170, 170, 170);
			this.superGrid.HighlightSelectedColumnHeaders = false;
			this.superGrid.Location = new System.Drawing.Point(12, 12);
			this.superGrid.MultiSelect = false;
			this.superGrid.Name = ResourceStrings.GetLocalizedString(4033);
			this.superGrid.ReadOnly = true;
			this.superGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.superGrid.Size = new System.Drawing.Size(349, 281);
			this.superGrid.TabIndex = 0;
			this.superGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SuperGridCellDoubleClick);
			
			this.dataGridViewTextBoxColumn11.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn11.DataPropertyName = ResourceStrings.GetLocalizedString(1350);
			this.dataGridViewTextBoxColumn11.HeaderText = ResourceStrings.GetLocalizedString(1350);
			this.dataGridViewTextBoxColumn11.MinimumWidth = 75;
			this.dataGridViewTextBoxColumn11.Name = ResourceStrings.GetLocalizedString(4062);
			this.dataGridViewTextBoxColumn11.ReadOnly = true;
			
			this.dataGridViewTextBoxColumn12.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn12.DataPropertyName = ResourceStrings.GetLocalizedString(4077);
			this.dataGridViewTextBoxColumn12.HeaderText = ResourceStrings.GetLocalizedString(4077);
			this.dataGridViewTextBoxColumn12.MinimumWidth = 75;
			this.dataGridViewTextBoxColumn12.Name = ResourceStrings.GetLocalizedString(4090);
			this.dataGridViewTextBoxColumn12.ReadOnly = true;
			
			this.btnProofReadingType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.btnProofReadingType.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnProofReadingType.DataPropertyName = ResourceStrings.GetLocalizedString(4105);
			this.btnProofReadingType.FillWeight = 75f;
			this.btnProofReadingType.HeaderText = "";
			this.btnProofReadingType.MinimumWidth = 75;
			this.btnProofReadingType.Name = ResourceStrings.GetLocalizedString(4118);
			this.btnProofReadingType.ReadOnly = true;
			this.btnProofReadingType.Resizable = DataGridViewTriState.True;
			this.btnProofReadingType.Text = null;
			
			this.btnApply.AccessibleRole = AccessibleRole.PushButton;
			this.btnApply.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnApply.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(292, 299);
			this.btnApply.Name = ResourceStrings.GetLocalizedString(1094);
			this.btnApply.Size = new System.Drawing.Size(69, 20);
			this.btnApply.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnApply.TabIndex = 13;
			this.btnApply.Text = ResourceStrings.GetLocalizedString(1111);
			this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);
			
			this.btnRule.AccessibleRole = AccessibleRole.PushButton;
			this.btnRule.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnRule.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnRule.Enabled = false;
			this.btnRule.Location = new System.Drawing.Point(217, 299);
			this.btnRule.Name = ResourceStrings.GetLocalizedString(1118);
			this.btnRule.Size = new System.Drawing.Size(69, 20);
			this.btnRule.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnRule.TabIndex = 11;
			this.btnRule.Text = ResourceStrings.GetLocalizedString(1141);
			this.btnRule.Click += new System.EventHandler(this.BtnRuleClick);

			this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(12, 299);
			this.btnCancel.Name = ResourceStrings.GetLocalizedString(1154);
			this.btnCancel.Size = new System.Drawing.Size(69, 20);
			this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = ResourceStrings.GetLocalizedString(1179);
			
			this.AcceptButton = this.btnApply;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(373, 331);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnRule);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.superGrid);
			this.DoubleBuffered = true;
			this.EnableGlass = false;
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 200);
			this.Name = ResourceStrings.GetLocalizedString(4133);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = ResourceStrings.GetLocalizedString(4162);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSpellManageFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.superGrid)).EndInit();
			this.ResumeLayout(false);
		}
		
		IContainer components = null;
		DevComponents.DotNetBar.Controls.DataGridViewX superGrid;
		System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
		System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
		DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn btnProofReadingType;
		DevComponents.DotNetBar.ButtonX  btnApply;
		DevComponents.DotNetBar.ButtonX  btnRule;
		DevComponents.DotNetBar.ButtonX btnCancel;
		
		private void SuperGridCellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e) 
		{
			// Column 2 is the marker column; RowIndex -1 is the header row and is ignored.
			if(e.ColumnIndex == 2 && e.RowIndex >= 0){
				if (this.superGrid[e.ColumnIndex, e.RowIndex].Value != null) {
					this.superGrid.Rows[e.RowIndex].ReadOnly = false;
					this.btnRule.Enabled = true;
					this.btnApply.Enabled = true;
				}
			}
		}
		
		private void BtnRuleClick(object sender, System.EventArgs e) 
		{
			this.btnApplyClick();
		}
		private void BtnApplyClick(object sender, System.EventArgs e) {
			this.btnApplyClick();
			// The apply runs before Close, so btnRule is already disabled and the closing warning
			// never appears on this path.
			this.Close();
		}
		/// <summary>
		/// Walks every grid row; column 2 holds the marker that picks the target list, and only the
		/// two known markers cause a write. Each row's marker is then blanked, so a second call
		/// re-adds nothing.
		/// </summary>
		private void btnApplyClick() {
			foreach (DataGridViewRow row in this.superGrid.Rows) {
				// The placeholder new row appears once AllowUserToAddRows is on and holds no word,
				// so it is skipped.
				if (row.IsNewRow) {
					continue;
				}
				string s = Convert.ToString(row.Cells[2].Value);
				if (s != null) {
					if (s == ResourceStrings.GetLocalizedString(4201)) {
						SCSpelling.AddToUserDictionary(Convert.ToString(row.Cells[0].Value));
					} else if (s == ResourceStrings.GetLocalizedString(4218)) {
						SCSpelling.AddToIgnoreList(Convert.ToString(row.Cells[0].Value));
					}
				}
				row.Cells[2].Value = "";
			}
			this.btnRule.Enabled = false;
		}
		void FrmSpellManageFormClosing(object sender, FormClosingEventArgs e) 
		{
			// btnRule stays enabled from the first double-click until an apply clears it, so it
			// serves as the unapplied-changes flag; the apply button does not, as apply never
			// disables it.
			if (this.btnRule.Enabled 
			    && Options.Instance.Miscellaneous.ShowWarnings) {
				frmWarning frm = new frmWarning();
				try {
					DialogResult result = frm.ShowDialog();
					DialogResult result2 = frm.DialogResult;
					// Any result but OK keeps the dialog open, including closing the warning box
					// itself.
					if (result2 != System.Windows.Forms.DialogResult.OK) {
						e.Cancel = true;
					}
				} finally {
					if (frm != null) ((System.IDisposable)(frm)).Dispose();
				}
			}
		}
	}
}
