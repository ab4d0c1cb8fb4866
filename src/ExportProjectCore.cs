using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using TalvoDex.Controls;
using TalvoDex.Spinning;

namespace TalvoDex
{
    /// <summary>
    /// The display text of a spin file type, read from the [Description] attribute on SpinFileTypes.
    /// Export profiles store this text as their FileType.
    /// </summary>
    public sealed class SpinFileTypeInfo
    {
        private readonly string description;

        private SpinFileTypeInfo(string description)
        {
            this.description = description;
        }

        public string Description
        {
            get { return this.description; }
        }

        public static SpinFileTypeInfo GetInfo(SpinFileTypes fileType)
        {
            FieldInfo field = typeof(SpinFileTypes).GetField(fileType.ToString());
            object[] attributes = field == null ? new object[0] : field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return new SpinFileTypeInfo(attributes.Length > 0 ? ((DescriptionAttribute)attributes[0]).Description : fileType.ToString());
        }
    }

    /// <summary>
    /// The export profiles of the options.
    /// </summary>
    public static class ExportProfiles
    {
        public static List<ExportProfileOptions> Find(ExportOptions export)
        {
            return export.Profiles;
        }
    }

    /// <summary>
    /// The data of the active project.
    /// </summary>
    public static class Projects
    {
        public static ProjectDataOptions Find(ProjectOptions project)
        {
            return project.GetProjectData(project.ActiveProject);
        }
    }

    /// <summary>
    /// Writes the export copies of the active document: for each profile enabled for the project,
    /// the number of copies (or one per signature, or one per tag row), each spun with the
    /// profile's depth and syntax, in its file type, double-spaced and signed as set, into the
    /// export folder under the profile's file name, or into one zip there.
    /// </summary>
    public static class ExportProjectCore
    {
        /// <summary>
        /// Exports the active document of the main window. False when there is no document, no
        /// project or no export folder, or when nothing was written.
        /// </summary>
        public static bool ExportProject(List<ExportProfileOptions> profiles, ProjectDataOptions project)
        {
            frmMain mainForm = FindMainForm();
            frmDocument document = mainForm == null ? null : mainForm.ActiveMdiChild as frmDocument;
            if (document == null || project == null)
            {
                return false;
            }
            return ExportDocument(document.SpinEditor.Rtf, profiles, project, new Random(), Options.Instance.Export.ExportPath, Options.Instance.Export.Zip).Count > 0;
        }

