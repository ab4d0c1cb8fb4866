/*
 * Imports synonyms from a comma-separated file picked in an open-file dialog, using the mode
 * chosen by the radio buttons, and logs the result through the calling frmMain. In skip, replace
 * and combine modes, the first field of a line is the word and each later field is a synonym. That
 * synonym is added to SynonymList if missing and, for replace or combine, also passed to
 * dbSynonym.Ins. Overwrite mode instead puts every field into the project's Miscellaneous list.
 * The form closes after the dialog either way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Logging;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed class frmSynImport : Office2007Form
	{
		private IContainer components;

		private ButtonX btn_Cancel;

		private GroupPanel grp_mode;

		private RadioButton rdo_skipifexists;

		private RadioButton rdo_overwritesetting;

		private RadioButton rdo_replacevalues;

		private ButtonX btn_Import;

		private LabelX lbl_explanation;

		private RadioButton rdo_combinevalues;

		private frmMain _caller;

		public frmSynImport(frmMain caller)
		{
			InitializeComponent();
			_caller = caller;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			btn_Import = new ButtonX();
			grp_mode = new GroupPanel();
			rdo_replacevalues = new RadioButton();
			rdo_skipifexists = new RadioButton();
			rdo_combinevalues = new RadioButton();
			btn_Cancel = new ButtonX();
			lbl_explanation = new LabelX();
			rdo_overwritesetting = new RadioButton();
			grp_mode.SuspendLayout();
			SuspendLayout();
			btn_Import.AccessibleRole = AccessibleRole.PushButton;
			btn_Import.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btn_Import.ColorTable = eButtonColor.OrangeWithBackground;
			btn_Import.Location = new Point(174, 154);
			btn_Import.Name = ResourceStrings.GetLocalizedString(69137);
			btn_Import.Size = new Size(69, 20);
			btn_Import.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_Import.TabIndex = 1;
			btn_Import.Text = ResourceStrings.GetLocalizedString(4360);
			btn_Import.Click += btn_Import_Click;
			grp_mode.CanvasColor = SystemColors.Control;
			grp_mode.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			grp_mode.Controls.Add(rdo_overwritesetting);
			grp_mode.Controls.Add(rdo_replacevalues);
			grp_mode.Controls.Add(rdo_skipifexists);
			grp_mode.Controls.Add(rdo_combinevalues);
			grp_mode.Location = new Point(12, 12);
			grp_mode.Name = ResourceStrings.GetLocalizedString(56355);
			grp_mode.Size = new Size(231, 74);
			grp_mode.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
			grp_mode.Style.BackColorGradientAngle = 90;
			grp_mode.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
			grp_mode.Style.BorderBottom = eStyleBorderType.Solid;
			grp_mode.Style.BorderBottomWidth = 1;
			grp_mode.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
			grp_mode.Style.BorderLeft = eStyleBorderType.Solid;
			grp_mode.Style.BorderLeftWidth = 1;
			grp_mode.Style.BorderRight = eStyleBorderType.Solid;
			grp_mode.Style.BorderRightWidth = 1;
			grp_mode.Style.BorderTop = eStyleBorderType.Solid;
			grp_mode.Style.BorderTopWidth = 1;
			grp_mode.Style.Class = "";
			grp_mode.Style.CornerDiameter = 4;
			grp_mode.Style.CornerType = eCornerType.Rounded;
			grp_mode.Style.TextAlignment = eStyleTextAlignment.Center;
			grp_mode.Style.TextColorSchemePart = eColorSchemePart.PanelText;
			grp_mode.Style.TextLineAlignment = eStyleTextAlignment.Near;
			grp_mode.StyleMouseDown.Class = "";
			grp_mode.StyleMouseDown.CornerType = eCornerType.Square;
			grp_mode.StyleMouseOver.Class = "";
			grp_mode.StyleMouseOver.CornerType = eCornerType.Square;
			grp_mode.TabIndex = 2;
			grp_mode.Text = ResourceStrings.GetLocalizedString(69170);
			rdo_replacevalues.AutoSize = true;
			rdo_replacevalues.BackColor = Color.Transparent;
			rdo_replacevalues.Location = new Point(119, 26);
			rdo_replacevalues.Name = ResourceStrings.GetLocalizedString(69199);
			rdo_replacevalues.Size = new Size(95, 17);
			rdo_replacevalues.TabIndex = 2;
			rdo_replacevalues.Text = ResourceStrings.GetLocalizedString(69232);
			rdo_replacevalues.UseVisualStyleBackColor = false;
			rdo_skipifexists.AutoSize = true;
			rdo_skipifexists.BackColor = Color.Transparent;
			rdo_skipifexists.Checked = true;
			rdo_skipifexists.Location = new Point(5, 3);
			rdo_skipifexists.Name = ResourceStrings.GetLocalizedString(69259);
			rdo_skipifexists.Size = new Size(98, 17);
			rdo_skipifexists.TabIndex = 1;
			rdo_skipifexists.Text = ResourceStrings.GetLocalizedString(69290);
			rdo_skipifexists.UseVisualStyleBackColor = false;
			rdo_combinevalues.AutoSize = true;
			rdo_combinevalues.BackColor = Color.Transparent;
			rdo_combinevalues.Location = new Point(119, 3);
			rdo_combinevalues.Name = ResourceStrings.GetLocalizedString(69317);
			rdo_combinevalues.Size = new Size(104, 17);
			rdo_combinevalues.TabIndex = 0;
			rdo_combinevalues.Text = ResourceStrings.GetLocalizedString(50041);
			rdo_combinevalues.UseVisualStyleBackColor = false;
			btn_Cancel.AccessibleRole = AccessibleRole.PushButton;
			btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btn_Cancel.ColorTable = eButtonColor.OrangeWithBackground;
			btn_Cancel.DialogResult = DialogResult.Cancel;
			btn_Cancel.Location = new Point(12, 154);
			btn_Cancel.Name = ResourceStrings.GetLocalizedString(1154);
			btn_Cancel.Size = new Size(69, 20);
			btn_Cancel.Style = eDotNetBarStyle.StyleManagerControlled;
			btn_Cancel.TabIndex = 7;
			btn_Cancel.Text = ResourceStrings.GetLocalizedString(1179);
			lbl_explanation.BackgroundStyle.Class = "";
			lbl_explanation.BackgroundStyle.CornerType = eCornerType.Square;
			lbl_explanation.Location = new Point(12, 92);
			lbl_explanation.Name = ResourceStrings.GetLocalizedString(1476);
			lbl_explanation.Size = new Size(231, 56);
			lbl_explanation.TabIndex = 8;
			lbl_explanation.Text = ResourceStrings.GetLocalizedString(69346);
			lbl_explanation.WordWrap = true;
			rdo_overwritesetting.AutoSize = true;
			rdo_overwritesetting.BackColor = Color.Transparent;
			rdo_overwritesetting.Location = new Point(5, 26);
			rdo_overwritesetting.Name = ResourceStrings.GetLocalizedString(69574);
			rdo_overwritesetting.Size = new Size(105, 17);
			rdo_overwritesetting.TabIndex = 3;
			rdo_overwritesetting.Text = ResourceStrings.GetLocalizedString(1394);
			rdo_overwritesetting.UseVisualStyleBackColor = false;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btn_Cancel;
			ClientSize = new Size(255, 186);
			Controls.Add(lbl_explanation);
			Controls.Add(btn_Cancel);
			Controls.Add(grp_mode);
			Controls.Add(btn_Import);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceStrings.GetLocalizedString(69615);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = ResourceStrings.GetLocalizedString(69640);
			grp_mode.ResumeLayout(false);
			grp_mode.PerformLayout();
			ResumeLayout(false);
		}

		private void btn_Import_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = "Select synonym file";
			openFileDialog.FilterIndex = 1;
			openFileDialog.ShowHelp = true;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Import(openFileDialog.FileName);
			}
			Close();
		}

		private void Import(string file)
		{
			StreamReader streamReader = null;
            // linesError counts non-blank lines with fewer than two fields. linesAdded counts
            // individual entries added or updated, so one line can add several.
            int linesError = 0;
            int linesAdded = 0;
			try
			{
				FileInfo fileInfo = new FileInfo(file);
				streamReader = new StreamReader(fileInfo.FullName);
				for (string text = streamReader.ReadLine(); text != null; text = streamReader.ReadLine())
				{
					if (text.Trim().Length > 0)
					{
						// Empty fields are dropped, so "big,,large" gives two fields, while "big,"
						// gives only one and counts as an error.
						string[] fields = text.Split(new char[1]
						{
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						if (fields.Length >= 2)
						{
							if (!rdo_overwritesetting.Checked)
							{
								string word = fields[0];
								// In skip mode, "big,large,huge" with neither synonym stored calls
								// AddOneSynonym twice and adds 2 to linesAdded. A pair that is
								// already stored is passed over without counting.
								for (int i = 1; i < fields.Length; i++)
								{
									List<string> list = SynonymList.find_Synonyms(word);
									if (list == null || !list.Contains(fields[i]))
									{
										SynonymList.AddOneSynonym(word, fields[i], Convert.ToInt32(Project.GetProject().Project).ToString());
										if (rdo_skipifexists.Checked)
										{
											linesAdded++;
										}
									}
									// Replace and combine count each field once here, whether or
									// not it was just added to SynonymList above, so their total
									// is the number of synonym fields read.
									if (rdo_replacevalues.Checked)
									{
                                        TalvoDex.dbSynonym.Ins.Upd_synonym(word, fields[i], Convert.ToInt32(Project.GetProject().Project).ToString());
										linesAdded++;
									}
									else
									{
										if (!(rdo_combinevalues.Checked))
										{
											continue;
										}
										TalvoDex.dbSynonym.Ins.Add_Synonym(word, fields[i], Convert.ToInt32(Project.GetProject().Project).ToString());
										linesAdded++;
									}
								}
								continue;
							}
							// In overwrite mode every field, the first one included, goes into
							// Miscellaneous if absent. What is stored, and looked for, is the
							// GetLeftOfSlash form of the field.
							for (int j = 0; j < fields.Length; j++)
							{
								if (!Project.GetProject().Miscellaneous.Contains(SynonymList.GetLeftOfSlash(Convert.ToInt32(Project.GetProject().Project), fields[j])))
								{
									Project.GetProject().Miscellaneous.Add(SynonymList.GetLeftOfSlash(Convert.ToInt32(Project.GetProject().Project), fields[j]));
									linesAdded++;
								}
							}
							continue;
						}
						linesError++;
					}
				}
			}
			catch (Exception ex)
			{
				this._caller.AddLogEntry(LogMessageTypes.Error, string.Concat("Failed to parse synonym file. Error: ", ex.Message));
			}
			finally
			{
				if (streamReader != null)
				{
					streamReader.Close();
				}
                // This runs in finally, so a summary is logged even after a parse failure. It
                // reports errors only when nothing at all was added. Otherwise it reports the mode
                // name and the added count, which is zero for an empty file.
                if (linesAdded == 0 && linesError > 0)
                {
                    _caller.AddLogEntry(LogMessageTypes.Error, string.Concat(ResourceStrings.GetLocalizedString(69803), linesError, ResourceStrings.GetLocalizedString(69870)));
                }
                else
                {
                    _caller.AddLogEntry(LogMessageTypes.Error, string.Concat(new object[]
                    {
                        ResourceStrings.GetLocalizedString(69883),
                        rdo_replacevalues.Checked ? ResourceStrings.GetLocalizedString(4471) : (rdo_combinevalues.Checked ? ResourceStrings.GetLocalizedString(69946) : (rdo_overwritesetting.Checked ? ResourceStrings.GetLocalizedString(69927) : ResourceStrings.GetLocalizedString(69916))),
                        ResourceStrings.GetLocalizedString(38721),
                        linesAdded,
                        ResourceStrings.GetLocalizedString(69967)
                    }));
                }
            }
        }
	}
}
