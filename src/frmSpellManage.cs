/*
 * Shows the spell checker's ignore-list and user-dictionary words in a read-only grid, one row per
 * word with its list label and a marker string in the third column. Double-clicking a marker cell
 * unlocks that row and enables Apply and OK. ApplyChanges sends each row's word back to SCSpelling
 * according to its marker, then blanks the marker. Closing while Apply is still enabled can show a
 * warning dialog that cancels the close.
 */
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
			
			// Each list is read only when it is non-null, so a missing list simply contributes no
			// rows.
			if (SCSpelling.IgnoreList != null)
			{
				foreach (string word in SCSpelling.IgnoreList)
				{
					ButtonX buttonX = new ButtonX();
					String buttonName = ResourceStrings.GetLocalizedString(4231) + word;
					buttonX.Name = buttonName;
					int rowIndex = this.grdWords.Rows.Add(word, ResourceStrings.GetLocalizedString(4246), buttonX);
					// Column 2 starts with the blacklist marker; ApplyChanges adds rows carrying
					// it to the blacklist.
					this.grdWords.Rows[rowIndex].Cells[2].Value = ResourceStrings.GetLocalizedString(4218);
				}
			}
			if (SCSpelling.UserDictionary != null)
			{
				foreach (string word in SCSpelling.UserDictionary)
				{
					ButtonX buttonX = new ButtonX();
					String buttonName = ResourceStrings.GetLocalizedString(4267) + word;
					buttonX.Name = buttonName ;
					int rowIndex = this.grdWords.Rows.Add(word, ResourceStrings.GetLocalizedString(4286), buttonX);
					// Column 2 starts with the whitelist marker that ApplyChanges compares
					// against.
					this.grdWords.Rows[rowIndex].Cells[2].Value = ResourceStrings.GetLocalizedString(4201);
					
				}
			}
			// Allowing added rows creates the grid's new-row placeholder, which ApplyChanges
			// skips. Sorting by column 0 interleaves the words of both lists alphabetically.
			if (this.grdWords.Rows.Count > 0)
			{
				this.grdWords.AllowUserToAddRows = true;
				this.grdWords.Sort(this.grdWords.Columns[0], ListSortDirection.Ascending);
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) this.components.Dispose();
			base.Dispose(disposing);
		}
 
		private void InitializeComponent()
		{
			DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
			this.grdWords = new DevComponents.DotNetBar.Controls.DataGridViewX();
			this.colWord = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colList = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colListMarker = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
			this.btnApply = new DevComponents.DotNetBar.ButtonX();
			this.btnOK = new DevComponents.DotNetBar.ButtonX();
			this.btnCancel = new DevComponents.DotNetBar.ButtonX();
			((System.ComponentModel.ISupportInitialize)(this.grdWords)).BeginInit();
			this.SuspendLayout();
			this.grdWords.AllowUserToAddRows = false;
			this.grdWords.AllowUserToDeleteRows = false;
			this.grdWords.AllowUserToOrderColumns = true;
			this.grdWords.AllowUserToResizeRows = false;
			this.grdWords.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.grdWords.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.grdWords.BackgroundColor = SystemColors.Window;
			this.grdWords.BorderStyle = BorderStyle.Fixed3D;
			this.grdWords.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdWords.Columns.AddRange(new DataGridViewColumn[] {
									this.colWord,
									this.colList,
									this.colListMarker});
			cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			cellStyle.BackColor = SystemColors.Window;
			cellStyle.Font = new System.Drawing.Font(ResourceStrings.GetLocalizedString(1), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			cellStyle.ForeColor = SystemColors.ControlText;
			cellStyle.SelectionBackColor = SystemColors.Highlight;
			cellStyle.SelectionForeColor = SystemColors.ControlText;
			cellStyle.WrapMode = DataGridViewTriState.False;
			this.grdWords.DefaultCellStyle = cellStyle;
			this.grdWords.GridColor = Color.FromArgb(170, 170, 170);
			this.grdWords.HighlightSelectedColumnHeaders = false;
			this.grdWords.Location = new System.Drawing.Point(12, 12);
			this.grdWords.MultiSelect = false;
			this.grdWords.Name = ResourceStrings.GetLocalizedString(4033);
			this.grdWords.ReadOnly = true;
			this.grdWords.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.grdWords.Size = new System.Drawing.Size(349, 281);
			this.grdWords.TabIndex = 0;
			this.grdWords.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GrdWordsCellDoubleClick);
			
			this.colWord.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colWord.DataPropertyName = ResourceStrings.GetLocalizedString(1350);
			this.colWord.HeaderText = ResourceStrings.GetLocalizedString(1350);
			this.colWord.MinimumWidth = 75;
			this.colWord.Name = ResourceStrings.GetLocalizedString(4062);
			this.colWord.ReadOnly = true;
			
			this.colList.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colList.DataPropertyName = ResourceStrings.GetLocalizedString(4077);
			this.colList.HeaderText = ResourceStrings.GetLocalizedString(4077);
			this.colList.MinimumWidth = 75;
			this.colList.Name = ResourceStrings.GetLocalizedString(4090);
			this.colList.ReadOnly = true;
			
			this.colListMarker.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colListMarker.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.colListMarker.DataPropertyName = ResourceStrings.GetLocalizedString(4105);
			this.colListMarker.FillWeight = 75f;
			this.colListMarker.HeaderText = "";
			this.colListMarker.MinimumWidth = 75;
			this.colListMarker.Name = ResourceStrings.GetLocalizedString(4118);
			this.colListMarker.ReadOnly = true;
			this.colListMarker.Resizable = DataGridViewTriState.True;
			this.colListMarker.Text = null;
			
			this.btnOK.AccessibleRole = AccessibleRole.PushButton;
			this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(292, 299);
			this.btnOK.Name = ResourceStrings.GetLocalizedString(1094);
			this.btnOK.Size = new System.Drawing.Size(69, 20);
			this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnOK.TabIndex = 13;
			this.btnOK.Text = ResourceStrings.GetLocalizedString(1111);
			this.btnOK.Click += new System.EventHandler(this.BtnOKClick);
			
			this.btnApply.AccessibleRole = AccessibleRole.PushButton;
			this.btnApply.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnApply.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(217, 299);
			this.btnApply.Name = ResourceStrings.GetLocalizedString(1118);
			this.btnApply.Size = new System.Drawing.Size(69, 20);
			this.btnApply.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnApply.TabIndex = 11;
			this.btnApply.Text = ResourceStrings.GetLocalizedString(1141);
			this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);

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
			
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(373, 331);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grdWords);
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
			((System.ComponentModel.ISupportInitialize)(this.grdWords)).EndInit();
			this.ResumeLayout(false);
		}
		
		IContainer components = null;
		DevComponents.DotNetBar.Controls.DataGridViewX grdWords;
		System.Windows.Forms.DataGridViewTextBoxColumn colWord;
		System.Windows.Forms.DataGridViewTextBoxColumn colList;
		DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn colListMarker;
		DevComponents.DotNetBar.ButtonX  btnOK;
		DevComponents.DotNetBar.ButtonX  btnApply;
		DevComponents.DotNetBar.ButtonX btnCancel;
		
		private void GrdWordsCellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e) 
		{
			// Row index -1 is the header row, so only real cells in the marker column count. A
			// marker cell whose value is null enables nothing.
			if(e.ColumnIndex == 2 && e.RowIndex >= 0){
				if (this.grdWords[e.ColumnIndex, e.RowIndex].Value != null) {
					this.grdWords.Rows[e.RowIndex].ReadOnly = false;
					this.btnApply.Enabled = true;
					this.btnOK.Enabled = true;
				}
			}
		}
		
		private void BtnApplyClick(object sender, System.EventArgs e) 
		{
			this.ApplyChanges();
		}
		private void BtnOKClick(object sender, System.EventArgs e) {
			this.ApplyChanges();
			// The apply runs before Close, so btnApply is already disabled and the closing warning
			// never appears on this path.
			this.Close();
		}
		/// <summary>
		/// Markers are compared against the same localized strings the constructor wrote into
		/// column 2. A row blanked by an earlier apply therefore matches neither string and adds
		/// nothing on the next apply.
		/// </summary>
		private void ApplyChanges() {
			foreach (DataGridViewRow row in this.grdWords.Rows) {
				if (row.IsNewRow) {
					continue;
				}
				string marker = Convert.ToString(row.Cells[2].Value);
				if (marker != null) {
					if (marker == ResourceStrings.GetLocalizedString(4201)) {
						SCSpelling.AddToUserDictionary(Convert.ToString(row.Cells[0].Value));
					} else if (marker == ResourceStrings.GetLocalizedString(4218)) {
						SCSpelling.AddToIgnoreList(Convert.ToString(row.Cells[0].Value));
					}
				}
				// Blanking runs for every row, matched or not, so each word is sent to SCSpelling
				// at most once for its marker.
				row.Cells[2].Value = "";
			}
			this.btnApply.Enabled = false;
		}
		/// <summary>
		/// Closing by the Cancel button (through its DialogResult), by OK's Close call or by the
		/// title bar all raise this event. Any warning result other than OK keeps the form open.
		/// </summary>
		void FrmSpellManageFormClosing(object sender, FormClosingEventArgs e) 
		{
			// btnApply stays enabled from the first double-click until an apply clears it, so it
			// serves as the unapplied-changes flag; the OK button does not, as apply never
			// disables it.
			if (this.btnApply.Enabled 
			    && Options.Instance.Miscellaneous.ShowWarnings) {
				frmWarning warning = new frmWarning();
				try {
					warning.ShowDialog();
					if (warning.DialogResult != System.Windows.Forms.DialogResult.OK) {
						e.Cancel = true;
					}
				} finally {
					warning.Dispose();
				}
			}
		}
	}
}
