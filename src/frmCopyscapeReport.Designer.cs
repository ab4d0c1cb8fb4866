using System;
using System.Windows.Forms;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed class frmCopyscapeReport : DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// 成分 Required 由 Windows 窗體 設計師.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private DevComponents.DotNetBar.ButtonX btnClose;

		private RichTextBox rtbReport;

		public frmCopyscapeReport(string report)
		{
			InitializeComponent();
			rtbReport.Text = report;
			rtbReport.Select(0, 0);
		}

		/// <summary>
		/// 清除任何所使用的資源。
		/// </summary>
		/// <param name="disposing">如果應該處理受控資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Windows 窗體設計師支援所需的方法 - 不要使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			btnClose = new DevComponents.DotNetBar.ButtonX();
			rtbReport = new RichTextBox();
			SuspendLayout();
			btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnClose.Location = new System.Drawing.Point(257, 252);
			btnClose.Name = "ggd";
			btnClose.Size = new System.Drawing.Size(69, 20);
			btnClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			btnClose.TabIndex = 21;
			btnClose.Text = "Close";
			btnClose.Click += btnClose_Click;
			rtbReport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			rtbReport.BackColor = System.Drawing.SystemColors.Window;
			rtbReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			rtbReport.Location = new System.Drawing.Point(3, 6);
			rtbReport.Name = "ggR";
			rtbReport.ReadOnly = true;
			rtbReport.Size = new System.Drawing.Size(322, 240);
			rtbReport.TabIndex = 22;
			rtbReport.Text = "";
			rtbReport.WordWrap = false;
			rtbReport.LinkClicked += rtbReport_LinkClicked;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(330, 276);
			Controls.Add(rtbReport);
			Controls.Add(btnClose);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(233, 228);
			Name = "frmCopyscapeReport";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "Copyscape Report";
			ResumeLayout(false);
		}

		public void UpdateReport(string report)
		{
			this.Activate();
			rtbReport.Text = report;
			rtbReport.Select(0, 0);
		}

		private void btnClose_Click(object sender, global::System.EventArgs e)
		{
			Close();
		}

		private void rtbReport_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(e.LinkText);
			}
			catch
			{
			}
		}
	}
}
