using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using TalvoDex.Miscellaneous;
using TalvoDex.Spinning;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed class frmCopyscape : DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// 成分 Required 由 Windows 窗體 設計師.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private DevComponents.DotNetBar.ButtonX btnCancel;

		private RadioButton rbRandomSpinUnplaced;

		private RadioButton rbCurrentViewUnplaced;

		private DevComponents.DotNetBar.Controls.GroupPanel grpAccount;

		private DevComponents.DotNetBar.LabelX lblCredits;

		private DevComponents.DotNetBar.LabelX lblCreditsCaption;

		private DevComponents.DotNetBar.Controls.GroupPanel grpSubmission;

		private RadioButton rbRandomSpin;

		private RadioButton rbCurrentView;

		private DevComponents.DotNetBar.LabelX lblApiKey;

		private DevComponents.DotNetBar.Controls.TextBoxX txtApiKey;

		private DevComponents.DotNetBar.LabelX lblUserName;

		private DevComponents.DotNetBar.Controls.TextBoxX txtUserName;

		private DevComponents.DotNetBar.ButtonX btnCheckAccount;

		private DevComponents.DotNetBar.ButtonX btnCopyscape;

		private frmMain mainForm;

		private Random random;

		private frmCopyscapeReport reportForm;

		public frmCopyscape(frmMain caller, Random rand)
		{
			InitializeComponent();
			mainForm = caller;
			random = rand;
			txtUserName.Text = Options.Instance.Export.CopyscapeUser;
			txtApiKey.Text = Options.Instance.Export.CopyscapeAPIKey;
			if (Options.Instance.Export.CopyscapeSubmission == DocumentSubmissionTypes.RandomSpin)
			{
				rbRandomSpin.Checked = true;
			}
			else
			{
				rbCurrentView.Checked = true;
			}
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
			rbRandomSpinUnplaced = new RadioButton();
			rbCurrentViewUnplaced = new RadioButton();
			rbRandomSpin = new RadioButton();
			rbCurrentView = new RadioButton();
			txtApiKey = new DevComponents.DotNetBar.Controls.TextBoxX();
			txtUserName = new DevComponents.DotNetBar.Controls.TextBoxX();
			btnCancel = new DevComponents.DotNetBar.ButtonX();
			grpAccount = new DevComponents.DotNetBar.Controls.GroupPanel();
			btnCheckAccount = new DevComponents.DotNetBar.ButtonX();
			lblCredits = new DevComponents.DotNetBar.LabelX();
			lblCreditsCaption = new DevComponents.DotNetBar.LabelX();
			grpSubmission = new DevComponents.DotNetBar.Controls.GroupPanel();
			lblApiKey = new DevComponents.DotNetBar.LabelX();
			lblUserName = new DevComponents.DotNetBar.LabelX();
			btnCopyscape = new DevComponents.DotNetBar.ButtonX();
			grpAccount.SuspendLayout();
			grpSubmission.SuspendLayout();
			SuspendLayout();
			rbRandomSpinUnplaced.AutoSize = true;
			rbRandomSpinUnplaced.Location = new System.Drawing.Point(3, 26);
			rbRandomSpinUnplaced.Name = "ggi";
			rbRandomSpinUnplaced.Size = new System.Drawing.Size(89, 17);
			rbRandomSpinUnplaced.TabIndex = 149;
			rbRandomSpinUnplaced.TabStop = true;
			rbRandomSpinUnplaced.Text = "PressReleaseOrArticle";
			rbRandomSpinUnplaced.UseVisualStyleBackColor = true;
			rbCurrentViewUnplaced.AutoSize = true;
			rbCurrentViewUnplaced.Location = new System.Drawing.Point(3, 3);
			rbCurrentViewUnplaced.Name = "ggj";
			rbCurrentViewUnplaced.Size = new System.Drawing.Size(85, 17);
			rbCurrentViewUnplaced.TabIndex = 148;
			rbCurrentViewUnplaced.TabStop = true;
			rbCurrentViewUnplaced.Text = "CurrentView";
			rbCurrentViewUnplaced.UseVisualStyleBackColor = true;
			rbRandomSpin.AutoSize = true;
			rbRandomSpin.Location = new System.Drawing.Point(3, 26);
			rbRandomSpin.Name = "ggo";
			rbRandomSpin.Size = new System.Drawing.Size(89, 17);
			rbRandomSpin.TabIndex = 149;
			rbRandomSpin.TabStop = true;
			rbRandomSpin.Text = "PressReleaseOrArticle";
			rbRandomSpin.UseVisualStyleBackColor = true;
			rbCurrentView.AutoSize = true;
			rbCurrentView.Location = new System.Drawing.Point(3, 3);
			rbCurrentView.Name = "ggp";
			rbCurrentView.Size = new System.Drawing.Size(85, 17);
			rbCurrentView.TabIndex = 148;
			rbCurrentView.TabStop = true;
			rbCurrentView.Text = "CurrentView";
			rbCurrentView.UseVisualStyleBackColor = true;
			txtApiKey.TabStop = true;
			txtApiKey.Border.Class = "ggr";
			txtApiKey.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			txtApiKey.Location = new System.Drawing.Point(70, 37);
			txtApiKey.Name = "ggt";
			txtApiKey.Size = new System.Drawing.Size(210, 20);
			txtApiKey.TabIndex = 146;
			txtApiKey.WatermarkBehavior = DevComponents.DotNetBar.eWatermarkBehavior.HideNonEmpty;
			txtApiKey.WatermarkFont = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtUserName.Border.Class = "ggr";
			txtUserName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			txtUserName.Location = new System.Drawing.Point(70, 11);
			txtUserName.Name = "gga";
			txtUserName.Size = new System.Drawing.Size(210, 20);
			txtUserName.TabIndex = 144;
			txtUserName.WatermarkBehavior = DevComponents.DotNetBar.eWatermarkBehavior.HideNonEmpty;
			txtUserName.WatermarkFont = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(6, 143);
			btnCancel.Name = "ggd";
			btnCancel.Size = new System.Drawing.Size(69, 20);
			btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			btnCancel.TabIndex = 20;
			btnCancel.Text = "Cancel";
			grpAccount.BackColor = System.Drawing.Color.Transparent;
			grpAccount.CanvasColor = System.Drawing.SystemColors.Control;
			grpAccount.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			grpAccount.Controls.Add(btnCheckAccount);
			grpAccount.Controls.Add(lblCredits);
			grpAccount.Controls.Add(lblCreditsCaption);
			grpAccount.DrawTitleBox = false;
			grpAccount.Location = new System.Drawing.Point(126, 61);
			grpAccount.Name = "ggk";
			grpAccount.Size = new System.Drawing.Size(154, 73);
			grpAccount.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			grpAccount.Style.BackColorGradientAngle = 90;
			grpAccount.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			grpAccount.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpAccount.Style.BorderBottomWidth = 1;
			grpAccount.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			grpAccount.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpAccount.Style.BorderLeftWidth = 1;
			grpAccount.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpAccount.Style.BorderRightWidth = 1;
			grpAccount.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpAccount.Style.BorderTopWidth = 1;
			grpAccount.Style.Class = "";
			grpAccount.Style.CornerDiameter = 4;
			grpAccount.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			grpAccount.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			grpAccount.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			grpAccount.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			grpAccount.StyleMouseDown.Class = "";
			grpAccount.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			grpAccount.StyleMouseOver.Class = "";
			grpAccount.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			grpAccount.TabIndex = 149;
			grpAccount.Text = "Export";
			btnCheckAccount.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			btnCheckAccount.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			btnCheckAccount.Location = new System.Drawing.Point(3, 26);
			btnCheckAccount.Name = "gge";
			btnCheckAccount.Size = new System.Drawing.Size(140, 20);
			btnCheckAccount.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			btnCheckAccount.TabIndex = 147;
			btnCheckAccount.Text = "HighlightMatchingText";
			btnCheckAccount.Click += btnCheckAccount_Click;
			lblCredits.BackColor = System.Drawing.Color.Transparent;
			lblCredits.BackgroundStyle.Class = "";
			lblCredits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			lblCredits.Font = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblCredits.ForeColor = System.Drawing.SystemColors.ControlText;
			lblCredits.Location = new System.Drawing.Point(52, 2);
			lblCredits.Name = "ggg";
			lblCredits.Size = new System.Drawing.Size(91, 18);
			lblCredits.TabIndex = 146;
			lblCredits.Text = "Used Selection";
			lblCredits.WordWrap = true;
			lblCreditsCaption.BackColor = System.Drawing.Color.Transparent;
			lblCreditsCaption.BackgroundStyle.Class = "";
			lblCreditsCaption.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			lblCreditsCaption.Font = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblCreditsCaption.ForeColor = System.Drawing.SystemColors.ControlText;
			lblCreditsCaption.Location = new System.Drawing.Point(3, 2);
			lblCreditsCaption.Name = "ggh";
			lblCreditsCaption.Size = new System.Drawing.Size(52, 18);
			lblCreditsCaption.TabIndex = 125;
			lblCreditsCaption.Text = "Document";
			lblCreditsCaption.WordWrap = true;
			grpSubmission.BackColor = System.Drawing.Color.Transparent;
			grpSubmission.CanvasColor = System.Drawing.SystemColors.Control;
			grpSubmission.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			grpSubmission.Controls.Add(rbRandomSpin);
			grpSubmission.Controls.Add(rbCurrentView);
			grpSubmission.DrawTitleBox = false;
			grpSubmission.Location = new System.Drawing.Point(6, 61);
			grpSubmission.Name = "ggi";
			grpSubmission.Size = new System.Drawing.Size(114, 73);
			grpSubmission.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			grpSubmission.Style.BackColorGradientAngle = 90;
			grpSubmission.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			grpSubmission.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpSubmission.Style.BorderBottomWidth = 1;
			grpSubmission.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			grpSubmission.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpSubmission.Style.BorderLeftWidth = 1;
			grpSubmission.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpSubmission.Style.BorderRightWidth = 1;
			grpSubmission.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			grpSubmission.Style.BorderTopWidth = 1;
			grpSubmission.Style.Class = "";
			grpSubmission.Style.CornerDiameter = 4;
			grpSubmission.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			grpSubmission.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			grpSubmission.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			grpSubmission.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			grpSubmission.StyleMouseDown.Class = "";
			grpSubmission.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			grpSubmission.StyleMouseOver.Class = "";
			grpSubmission.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			grpSubmission.TabIndex = 148;
			grpSubmission.Text = "Submission";
			lblApiKey.BackColor = System.Drawing.Color.Transparent;
			lblApiKey.BackgroundStyle.Class = "";
			lblApiKey.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			lblApiKey.Font = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblApiKey.ForeColor = System.Drawing.SystemColors.ControlText;
			lblApiKey.Location = new System.Drawing.Point(6, 37);
			lblApiKey.Name = "ggq";
			lblApiKey.Size = new System.Drawing.Size(63, 18);
			lblApiKey.TabIndex = 147;
			lblApiKey.Text = "API Key";
			lblApiKey.WordWrap = true;
			lblUserName.BackColor = System.Drawing.Color.Transparent;
			lblUserName.BackgroundStyle.Class = "";
			lblUserName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			lblUserName.Font = new System.Drawing.Font("ggr", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblUserName.ForeColor = System.Drawing.SystemColors.ControlText;
			lblUserName.Location = new System.Drawing.Point(6, 11);
			lblUserName.Name = "ggs";
			lblUserName.Size = new System.Drawing.Size(63, 18);
			lblUserName.TabIndex = 145;
			lblUserName.Text = "UserName";
			lblUserName.WordWrap = true;
			btnCopyscape.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			btnCopyscape.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			btnCopyscape.Location = new System.Drawing.Point(173, 143);
			btnCopyscape.Name = "ggv";
			btnCopyscape.Size = new System.Drawing.Size(107, 20);
			btnCopyscape.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			btnCopyscape.TabIndex = 150;
			btnCopyscape.Text = "Copyscape It!";
			btnCopyscape.Click += btnCopyscape_Click;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(288, 168);
			Controls.Add(btnCopyscape);
			Controls.Add(grpAccount);
			Controls.Add(grpSubmission);
			Controls.Add(lblApiKey);
			Controls.Add(txtApiKey);
			Controls.Add(lblUserName);
			Controls.Add(txtUserName);
			Controls.Add(btnCancel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmCopyscape";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Copyscape";
			FormClosing += frmCopyscape_FormClosing;
			grpAccount.ResumeLayout(false);
			grpSubmission.ResumeLayout(false);
			grpSubmission.PerformLayout();
			ResumeLayout(false);
		}

		private void btnCheckAccount_Click(object sender, global::System.EventArgs e)
		{
			SaveSettings();
			mainForm.ShowLog();
			mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Information, "Checking account...");
			int credits = Copyscape.GetBalance(txtUserName.Text, txtApiKey.Text);
			if (credits >= 0)
			{
				lblCredits.Text = $"{credits} credits remaining";
				mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Success, $"You have {lblCredits.Text}");
			}
			else
			{
				lblCredits.Text = "ggk";
				mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Error, $"Unable to check account. {Copyscape.ErrorDescription}");
			}
		}

		private void btnCopyscape_Click(object sender, global::System.EventArgs e)
		{
			SaveSettings();
			frmDocument document = mainForm.ActiveMdiChild as frmDocument;
			if (document != null)
			{
				mainForm.ShowLog();
				mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Information, "Submitting document(s) to Copyscape...");
				string text = null;
				if (rbCurrentView.Checked)
				{
					text = document.ActiveEditor.Text;
				}
				else
				{
					text = SpinEngine.GenerateSpunContent(document.SpinEditor.Text, false, random, null, TalvoDex.Spinning.SpinType.Random);
				}
				List<TalvoDex.Miscellaneous.CopyscapeResult> results = TalvoDex.Miscellaneous.Copyscape.CheckCopy(txtUserName.Text, txtApiKey.Text, text);
				System.Text.StringBuilder report = new System.Text.StringBuilder();
				report.AppendLine("EXPORT RESULTS:");
				report.AppendLine("ggd");
				if (results == null)
				{
					report.AppendLine("FAILURE");
					report.AppendLine(string.Concat("ggr", Copyscape.ErrorDescription, "gga"));
				}
				else if (results.Count == 0)
				{
					mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Success, "No plagiarism detected.");
					report.AppendLine("NO MATCHING CONTENT FOUND");
				}
				else
				{
					mainForm.AddLogEntry("Copyscape", TalvoDex.Logging.LogMessageTypes.Success, string.Concat("ggt", results.Count, "ggs"));
					report.AppendLine($"{results.Count} RESULT(S) MATCHING");
					foreach (TalvoDex.Miscellaneous.CopyscapeResult item in results)
					{
						report.AppendLine(string.Concat("ggg", item.Url, "gga"));
						report.AppendLine(string.Concat("ggh", item.Title, "gga"));
						report.AppendLine(string.Concat("ggi", item.Match.ToString("ggj", CultureInfo.InvariantCulture), "ggk"));
					}
				}
				if (reportForm == null || reportForm.IsDisposed)
				{
					reportForm = new frmCopyscapeReport(report.ToString());
					reportForm.Location = new System.Drawing.Point(Location.X + Size.Width + 5, Location.Y);
					reportForm.Show();
				}
				else
				{
					reportForm.UpdateReport(report.ToString());
				}
			}
		}

		private void SaveSettings()
		{
			Options.Instance.Export.CopyscapeUser = txtUserName.Text;
			Options.Instance.Export.CopyscapeAPIKey = txtApiKey.Text;
			if (rbRandomSpin.Checked)
			{
				Options.Instance.Export.CopyscapeSubmission = DocumentSubmissionTypes.RandomSpin;
			}
			else
			{
				Options.Instance.Export.CopyscapeSubmission = DocumentSubmissionTypes.CurrentView;
			}
		}

		private void frmCopyscape_FormClosing(object sender, global::System.Windows.Forms.FormClosingEventArgs e)
		{
			mainForm.Activate();
		}
	}
}
