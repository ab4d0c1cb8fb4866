using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// The synonym import's access to the user thesaurus. The import names a project by its
    /// number: its index in the options' project list (Project.GetProject().Project).
    /// </summary>
    public static class SynonymList
    {
        /// <summary>
        /// The thesaurus's name of the project with the number; the current thesaurus project
        /// when no project has that number.
        /// </summary>
        internal static string ProjectKey(string number)
        {
            int index;
            List<ProjectDataOptions> projects = Options.Instance.Project.Projects;
            if (Int32.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < projects.Count)
                return projects[index].ProjectGuid.ToString();
            return SCThesaurus.CurrentProject;
        }

        /** <summary>The synonyms of the word (user's first, then the main thesaurus); null when none</summary> */
        public static List<string> find_Synonyms(string word)
        {
            return SCThesaurus.GetSynonyms(word, true);
        }

        /** <summary>Adds the word and synonym to the user thesaurus in the project</summary> */
        public static void AddOneSynonym(string word, string synonym, string project)
        {
            SCThesaurus.AddLocalSynonym(word, synonym, ProjectKey(project));
        }

        /** <summary>The text before the first '/', or the whole text when it has none</summary> */
        public static string GetLeftOfSlash(int project, string text)
        {
            int slash = text.IndexOf('/');
            if (slash < 0)
                return text.Trim();
            return text.Substring(0, slash).Trim();
        }
    }

    /// <summary>
    /// The two ways the import changes a pair that the user thesaurus already holds.
    /// </summary>
    public sealed class dbSynonym
    {
        private static readonly dbSynonym ins = new dbSynonym();

        private dbSynonym()
        {
        }

        public static dbSynonym Ins
        {
            get { return ins; }
        }

        /// <summary>
        /// Replace: the pair's state (favourite, hated, uses) is dropped and it is stored again as
        /// a plain synonym of the user.
        /// </summary>
        public void Upd_synonym(string word, string synonym, string project)
        {
            string key = SynonymList.ProjectKey(project);
            SCThesaurus.RemoveLocalSynonym(word, synonym, key);
            SCThesaurus.AddLocalSynonym(word, synonym, key);
        }

        /// <summary>
        /// Combine: the pair keeps its state and counts one more use.
        /// </summary>
        public void Add_Synonym(string word, string synonym, string project)
        {
            SCThesaurus.RateUp(word, synonym, SynonymList.ProjectKey(project));
        }
    }

    /// <summary>
    /// The active project as the synonym import sees it.
    /// </summary>
    public static partial class Project
    {
        public static ProjectSelection GetProject()
        {
            return new ProjectSelection();
        }
    }

    /// <summary>
    /// The active project: its number (index in the project list) and its keywords, the list the
    /// import's "overwrite setting" mode fills.
    /// </summary>
    public sealed class ProjectSelection
    {
        private readonly int number;
        private readonly ProjectKeywords keywords;

        public ProjectSelection()
        {
            ProjectOptions options = Options.Instance.Project;
            ProjectDataOptions data = options.GetProjectData(options.ActiveProject);
            number = options.Projects.IndexOf(data);
            keywords = new ProjectKeywords(data);
        }

        public object Project
        {
            get { return number; }
        }

        public ProjectKeywords Miscellaneous
        {
            get { return keywords; }
        }
    }

    /// <summary>
    /// The comma-separated keywords of a project as a list; a word added goes into the project's
    /// keywords.
    /// </summary>
    public sealed class ProjectKeywords : Collection<string>
    {
        private readonly ProjectDataOptions data;

        public ProjectKeywords(ProjectDataOptions data)
        {
            this.data = data;
            if (data != null && data.Keywords != null)
                foreach (string keyword in data.Keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    base.InsertItem(Count, keyword.Trim());
        }

        protected override void InsertItem(int index, string item)
        {
            base.InsertItem(index, item);
            if (data != null)
                data.Keywords = String.Join(",", new List<string>(this).ToArray());
        }
    }
}