        /// <summary>
        /// Writes the copies of the given document text and returns the paths written (the zip
        /// alone when zipping). Existing files are never overwritten: each name gets the next free
        /// number.
        /// </summary>
        public static List<string> ExportDocument(string rtf, List<ExportProfileOptions> profiles, ProjectDataOptions project, Random rand, string folder, bool zip)
        {
            List<string> written = new List<string>();
            if (string.IsNullOrEmpty(folder))
            {
                return written;
            }

            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            List<string> usedNames = new List<string>();
            foreach (ExportProfileOptions profile in profiles)
            {
                bool enabled;
                int copies;
                CopyTypes copyType;
                GetProjectSettings(profile, project.ProjectGuid, out enabled, out copies, out copyType);
                if (!enabled)
                {
                    continue;
                }

                SpinFileTypes fileType = GetFileType(profile.FileType);
                List<string> signatures = GetSignatures(project.ProjectGuid);
                List<ExportProjectTagOptions> tagSets = GetTagSets(project.ProjectGuid);
                if (copyType == CopyTypes.OneCopyPerSignature)
                {
                    copies = signatures.Count;
                }
                else if (copyType == CopyTypes.OneCopyPerTag)
                {
                    copies = 0;
                    foreach (ExportProjectTagOptions tagSet in tagSets)
                    {
                        copies = Math.Max(copies, TagRows(tagSet));
                    }
                }

                for (int copy = 0; copy < copies; copy++)
                {
                    Dictionary<string, string> tags = GetTags(tagSets, copyType == CopyTypes.OneCopyPerTag ? copy : -1, rand);
                    string signature = GetSignature(profile, signatures, copyType == CopyTypes.OneCopyPerSignature ? copy : -1, tags, rand);
                    string content = BuildCopy(profile, fileType, rtf, signature, tags, rand);
                    string name = FreeName(folder, BaseName(profile), Extension(fileType), usedNames, !zip);
                    usedNames.Add(name);
                    files.Add(new KeyValuePair<string, string>(name, content));
                }
            }

            if (files.Count == 0)
            {
                return written;
            }

            Directory.CreateDirectory(folder);
            if (zip)
            {
                string zipPath = Path.Combine(folder, FreeName(folder, Path.GetFileNameWithoutExtension(files[0].Key), ".zip", new List<string>(), true));
                using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipPath)))
                {
                    zipStream.SetLevel(9);
                    foreach (KeyValuePair<string, string> file in files)
                    {
                        byte[] data = new UTF8Encoding(false).GetBytes(file.Value);
                        ZipEntry entry = new ZipEntry(file.Key);
                        entry.IsUnicodeText = true;
                        entry.DateTime = DateTime.Now;
                        entry.Size = data.Length;
                        zipStream.PutNextEntry(entry);
                        zipStream.Write(data, 0, data.Length);
                        zipStream.CloseEntry();
                    }
                    zipStream.Finish();
                }
                written.Add(zipPath);
            }
            else
            {
                foreach (KeyValuePair<string, string> file in files)
                {
                    string path = Path.Combine(folder, file.Key);
                    File.WriteAllText(path, file.Value, new UTF8Encoding(false));
                    written.Add(path);
                }
            }
            return written;
        }

        /// <summary>
        /// One copy of the document (with its signature appended) for the profile: spun with its
        /// depth, and with its syntax for the spin file types; flat types resolve every spin.
        /// </summary>
        public static string BuildCopy(ExportProfileOptions profile, SpinFileTypes fileType, string rtf, string signature, Dictionary<string, string> tags, Random rand)
        {
            bool isRtf = fileType != SpinFileTypes.PlainText && fileType != SpinFileTypes.Spin_PlainText;
            bool isSpin = fileType == SpinFileTypes.Spin_PlainText || fileType == SpinFileTypes.Spin_HTML || fileType == SpinFileTypes.Spin_RTF;

            string source;
            using (RichTextBoxX work = new RichTextBoxX())
            {
                work.Rtf = rtf;
                if (!string.IsNullOrEmpty(signature))
                {
                    // Mono reads the \par that ends the last line as one more line break: the
                    // signature then goes on that empty line, as it goes on a new one elsewhere.
                    work.AppendText((work.Text.EndsWith("\n") ? "" : "\n") + signature);
                }
                source = isRtf ? work.Rtf : work.Text;
            }

            // A flat type, or a profile without syntax levels, gets null so that every spin is
            // resolved; the RTF types get the syntax escaped for RTF.
            List<SpinSyntax> syntax = null;
            if (isSpin && profile.Syntax.Count > 0)
            {
                syntax = profile.Syntax;
                if (isRtf)
                {
                    syntax = new List<SpinSyntax>();
                    foreach (SpinSyntax level in profile.Syntax)
                    {
                        syntax.Add(new SpinSyntax(EscapeRtfAfterBackslash(level.OpenSyntax), EscapeRtf(level.SeparatorSyntax), EscapeRtfAfterBackslash(level.CloseSyntax)));
                    }
                }
            }
            string spun = SpinEngine.GenerateSpunContent(source, isRtf, rand, profile.Depth, tags, syntax);

            if (profile.DoubleSpace)
            {
                spun = isRtf ? Regex.Replace(spun, @"\\par(?![a-z])", "\\par\\par") : spun.Replace("\n", "\n\n");
            }
            if (!isRtf)
            {
                return spun.Replace("\r\n", "\n").Replace("\n", "\r\n");
            }
            if (fileType == SpinFileTypes.RTF || fileType == SpinFileTypes.Spin_RTF)
            {
                return spun;
            }
            using (RichTextBoxX html = new RichTextBoxX())
            {
                html.Rtf = spun;
                return html.HTML;
            }
        }

        /// <summary>
        /// The signature a copy gets: the given one, or a random one when the index is negative;
        /// with its spins resolved for a flat signature type. Null for no signature.
        /// </summary>
        public static string GetSignature(ExportProfileOptions profile, List<string> signatures, int index, Dictionary<string, string> tags, Random rand)
        {
            if (profile.SignatureType == SignatureTypes.None || signatures.Count == 0)
            {
                return null;
            }
            string signature = signatures[index >= 0 && index < signatures.Count ? index : rand.Next(signatures.Count)];
            if (profile.SignatureType == SignatureTypes.Flat)
            {
                signature = SpinEngine.GenerateSpunContent(signature, false, rand, tags, SpinType.Random);
            }
            return signature;
        }

        /// <summary>
        /// The profile's settings for the project: its defaults, overridden by the last per-project
        /// entry of that project.
        /// </summary>
        public static void GetProjectSettings(ExportProfileOptions profile, Guid projectGuid, out bool enabled, out int copies, out CopyTypes copyType)
        {
            enabled = profile.DefaultEnable;
            copies = profile.DefaultCopies;
            copyType = profile.DefaultCopyType;
            foreach (ExportProfileProjectOptions projectCopies in profile.ProjectCopies)
            {
                if (projectCopies.ProjectGuid == projectGuid)
                {
                    enabled = projectCopies.Enabled;
                    copies = projectCopies.Copies;
                    copyType = projectCopies.CopyType;
                }
            }
        }

        /// <summary>
        /// The file type whose description the profile stores; plain text when none matches.
        /// </summary>
        public static SpinFileTypes GetFileType(string description)
        {
            foreach (SpinFileTypes fileType in Enum.GetValues(typeof(SpinFileTypes)))
            {
                if (SpinFileTypeInfo.GetInfo(fileType).Description == description)
                {
                    return fileType;
                }
            }
            return SpinFileTypes.PlainText;
        }

        /// <summary>
        /// Whether data stored under a project belongs to the given one: the same project, or
        /// "(all)" on either side.
        /// </summary>
        private static bool BelongsTo(Guid dataProject, Guid project)
        {
            Guid all = Options.Instance.Project.AllProjectGuid;
            return dataProject == project || project == all || dataProject == all;
        }

        public static List<string> GetSignatures(Guid projectGuid)
        {
            List<string> signatures = new List<string>();
            foreach (SignatureOptions signature in Options.Instance.Export.Signatures)
            {
                if (BelongsTo(signature.ProjectGuid, projectGuid) && !string.IsNullOrEmpty(signature.Signature))
                {
                    signatures.Add(signature.Signature);
                }
            }
            return signatures;
        }

        public static List<ExportProjectTagOptions> GetTagSets(Guid projectGuid)
        {
            List<ExportProjectTagOptions> tagSets = new List<ExportProjectTagOptions>();
            foreach (ExportProjectTagOptions tagSet in Options.Instance.Export.Tags)
            {
                if (BelongsTo(tagSet.ProjectGuid, projectGuid) && TagRows(tagSet) > 0)
                {
                    tagSets.Add(tagSet);
                }
            }
            return tagSets;
        }

        private static int TagRows(ExportProjectTagOptions tagSet)
        {
            if (tagSet.TagValues == null || tagSet.TagValues.Count == 0 || tagSet.TagValues[0].Values == null)
            {
                return 0;
            }
            return tagSet.TagValues[0].Values.Count;
        }

        /// <summary>
        /// The tag values of one row of each tag set: the given row, or a random one when the row is
        /// negative or beyond the set. Null when there are no tags.
        /// </summary>
        public static Dictionary<string, string> GetTags(List<ExportProjectTagOptions> tagSets, int row, Random rand)
        {
            if (tagSets.Count == 0)
            {
                return null;
            }
            Dictionary<string, string> tags = new Dictionary<string, string>();
            foreach (ExportProjectTagOptions tagSet in tagSets)
            {
                int rows = TagRows(tagSet);
                int valueIndex = row >= 0 && row < rows ? row : rand.Next(rows);
                foreach (ExportTagOptions tag in tagSet.TagValues)
                {
                    string value = tag.Values != null && valueIndex < tag.Values.Count ? tag.Values[valueIndex] : null;
                    tags[tag.TagName] = value ?? "";
                }
            }
            return tags;
        }

        private static string EscapeRtf(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    escaped.Append("\\u").Append((short)c).Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// In RTF a spin's braces are escaped, and the engine writes the open and close syntax
        /// after the backslash it keeps: so their first character becomes a hex escape (an empty
        /// one an optional hyphen, which shows nothing).
        /// </summary>
        private static string EscapeRtfAfterBackslash(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "-";
            }
            string first = text[0] < 128 ? "'" + ((int)text[0]).ToString("x2") : "u" + (short)text[0] + "?";
            return first + EscapeRtf(text.Substring(1));
        }

        private static string BaseName(ExportProfileOptions profile)
        {
            string name = !string.IsNullOrEmpty(profile.Filename) ? profile.Filename : profile.Name;
            if (string.IsNullOrEmpty(name))
            {
                name = "export";
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        public static string Extension(SpinFileTypes fileType)
        {
            switch (fileType)
            {
                case SpinFileTypes.HTML:
                case SpinFileTypes.Spin_HTML:
                    return ".html";
                case SpinFileTypes.RTF:
                case SpinFileTypes.Spin_RTF:
                    return ".rtf";
                default:
                    return ".txt";
            }
        }

        /// <summary>
        /// The first name base_N.ext (N from 1) not used in this export and, when checkDisk is set,
        /// not present in the folder.
        /// </summary>
        private static string FreeName(string folder, string baseName, string extension, List<string> usedNames, bool checkDisk)
        {
            for (int number = 1; ; number++)
            {
                string name = baseName + "_" + number + extension;
                if (usedNames.Contains(name))
                {
                    continue;
                }
                if (checkDisk && File.Exists(Path.Combine(folder, name)))
                {
                    continue;
                }
                return name;
            }
        }

        private static frmMain FindMainForm()
        {
            foreach (Form form in Application.OpenForms)
            {
                frmMain mainForm = form as frmMain;
                if (mainForm != null)
                {
                    return mainForm;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The export preview: one copy of the document for each enabled profile, each opened in a new
    /// document window titled with the profile's name.
    /// </summary>
    public static class ExportPreview
    {
        public static void ShowCopies(frmMain mainForm, frmDocument document, Random rand)
        {
            // Called from the preview worker: the editors are read and the windows made on the
            // main window's thread.
            if (mainForm.InvokeRequired)
            {
                mainForm.Invoke((MethodInvoker)delegate { ShowCopies(mainForm, document, rand); });
                return;
            }
            ProjectDataOptions project = Projects.Find(Options.Instance.Project);
            if (project == null)
            {
                return;
            }
            string rtf = document.SpinEditor.Rtf;
            foreach (ExportProfileOptions profile in ExportProfiles.Find(Options.Instance.Export))
            {
                bool enabled;
                int copies;
                CopyTypes copyType;
                ExportProjectCore.GetProjectSettings(profile, project.ProjectGuid, out enabled, out copies, out copyType);
                if (!enabled)
                {
                    continue;
                }
                SpinFileTypes fileType = ExportProjectCore.GetFileType(profile.FileType);
                Dictionary<string, string> tags = ExportProjectCore.GetTags(ExportProjectCore.GetTagSets(project.ProjectGuid), -1, rand);
                string signature = ExportProjectCore.GetSignature(profile, ExportProjectCore.GetSignatures(project.ProjectGuid), -1, tags, rand);
                string content = ExportProjectCore.BuildCopy(profile, fileType, rtf, signature, tags, rand);

                frmDocument preview = new frmDocument(mainForm, rand);
                preview.Show(mainForm, rand, profile.Name);
                if (fileType == SpinFileTypes.RTF || fileType == SpinFileTypes.Spin_RTF)
                {
                    preview.SpinEditor.Rtf = content;
                }
                else
                {
                    preview.SpinEditor.Text = content;
                }
            }
        }
    }

    public static partial class Utilities
    {
        /// <summary>
        /// After the export settings are saved, and when the export dialog closes: the main
        /// window's export commands follow the settings.
        /// </summary>
        public static void UpdateExportCommands(frmMain mainForm)
        {
            mainForm.UpdateButtonEnables(mainForm.ActiveMdiChild as frmDocument);
        }
    }
}
