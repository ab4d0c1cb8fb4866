using TalvoDex.Support;

namespace TalvoDex
{
	sealed partial class frmTaggingExport
	{
		private System.ComponentModel.IContainer components;

		private DevComponents.DotNetBar.Controls.GroupPanel separatorPanel;
		private System.Windows.Forms.RadioButton taggingApplicationOption;
		private System.Windows.Forms.TextBox taggingCustomSeparator;
		private System.Windows.Forms.RadioButton taggingCustomOption;
		private System.Windows.Forms.RadioButton taggingDefaultOption;
		private System.Windows.Forms.RadioButton taggingCommaOption;
		private DevComponents.DotNetBar.ButtonX taggingCancel;
		private DevComponents.DotNetBar.ButtonX taggingExport;
		private DevComponents.DotNetBar.Controls.CheckBoxX taggingAdaptive;

		private void InitializeComponent()
		{
			this.separatorPanel = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.taggingApplicationOption = new System.Windows.Forms.RadioButton();
			this.taggingCustomSeparator = new System.Windows.Forms.TextBox();
			this.taggingCustomOption = new System.Windows.Forms.RadioButton();
			this.taggingDefaultOption = new System.Windows.Forms.RadioButton();
			this.taggingCommaOption = new System.Windows.Forms.RadioButton();
			this.taggingCancel = new DevComponents.DotNetBar.ButtonX();
			this.taggingExport = new DevComponents.DotNetBar.ButtonX();
			this.taggingAdaptive = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.separatorPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// separatorPanel
			// 
			this.separatorPanel.CanvasColor = System.Drawing.SystemColors.Control;
			this.separatorPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.separatorPanel.Controls.Add(this.taggingApplicationOption);
			this.separatorPanel.Controls.Add(this.taggingCustomSeparator);
			this.separatorPanel.Controls.Add(this.taggingCustomOption);
			this.separatorPanel.Controls.Add(this.taggingDefaultOption);
			this.separatorPanel.Controls.Add(this.taggingCommaOption);
			this.separatorPanel.Location = new System.Drawing.Point(12, 12);
			this.separatorPanel.Name = ResourceStrings.GetLocalizedString(56355);
			this.separatorPanel.Size = new System.Drawing.Size(171, 74);
			this.separatorPanel.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.separatorPanel.Style.BackColorGradientAngle = 90;
			this.separatorPanel.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.separatorPanel.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.separatorPanel.Style.BorderBottomWidth = 1;
			this.separatorPanel.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.separatorPanel.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.separatorPanel.Style.BorderLeftWidth = 1;
			this.separatorPanel.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.separatorPanel.Style.BorderRightWidth = 1;
			this.separatorPanel.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.separatorPanel.Style.BorderTopWidth = 1;
			this.separatorPanel.Style.Class = "";
			this.separatorPanel.Style.CornerDiameter = 4;
			this.separatorPanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			this.separatorPanel.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			this.separatorPanel.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.separatorPanel.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.separatorPanel.StyleMouseDown.Class = "";
			this.separatorPanel.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.separatorPanel.StyleMouseOver.Class = "";
			this.separatorPanel.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.separatorPanel.TabIndex = 2;
			this.separatorPanel.Text = ResourceStrings.GetLocalizedString(65449);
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
			// taggingCustomSeparator
			// 
			this.taggingCustomSeparator.Location = new System.Drawing.Point(131, 25);
			this.taggingCustomSeparator.MaxLength = 1;
			this.taggingCustomSeparator.Name = ResourceStrings.GetLocalizedString(70134);
			this.taggingCustomSeparator.Size = new System.Drawing.Size(24, 20);
			this.taggingCustomSeparator.TabIndex = 4;
			// 
			// taggingCustomOption
			// 
			this.taggingCustomOption.AutoSize = true;
			this.taggingCustomOption.BackColor = System.Drawing.Color.Transparent;
			this.taggingCustomOption.Location = new System.Drawing.Point(71, 26);
			this.taggingCustomOption.Name = ResourceStrings.GetLocalizedString(70167);
			this.taggingCustomOption.Size = new System.Drawing.Size(54, 17);
			this.taggingCustomOption.TabIndex = 3;
			this.taggingCustomOption.Text = ResourceStrings.GetLocalizedString(70200);
			this.taggingCustomOption.UseVisualStyleBackColor = false;
			// 
			// taggingDefaultOption
			// 
			this.taggingDefaultOption.AutoSize = true;
			this.taggingDefaultOption.BackColor = System.Drawing.Color.Transparent;
			this.taggingDefaultOption.Checked = true;
			this.taggingDefaultOption.Location = new System.Drawing.Point(5, 3);
			this.taggingDefaultOption.Name = ResourceStrings.GetLocalizedString(70213);
			this.taggingDefaultOption.Size = new System.Drawing.Size(60, 17);
			this.taggingDefaultOption.TabIndex = 1;
			this.taggingDefaultOption.TabStop = true;
			this.taggingDefaultOption.Text = ResourceStrings.GetLocalizedString(70246);
			this.taggingDefaultOption.UseVisualStyleBackColor = false;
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
			this.taggingCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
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
			this.taggingExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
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
			this.taggingAdaptive.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.taggingAdaptive.BackColor = System.Drawing.Color.Transparent;
			this.taggingAdaptive.BackgroundStyle.Class = "";
			this.taggingAdaptive.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.taggingAdaptive.Checked = true;
			this.taggingAdaptive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.taggingAdaptive.CheckValue = ResourceStrings.GetLocalizedString(60364);
			this.taggingAdaptive.Font = new System.Drawing.Font(ResourceStrings.GetLocalizedString(1), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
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
			this.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.CancelButton = this.taggingCancel;
			this.ClientSize = new System.Drawing.Size(193, 143);
			this.Controls.Add(this.taggingAdaptive);
			this.Controls.Add(this.taggingExport);
			this.Controls.Add(this.taggingCancel);
			this.Controls.Add(this.separatorPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ResourceStrings.GetLocalizedString(70407);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ResourceStrings.GetLocalizedString(70440);
			this.separatorPanel.ResumeLayout(false);
			this.separatorPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
