using TalvoDex.Support;

namespace TalvoDex
{
	sealed partial class frmTaggingExport
	{
		private System.ComponentModel.IContainer components;

		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
		private System.Windows.Forms.RadioButton taggingApplicationOption;
		private System.Windows.Forms.TextBox taggingServerPort;
		private System.Windows.Forms.RadioButton taggingServerIP;
		private System.Windows.Forms.RadioButton taggingFileOption;
		private System.Windows.Forms.RadioButton taggingCommaOption;
		private DevComponents.DotNetBar.ButtonX taggingCancel;
		private DevComponents.DotNetBar.ButtonX taggingExport;
		private DevComponents.DotNetBar.Controls.CheckBoxX taggingAdaptive;

		private void InitializeComponent()
		{
			this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.taggingApplicationOption = new System.Windows.Forms.RadioButton();
			this.taggingServerPort = new System.Windows.Forms.TextBox();
			this.taggingServerIP = new System.Windows.Forms.RadioButton();
			this.taggingFileOption = new System.Windows.Forms.RadioButton();
			this.taggingCommaOption = new System.Windows.Forms.RadioButton();
			this.taggingCancel = new DevComponents.DotNetBar.ButtonX();
			this.taggingExport = new DevComponents.DotNetBar.ButtonX();
			this.taggingAdaptive = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.groupPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupPanel1
			// 
			this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
			this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.groupPanel1.Controls.Add(this.taggingApplicationOption);
			this.groupPanel1.Controls.Add(this.taggingServerPort);
			this.groupPanel1.Controls.Add(this.taggingServerIP);
			this.groupPanel1.Controls.Add(this.taggingFileOption);
			this.groupPanel1.Controls.Add(this.taggingCommaOption);
			this.groupPanel1.Location = new System.Drawing.Point(12, 12);
			this.groupPanel1.Name = ResourceStrings.GetLocalizedString(56355);
			this.groupPanel1.Size = new System.Drawing.Size(171, 74);
			this.groupPanel1.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.groupPanel1.Style.BackColorGradientAngle = 90;
			this.groupPanel1.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderBottomWidth = 1;
			this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderLeftWidth = 1;
			this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderRightWidth = 1;
			this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel1.Style.BorderTopWidth = 1;
			this.groupPanel1.Style.Class = "";
			this.groupPanel1.Style.CornerDiameter = 4;
			this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			this.groupPanel1.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.groupPanel1.StyleMouseDown.Class = "";
			this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel1.StyleMouseOver.Class = "";
			this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel1.TabIndex = 2;
			this.groupPanel1.Text = ResourceStrings.GetLocalizedString(65449);
			// 
			// taggingApplicationOption
			// 
			this.taggingApplicationOption.AutoSize = true;
			this.taggingApplicationOption.BackColor = System.Drawing.Color.Transparent;
			this.taggingApplicationOption.Location = new System.Drawing.Point(5, 26);
			this.taggingApplicationOption.Name = ResourceStrings.GetLocalizedString(70098);
			this.taggingApplicationOption.Size = new System.Drawing.Size(44, 17);
			this.taggingApplicationOption.TabIndex = 2;
			this.taggingApplicationOption.Text = ResourceStrings.GetLocalizedString(70127);
			this.taggingApplicationOption.UseVisualStyleBackColor = false;
			// 
			// taggingServerPort
			// 
			this.taggingServerPort.Location = new System.Drawing.Point(131, 25);
			this.taggingServerPort.MaxLength = 1;
			this.taggingServerPort.Name = ResourceStrings.GetLocalizedString(70134);
			this.taggingServerPort.Size = new System.Drawing.Size(24, 20);
			this.taggingServerPort.TabIndex = 4;
			// 
			// taggingServerIP
			// 
			this.taggingServerIP.AutoSize = true;
			this.taggingServerIP.BackColor = System.Drawing.Color.Transparent;
			this.taggingServerIP.Location = new System.Drawing.Point(71, 26);
			this.taggingServerIP.Name = ResourceStrings.GetLocalizedString(70167);
			this.taggingServerIP.Size = new System.Drawing.Size(54, 17);
			this.taggingServerIP.TabIndex = 3;
			this.taggingServerIP.Text = ResourceStrings.GetLocalizedString(70200);
			this.taggingServerIP.UseVisualStyleBackColor = false;
			// 
			// taggingFileOption
			// 
			this.taggingFileOption.AutoSize = true;
			this.taggingFileOption.BackColor = System.Drawing.Color.Transparent;
			this.taggingFileOption.Checked = true;
			this.taggingFileOption.Location = new System.Drawing.Point(5, 3);
			this.taggingFileOption.Name = ResourceStrings.GetLocalizedString(70213);
			this.taggingFileOption.Size = new System.Drawing.Size(60, 17);
			this.taggingFileOption.TabIndex = 1;
			this.taggingFileOption.TabStop = true;
			this.taggingFileOption.Text = ResourceStrings.GetLocalizedString(70246);
			this.taggingFileOption.UseVisualStyleBackColor = false;
			// 
			// taggingCommaOption
			// 
			this.taggingCommaOption.AutoSize = true;
			this.taggingCommaOption.BackColor = System.Drawing.Color.Transparent;
			this.taggingCommaOption.Location = new System.Drawing.Point(71, 3);
			this.taggingCommaOption.Name = ResourceStrings.GetLocalizedString(70257);
			this.taggingCommaOption.Size = new System.Drawing.Size(74, 17);
			this.taggingCommaOption.TabIndex = 0;
			this.taggingCommaOption.Text = ResourceStrings.GetLocalizedString(70298);
			this.taggingCommaOption.UseVisualStyleBackColor = false;
			// 
			// taggingCancel
			// 
			this.taggingCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.taggingCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.taggingCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.taggingCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.taggingCancel.Location = new System.Drawing.Point(12, 119);
			this.taggingCancel.Name = ResourceStrings.GetLocalizedString(1154);
			this.taggingCancel.Size = new System.Drawing.Size(69, 20);
			this.taggingCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.taggingCancel.TabIndex = 7;
			this.taggingCancel.Text = ResourceStrings.GetLocalizedString(1179);
			// 
			// taggingExport
			// 
			this.taggingExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.taggingExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.taggingExport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.taggingExport.Location = new System.Drawing.Point(114, 119);
			this.taggingExport.Name = ResourceStrings.GetLocalizedString(67721);
			this.taggingExport.Size = new System.Drawing.Size(69, 20);
			this.taggingExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.taggingExport.TabIndex = 6;
			this.taggingExport.Text = ResourceStrings.GetLocalizedString(34454);
			this.taggingExport.Click += new System.EventHandler(this.taggingExport_Click);
			// 
			// taggingAdaptive
			// 
			this.taggingAdaptive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.taggingAdaptive.BackColor = System.Drawing.Color.Transparent;
			this.taggingAdaptive.BackgroundStyle.Class = "";
			this.taggingAdaptive.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.taggingAdaptive.Checked = true;
			this.taggingAdaptive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.taggingAdaptive.CheckValue = ResourceStrings.GetLocalizedString(60364);
			this.taggingAdaptive.Font = new System.Drawing.Font(ResourceStrings.GetLocalizedString(1), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.taggingAdaptive.Location = new System.Drawing.Point(12, 92);
			this.taggingAdaptive.Name = ResourceStrings.GetLocalizedString(70317);
			this.taggingAdaptive.Size = new System.Drawing.Size(144, 21);
			this.taggingAdaptive.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.taggingAdaptive.TabIndex = 8;
			this.taggingAdaptive.Text = ResourceStrings.GetLocalizedString(70362);
			// 
			// frmTaggingExport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.CancelButton = this.taggingCancel;
			this.ClientSize = new System.Drawing.Size(193, 143);
			this.Controls.Add(this.taggingAdaptive);
			this.Controls.Add(this.taggingExport);
			this.Controls.Add(this.taggingCancel);
			this.Controls.Add(this.groupPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ResourceStrings.GetLocalizedString(70407);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ResourceStrings.GetLocalizedString(70440);
			this.groupPanel1.ResumeLayout(false);
			this.groupPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
