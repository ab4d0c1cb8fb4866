/*
 * Lets the user choose a separator and writes the active project's export sections to a chosen
 * file as delimited text. Clicking export opens a save dialog, and only on OK does Export run and
 * the form close. Export reads the shared export options from Options.Instance and picks the
 * separator from the checked radio button. For each matching section it writes a header of tag
 * names, then one line per value index.
 */
using System;
using System.Windows.Forms;
using System.IO;

using DevComponents.Editors;
using TalvoDex.Support;

namespace TalvoDex
{
	public sealed partial class frmTaggingExport : DevComponents.DotNetBar.Office2007Form
	{
		public frmTaggingExport()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void taggingExport_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();

			saveFileDialog.Title = ResourceStrings.GetLocalizedString(69669);
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.OverwritePrompt = true;

			// If the dialog is cancelled, nothing is written and the form stays open.
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Write the export.

				Export(saveFileDialog.FileName);

				// Done.

				this.Close();
			}
		}

		private void Export(string path)
		{
			ExportOptions exportFormat = Options.Instance.Export;
			int numSections = exportFormat.Tags.Count;

			// Returns before the file is opened, so no file is created.
			if (numSections == 0)
			{
				// No sections defined in the export format.

				return;
			}

			// This default separator also applies when the custom text is empty or equals the
			// resource string it is compared against.
			string separator = ResourceStrings.GetLocalizedString(52219);

			if (taggingCommaOption.Checked)
			{
				separator = ResourceStrings.GetLocalizedString(70461);
			}
			else if (taggingApplicationOption.Checked)
			{
				separator = ResourceStrings.GetLocalizedString(70464);
			}
			else if (taggingCustomOption.Checked)
			{
				if (!String.IsNullOrEmpty(taggingCustomSeparator.Text) && taggingCustomSeparator.Text != ResourceStrings.GetLocalizedString(54777))
				{
					separator = taggingCustomSeparator.Text;
				}
			}

			StreamWriter writer = null;

			try
			{
				writer = new StreamWriter(path);

				if (taggingAdaptive.Checked)
				{
					for (int section = 0; section < numSections; section++)
					{
						ExportProjectTagOptions exportSection = exportFormat.Tags[section];

						// Sections of other projects are skipped, so several matching sections are
						// written one after another.
						if (exportSection.ProjectGuid != Options.Instance.Project.ActiveProject)
						{
							// This section does not belong to this project.

							continue;
						}

						// Header

						string sectionNameLine = "";

						bool first = true;

						foreach (ExportTagOptions tagOption in exportSection.TagValues)
						{
							sectionNameLine = sectionNameLine + (first ? "" : separator) + tagOption.TagName;

							first = false;
						}

						writer.WriteLine(sectionNameLine);

						// Tags' values.

						// A section without tags has its empty header line and no rows.
						for (int tagIndex = 0; exportSection.TagValues.Count > 0 && tagIndex < exportSection.TagValues[0].Values.Count; tagIndex++)
						{
							// The first tag sets the row count, so every tag needs at least that
							// many values. For example, A=[1,2], B=[3,4] and "," give "A,B",
							// "1,3", "2,4".
							string line = "";
							first = true;

							foreach (ExportTagOptions tagOption in exportSection.TagValues)
							{
								// Text of the tag value.
								line = line + (first ? "" : separator) + tagOption.Values[tagIndex];

								first = false;
							}

							writer.WriteLine(line);
						}
					}
				}
			}
			finally
			{
				// Closing here releases the file even if a write throws.
				if (writer != null)
					writer.Close();
			}
		}
	}
}
