/*
 * Keeps a local thesaurus in memory, per project: each project id maps words to a LocalThesResult,
 * whose synonyms carry a use count and favorite, hated and local flags. The constructor reads an
 * encrypted file through StreamCallbacks.Load, using a key and IV cut from the current user's
 * ProjectGuid. If that read fails, it tries the older ASCII layout and then a backup copy, and it
 * copies a file that was read successfully to the backup path. GetWords and GetSynonyms merge the
 * all-projects entry with the requested project; hated synonyms met in passes with listfav set
 * build exclusion lists that later local or favorite entries can lift. StoreThes writes everything
 * back through StreamCallbacks.Save, fed by ProjectList and by DictByteLines, whose byte lines are
 * the format AddLineToDict parses.
 */
namespace TalvoDex.Thesaurus
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using TalvoDex.Support;

	public sealed class LocalThes
	{
		/// <summary>
		/// GetWords holds this lock while it reads, and AddLineToDict and AddLineToDictASCII hold
		/// it while they insert a parsed line.
		/// </summary>
		private object synlock = new object();

		/// <summary>
		/// The outer key is a project id, which is GUID text for the all-projects and unassigned
		/// entries; the inner key is the word in its Strings.SingleLine form.
		/// </summary>
		private Dictionary<string, Dictionary<string, LocalThesResult>> thesaurus = new Dictionary<string, Dictionary<string, LocalThesResult>>();

		public LocalThes(string filepath)
		{
			// StreamCallbacks.Load calls this handler with each line's bytes and its project id.
			StreamCallbacks.ProjectLineHandler handler = this.AddLineToDict;

			// A missing file leaves the thesaurus empty and writes no backup.
			if (!File.Exists(filepath))
				return;

			// With no current user or an empty ProjectGuid, both values are null and the file is
			// not touched.
			string key = this.user_key();
			string iv = this.user_iv();

			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
				return;

			// When Load reports failure, recovery goes in order: ASCII conversion first, then a
			// restore from the backup copy.
			if (!StreamCallbacks.Load(filepath, key, iv, handler))
			{
				bool loaded;
				try
				{
					// The file may still be stored in the older ASCII format.
					if (this.convert_ascii(filepath, key, iv))
					{
						loaded = true;
					}
					else
					{
						// Restore the last good copy and read it again; without one the file is kept.
						if (File.Exists(filepath + ResourceStrings.GetLocalizedString(96299)))
							File.Delete(filepath);
						// File.Copy throws when no backup exists, and the catch below turns any
						// exception in this block into a failed load.
						File.Copy(filepath + ResourceStrings.GetLocalizedString(96299), filepath);
						loaded = StreamCallbacks.Load(filepath, key, iv, handler);
					}
				}
				catch
				{
					loaded = false;
				}

				// On failure, the backup is left unchanged and the constructor simply returns.
				if (!loaded)
					return;

				// The file just converted or restored now overwrites the backup, because the third
				// argument allows replacing it.
				File.Copy(filepath, filepath + ResourceStrings.GetLocalizedString(96299), true);
				return;
			}

			// Keep a copy of the file that was read successfully.
			File.Copy(filepath, filepath + ResourceStrings.GetLocalizedString(96299), true);
		}

		/// <summary>
		/// Each get builds a new list of the keys, so loops over it are not tied to the
		/// dictionary's own key collection.
		/// </summary>
		public List<string> Projects
		{
			get
			{
				return new List<string>(thesaurus.Keys);
			}
			set
			{
			}
		}

		// Reads a file in the older ASCII format and stores it again in the current format.
		private bool convert_ascii(string filepath, string key, string iv)
		{
			bool ret;
			StreamCallbacks.ProjectLineHandler handler = this.AddLineToDictASCII;
			// Lines parsed here go into the same thesaurus dictionary, so StoreThes writes them
			// back out in the UTF-16 layout under the same path.
			ret = StreamCallbacks.Load(filepath, key, iv, handler);
			if (ret == true)
				this.StoreThes(filepath);

			return ret;
		}

		/// <summary>
		/// Returns null when there is no user or ProjectGuid is empty, which makes the constructor
		/// and StoreThes skip the file. A 36-character GUID gives characters 0 to 7.
		/// </summary>
		private string user_key()
		{
			if (SessionManager.GetCurrentUser() == null || string.IsNullOrEmpty(SessionManager.GetCurrentUser().ProjectGuid))
				return null;

			string key;
			// Short GUIDs are padded to 8 characters; longer ones give their first 8 characters
			// here and their last 8 in user_iv.
			if (SessionManager.GetCurrentUser().ProjectGuid.Length < 8)
			{
				key = SessionManager.GetCurrentUser().ProjectGuid;
				while (key.Length < 8)
					key += ResourceStrings.GetLocalizedString(96296);
			}
			else
				key = SessionManager.GetCurrentUser().ProjectGuid.Substring(0, 8);

			return key;
		}

		/// <summary>
		/// For a 36-character GUID, Substring(28, 8) gives the last 8 characters. A GUID shorter
		/// than 8 characters gives the same padded string as user_key, so key and IV are then
		/// equal.
		/// </summary>
		private string user_iv()
		{
			if (SessionManager.GetCurrentUser() == null || string.IsNullOrEmpty(SessionManager.GetCurrentUser().ProjectGuid))
				return null;

			string iv;
			if (SessionManager.GetCurrentUser().ProjectGuid.Length < 8)
			{
				iv = SessionManager.GetCurrentUser().ProjectGuid;
				while (iv.Length < 8)
					iv += ResourceStrings.GetLocalizedString(96296);
			}
			else
				iv = SessionManager.GetCurrentUser().ProjectGuid.Substring(SessionManager.GetCurrentUser().ProjectGuid.Length - 8, 8);

			return iv;
		}

		private bool contains_project(string project)
		{
			if (!thesaurus.ContainsKey(project))
				return false;

			return true;
		}

		/// <summary>
		/// Adds an empty word dictionary only when the project is absent, so repeated calls keep
		/// the existing words.
		/// </summary>
		private void create_project(string project)
		{
			if (!this.contains_project(project))
				thesaurus.Add(project, new Dictionary<string, LocalThesResult>());
		}

		/// <summary>
		/// An unknown project is ignored. The change lives in memory only until StoreThes runs.
		/// </summary>
		public void DeleteProject(string project)
		{
			if (thesaurus.ContainsKey(project))
				// Removing a project means that all the words in the project are also removed
				thesaurus.Remove(project);
		}

		/// <summary>
		/// The same inner dictionary moves to the new key with its words unchanged. The method
		/// fails if the source is missing or the target already exists, so projects are never
		/// merged or overwritten.
		/// </summary>
		public bool RenameProject(string project, string newname)
		{
			if (!thesaurus.ContainsKey(project))
				return false;

			if (thesaurus.ContainsKey(newname))
				return false;

			thesaurus.Add(newname, thesaurus[project]);
			thesaurus.Remove(project);
			return true;
		}

		/// <summary>
		/// Compares against AllProjectGuid in Guid.ToString's default hyphenated lowercase form
		/// with a case-sensitive string Equals. Missing options or an empty GUID give false.
		/// </summary>
		private static bool is_all_projects(string project)
		{
			if (Options.Instance == null || Options.Instance.Project == null)
				return false;

			Guid guid = Options.Instance.Project.AllProjectGuid;
			if (guid.Equals(Guid.Empty))
				return false;

			if (project.Equals(guid.ToString()))
				return true;

			return false;
		}

		/// <summary>
		/// An empty string means there is no all-projects entry; callers check IsNullOrEmpty before
		/// collecting from it.
		/// </summary>
		public static string GetAllProjectGuidAsString()
		{
			if (Options.Instance == null || Options.Instance.Project == null)
				return string.Empty;

			Guid guid = Options.Instance.Project.AllProjectGuid;
			if (guid.Equals(Guid.Empty))
				return string.Empty;

			return guid.ToString();
		}

		/// <summary>
		/// Same checks as is_all_projects, but against UnassignedProjectGuid.
		/// </summary>
		private static bool is_unassigned(string project)
		{
			if (Options.Instance == null || Options.Instance.Project == null)
				return false;

			Guid guid = Options.Instance.Project.UnassignedProjectGuid;
			if (guid.Equals(Guid.Empty))
				return false;

			if (project.Equals(guid.ToString()))
				return true;

			return false;
		}

		/// <summary>
		/// AddLineToDict files lines that come without a project under this text. If it is empty as
		/// well, those lines land under the empty-string key.
		/// </summary>
		public static string GetUnassignedProjectGuidAsString()
		{
			if (Options.Instance == null || Options.Instance.Project == null)
				return string.Empty;

			Guid guid = Options.Instance.Project.UnassignedProjectGuid;
			if (guid.Equals(Guid.Empty))
				return string.Empty;

			return guid.ToString();
		}

		/// <summary>
		/// Result keys are the words to show, each mapped to true. excludewords maps a word to its
		/// excluded synonyms and is built across projects in call order, so the all-projects entry
		/// is read first and a later project's local or favorite synonym can lift its exclusions.
		/// </summary>
		public Hashtable GetWords(QualityRating minquality, string project, out Dictionary<string, List<string>> excludewords)
		{
			Hashtable columns = new Hashtable();
			excludewords = new Dictionary<string, List<string>>();

			lock (synlock)
			{
				// Asked for all projects, this collects words from the all-projects entry first,
				// then from every other project; those later projects don't pass listfav, so
				// they can neither exclude nor lift exclusions.
				if (LocalThes.is_all_projects(project))
				{
					// The loop below skips the all-projects id, so that entry is not read twice.
					string all_project = LocalThes.GetAllProjectGuidAsString();
					if (!string.IsNullOrEmpty(all_project))
					{
						this.collect_words(minquality, all_project, ref columns, ref excludewords, true);
					}

					foreach(string other_project in this.Projects)
					{
						if(LocalThes.is_all_projects(other_project))
							continue;

						this.collect_words(minquality, other_project, ref columns, ref excludewords, false);
					}
				}
				else
				{
					string all_project = LocalThes.GetAllProjectGuidAsString();
					if (!string.IsNullOrEmpty(all_project))
					{
						this.collect_words(minquality, all_project, ref columns, ref excludewords, true);
					}
					// For a normal project, both passes run with listfav true.
					this.collect_words(minquality, project, ref columns, ref excludewords, true);
				}
			}
			return columns;
		}

		/// <summary>
		/// Example with minquality Local: word "fast" has "rapid" hated and "quick" local. "rapid"
		/// goes into hatedwords, "quick" sets columns["fast"], then excludewords["fast"] becomes
		/// [rapid]. "quick" is not excluded, so the word stays.
		/// </summary>
		private void collect_words(QualityRating minquality, string project, ref Hashtable columns, ref Dictionary<string, List<string>> excludewords, bool listfav)
		{
			List<string> excludedwords = null;

			if (!this.contains_project(project))
				return;

			// Hated synonyms of the current word
			List<string> hatedwords = new List<string>();

			foreach (KeyValuePair<string, LocalThesResult> word_result in thesaurus[project])
			{
				hatedwords.Clear();
				bool hatedexists = false;
				LocalThesResult result = word_result.Value;

				foreach (KeyValuePair<string, LocalSynonymInfo> available in result.Synonyms)
				{
					// A local or favorite synonym lifts an earlier exclusion
					if (listfav &&
						excludewords.ContainsKey(word_result.Key) &&
						excludewords[word_result.Key].Contains(available.Key) &&
						(available.Value.IsLocal || available.Value.IsFav))
						excludewords[word_result.Key].Remove(available.Key);

					// Only hated synonyms not yet excluded for this word are gathered. One that is
					// already excluded falls through to the checks below like any other synonym.
					if (available.Value.IsHated &&
						(!excludewords.ContainsKey(word_result.Key) || !excludewords[word_result.Key].Contains(available.Key)))
					{
						hatedexists = true;
						if (!hatedwords.Contains(available.Key))
							hatedwords.Add(available.Key);
						continue;
					}

					// A favorite always counts. A non-favorite counts only when it is local and
					// minquality is not above Local.
					if (!available.Value.IsFav)
					{
						if (!available.Value.IsLocal)
							continue;

						if (minquality > QualityRating.Local)
							continue;
					}

					// We already added this one
					if (columns.Contains(word_result.Key))
						continue;

					// Add to columns to show; the later synonyms are still read, so that hated ones
					// are excluded and earlier exclusions lifted.
					columns[word_result.Key] = true;
				}

				// Only passes with listfav record exclusions, so the later projects of an
				// all-projects query leave excludewords unchanged.
				if (listfav && hatedwords.Count > 0)
				{
					if (excludewords.TryGetValue(word_result.Key, out excludedwords))
					{
						foreach (string hated in hatedwords)
						{
							if (!excludedwords.Contains(hated))
								excludedwords.Add(hated);
						}
						excludewords[word_result.Key] = excludedwords;
					}
					else
					{
						excludewords.Add(word_result.Key, new List<string>(hatedwords));
					}
				}

				// The removal check runs only when this word had a newly hated synonym during a
				// listfav pass.
				if (!listfav || !hatedexists)
					continue;

				// Drop the word when all of its synonyms are excluded
				bool remaining = false;
				// remaining stays false only when every synonym is in the word's exclusion list.
				// Example: "fast" with both "rapid" and "swift" hated is removed from columns,
				// even if an earlier project added it.
				foreach (KeyValuePair<string, LocalSynonymInfo> synonym in result.Synonyms)
				{
					if (!excludewords.ContainsKey(word_result.Key) || !excludewords[word_result.Key].Contains(synonym.Key))
					{
						remaining = true;
						break;
					}
				}

				if (remaining)
					continue;

				if (columns.Contains(word_result.Key))
					columns.Remove(word_result.Key);
			}
		}

		/// <summary>
		/// Adds a plain local synonym, neither favorite nor hated.
		/// </summary>
		public bool AddWordToDict(string word, string synonym, string project)
		{
			return this.AddWordToDict(word, synonym, project, false, false, true);
		}

		/// <summary>
		/// Returns true only when a new word or a new synonym was added; an existing pair keeps its
		/// flags and the method returns false. The project is created either way. Only the word is
		/// passed through SingleLine. Example: adding car/auto twice gives true, then false.
		/// </summary>
		public bool AddWordToDict(string word, string synonym, string project, bool isfav, bool ishated, bool islocal)
		{
			LocalThesResult result;
			this.create_project(project);
			word = Strings.SingleLine(word);

			if (isfav)
				ishated = false;

			if (thesaurus[project].TryGetValue(word, out result))
			{
				if (!result.Synonyms.ContainsKey(synonym))
				{
					result.AddNewSyn(synonym, isfav, ishated, islocal);
					return true;
				}
			}
			else
			{
				// A new word starts with one synonym and a use count of 1.
				thesaurus[project][word] = new LocalThesResult(synonym, 1, isfav, ishated, islocal);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removing the last synonym drops the word, so no word is left with an empty list; the
		/// project key itself stays even when it is empty.
		/// </summary>
		public bool RemoveWord(string word, string synonym, string project)
		{
			LocalThesResult result;
			if (!this.contains_project(project))
				return false;

			if (!thesaurus[project].TryGetValue(word, out result))
				return false;

			if (!result.Synonyms.ContainsKey(synonym))
				return false;

			result.Synonyms.Remove(synonym);

			if (result.Synonyms.Count == 0)
				thesaurus[project].Remove(word);

			return true;
		}

		/// <summary>
		/// Returns true whether or not any project held the pair.
		/// </summary>
		public bool RemoveRedundantWord(string word, string synonym)
		{
			LocalThesResult result;
			LocalSynonymInfo detail;

			foreach (string each_project in this.Projects)
			{
				// A project without the word or synonym is passed over.
				if (!thesaurus[each_project].TryGetValue(word, out result))
					continue;

				if (!result.Synonyms.TryGetValue(synonym, out detail))
					continue;

				// Marked synonyms are kept, they only lose their local state
				if (detail.IsFav || detail.IsHated)
				{
					detail.IsLocal = false;
					continue;
				}

				// As in RemoveWord, a word left without synonyms is dropped.
				result.Synonyms.Remove(synonym);

				if (result.Synonyms.Count == 0)
					thesaurus[each_project].Remove(word);
			}
			return true;
		}

		/// <summary>
		/// The project key stays with no words. ProjectList leaves out empty projects, so StoreThes
		/// writes nothing for it.
		/// </summary>
		public void RemoveAllWords(string project)
		{
			if (!this.contains_project(project))
				return;

			thesaurus[project].Clear();
		}

		/// <summary>
		/// Synonyms come from the all-projects entry and then the given project, or from all
		/// projects for the all-projects entry. A hated or excluded synonym never shows, and one seen
		/// in an earlier project is not added again. maxfavs and maxresults use -1 for no limit.
		/// </summary>
		public Dictionary<string, QualityRating> GetSynonyms(string word, string project, out List<string> excludedwords, QualityRating minquality, int maxfavs, int maxresults, bool OrderBy)
		{
			// Both dictionaries are keyed by synonym and filled by collect_synonyms in project
			// order, then trimmed by favsresults.
			Dictionary<string, LocalSynonymInfo> favorites = new Dictionary<string, LocalSynonymInfo>();
			Dictionary<string, LocalSynonymInfo> results = new Dictionary<string, LocalSynonymInfo>();
			excludedwords = new List<string>();
			word = Strings.SingleLine(word);

			if (LocalThes.is_all_projects(project))
			{
				string all_project = LocalThes.GetAllProjectGuidAsString();
				if (!string.IsNullOrEmpty(all_project))
				{
					this.collect_synonyms(word, all_project, ref favorites, ref results, ref excludedwords, minquality, true);
				}

				foreach(string other_project in this.Projects)
				{
					if(LocalThes.is_all_projects(other_project))
						continue;

					// Projects read with listfav false can add synonyms but never exclude them or
					// lift exclusions.
					this.collect_synonyms(word, other_project, ref favorites, ref results, ref excludedwords, minquality, false);
				}
			}
			else
			{
				string all_project = LocalThes.GetAllProjectGuidAsString();
				if (!string.IsNullOrEmpty(all_project))
				{
					this.collect_synonyms(word, all_project, ref favorites, ref results, ref excludedwords, minquality, true);
				}

				this.collect_synonyms(word, project, ref favorites, ref results, ref excludedwords, minquality, true);
			}
			
			Dictionary<string, QualityRating> returnwords;
			// Without OrderBy, the output follows whatever order the dictionaries enumerate in.
			if (OrderBy)
			{
				List<KeyValuePair<string, LocalSynonymInfo>> sortedfavorites = new List<KeyValuePair<string, LocalSynonymInfo>>(favorites);
				List<KeyValuePair<string, LocalSynonymInfo>> sortedresults = new List<KeyValuePair<string, LocalSynonymInfo>>(results);

				sortedfavorites.Sort(delegate(KeyValuePair<string, LocalSynonymInfo> first, KeyValuePair<string, LocalSynonymInfo> second)
				{
					// Favorites are sorted by uses from highest to lowest; the other results
					// from lowest to highest.
					return second.Value.Uses.CompareTo(first.Value.Uses);
				});

				// Results are sorted only when favsresults can return them, which is when
				// minquality is at most Local.
				if (minquality <= QualityRating.Local)
					sortedresults.Sort(delegate(KeyValuePair<string, LocalSynonymInfo> first, KeyValuePair<string, LocalSynonymInfo> second)
					{
						return first.Value.Uses.CompareTo(second.Value.Uses);
					});

				returnwords = this.favsresults(sortedfavorites, sortedresults, minquality, maxfavs, maxresults);
			}
			else
			{
				returnwords = this.favsresults(favorites, results, minquality, maxfavs, maxresults);
			}

			return returnwords;
		}

		/// <summary>
		/// Returns the flags combined, for example Favorite | Local for a favorite local synonym,
		/// or None when nothing matches. The word is looked up in SingleLine form.
		/// </summary>
		public QualityRating GetSynonymDetails(string word, string synonym, string project)
		{
			LocalThesResult searchresult;
			word = Strings.SingleLine(word);
			synonym = Strings.SingleLine(synonym);
			// A word not found in a normal project is looked up in the all-projects entry too.
			if (!this.contains_project(project) || !thesaurus[project].TryGetValue(word, out searchresult))
				return project == LocalThes.GetAllProjectGuidAsString() ? QualityRating.None : this.GetSynonymDetails(word, synonym, LocalThes.GetAllProjectGuidAsString());

			foreach (KeyValuePair<string, LocalSynonymInfo> available in searchresult.Synonyms)
			{
				// Synonym keys are stored as given, so both sides are normalized before the
				// comparison.
				if (Strings.SingleLine(available.Key).Equals(synonym))
				{
					QualityRating info = QualityRating.None;
					if (available.Value.IsHated)
						info |= QualityRating.Hated;
					if (available.Value.IsFav)
						info |= QualityRating.Favorite;
					if (available.Value.IsLocal)
						info |= QualityRating.Local;
					return info;
				}
			}

			// A synonym not found under the word in a normal project is looked up again in the
			// all-projects entry.
			if (!LocalThes.is_all_projects(project))
				return this.GetSynonymDetails(word, synonym, LocalThes.GetAllProjectGuidAsString());

			return QualityRating.None;
		}

		/// <summary>
		/// Returns false when the project or word is missing and true otherwise; GetSynonyms
		/// ignores the result. Null collections are replaced first, so the ref arguments are always
		/// usable afterwards.
		/// </summary>
		private bool collect_synonyms(string word, string project, ref Dictionary<string, LocalSynonymInfo> favorites, ref Dictionary<string, LocalSynonymInfo> results, ref List<string> excludedwords, QualityRating minquality, bool listfav)
		{
			LocalThesResult searchresult;
			string searchword = Strings.SingleLine(word);

			if (favorites == null)
				favorites = new Dictionary<string, LocalSynonymInfo>();

			if (results == null)
				results = new Dictionary<string, LocalSynonymInfo>();

			if (excludedwords == null)
				excludedwords = new List<string>();

			if (!this.contains_project(project))
				return false;

			if (!thesaurus[project].TryGetValue(searchword, out searchresult))
				return false;

			foreach (KeyValuePair<string, LocalSynonymInfo> available in searchresult.Synonyms)
			{
				// A local or favorite synonym lifts an earlier exclusion
				if (listfav &&
					excludedwords.Contains(available.Key) &&
					(available.Value.IsLocal || available.Value.IsFav))
					excludedwords.Remove(available.Key);

				// The first project to supply a synonym wins, so its Uses and IsLocal are kept.
				// New LocalSynonymInfo copies are stored, so sorting and returning them does not
				// touch the thesaurus.
				if (!available.Value.IsHated && !excludedwords.Contains(available.Key))
				{
					if (available.Value.IsFav)
					{
						if (favorites.ContainsKey(available.Key))
							continue;

						favorites[available.Key] = new LocalSynonymInfo(available.Value.Uses, true, false, available.Value.IsLocal);
					}
					else if (minquality <= QualityRating.Local)
					{
						if (results.ContainsKey(available.Key))
							continue;

						results[available.Key] = new LocalSynonymInfo(available.Value.Uses, false, false, available.Value.IsLocal);
					}
					continue;
				}

				// A synonym reaching this point is hated or excluded. In a listfav pass it is
				// recorded and removed from both lists; for example, a project that hates "auto"
				// drops an "auto" picked up from the all-projects entry.
				if (!listfav)
					continue;

				if (!excludedwords.Contains(available.Key))
					excludedwords.Add(available.Key);

				if (favorites.ContainsKey(available.Key))
					favorites.Remove(available.Key);

				if (results.ContainsKey(available.Key))
					results.Remove(available.Key);
			}
			return true;
		}

		/// <summary>
		/// Example: maxfavs 2, maxresults 3, minquality Local, favorites A(9), B(5), C(1), results
		/// D, E. A and B fill the favorite limit, so the loop breaks. The result count is then 2,
		/// so D is added, reaches 3, and the loop stops, returning A, B and D.
		/// </summary>
		private Dictionary<string, QualityRating> favsresults(IEnumerable<KeyValuePair<string, LocalSynonymInfo>> favoritessorted, IEnumerable<KeyValuePair<string, LocalSynonymInfo>> resultssorted, QualityRating minquality, int maxResultFavsIn, int maxResultResults)
		{
			Dictionary<string, QualityRating> returnwords = new Dictionary<string, QualityRating>();
			int favcounter = 0;
			int resultcounter = 0;
			
			// A maxfavs of 0 skips favorites entirely. With -1 this loop never breaks, even past
			// maxresults; favorites still count toward maxresults for the results loop below.
			if(maxResultFavsIn != 0)
				foreach(KeyValuePair<string, LocalSynonymInfo> keyvalue in favoritessorted)
				{
					if (returnwords.ContainsKey(keyvalue.Key))
						continue;

					if(keyvalue.Value.IsLocal)
						returnwords.Add(keyvalue.Key, QualityRating.Favorite | QualityRating.Local);
					else
						returnwords.Add(keyvalue.Key, QualityRating.Favorite);

					favcounter++;
					resultcounter++;
					if (maxResultFavsIn != -1 &&
						(favcounter >= maxResultFavsIn || (resultcounter >= maxResultResults && maxResultResults != -1)))
						break;
				}

			if (minquality <= QualityRating.Local &&
				(maxResultResults == -1 || resultcounter < maxResultResults))
				foreach(KeyValuePair<string, LocalSynonymInfo> keyvalue in resultssorted)
				{
					// A synonym can sit in both lists when one project has it as a favorite and
					// another as a plain entry. The favorite is kept, and Add would throw on the
					// repeat.
					if (returnwords.ContainsKey(keyvalue.Key))
						continue;

					returnwords.Add(keyvalue.Key, QualityRating.Local);

					resultcounter++;
					if (resultcounter >= maxResultResults && maxResultResults != -1)
						break;
				}

			return returnwords;
		}

		/// <summary>
		/// Lists every stored project, word and synonym triple, hated ones included, with flags
		/// combined as in GetSynonymDetails.
		/// </summary>
		public List<SynonymDetails> GetLocalSynonymDetails()
		{
			List<SynonymDetails> ret = new List<SynonymDetails>();

			foreach (string each_project in this.Projects)
			{
				foreach (KeyValuePair<string, LocalThesResult> word_result in thesaurus[each_project])
				{
					LocalThesResult result = word_result.Value;

					foreach (KeyValuePair<string, LocalSynonymInfo> available in result.Synonyms)
					{
						QualityRating info = QualityRating.None;
						if (available.Value.IsHated)
							info |= QualityRating.Hated;
						if (available.Value.IsFav)
							info |= QualityRating.Favorite;
						if (available.Value.IsLocal)
							info |= QualityRating.Local;
						ret.Add(new SynonymDetails(word_result.Key, available.Key, each_project, info));
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns false without creating anything when the project, the word or, as judged by
		/// IncrementUses, the synonym is missing.
		/// </summary>
		public bool RateUp(string word, string synonym, string project)
		{
			LocalThesResult result;
			if (!this.contains_project(project))
				return false;
			if (!thesaurus[project].TryGetValue(word, out result))
				return false;
			if (!result.IncrementUses(synonym))
				return false;
			return true;
		}

		public bool MarkFav(string word, string synonym, string project)
		{
			return this.MarkFav(word, synonym, project, true);
		}

		/// <summary>
		/// Returns true only when result.MarkFav changes an existing synonym. When marking, a
		/// missing project, word or synonym is created as a non-local favorite, yet the method
		/// still returns false. Unmarking never creates anything.
		/// </summary>
		public bool MarkFav(string word, string synonym, string project, bool fav)
		{
			LocalThesResult result;			
			if (fav == true)
			{
				this.create_project(project);
			}
			else
			{
				if (!this.contains_project(project))
					return false;
			}

			if (!thesaurus.ContainsKey(project) || !thesaurus[project].ContainsKey(word))
			{
				if (fav)
					this.AddWordToDict(word, synonym, project, fav, false, false);

				return false;
			}

			if (!thesaurus[project].TryGetValue(word, out result))
				return true;

			if (!result.MarkFav(synonym, fav))
			{
				if (fav)
					result.AddNewSyn(synonym, fav, false, false);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Always creates the project. A missing word is added as a favorite and reports true;
		/// otherwise result.ToggleFav decides the result.
		/// </summary>
		public bool ToggleFav(string word, string synonym, string project)
		{	
			LocalThesResult result;
			this.create_project(project);

			if (!thesaurus[project].TryGetValue(word, out result))
			{
				this.AddWordToDict(word, synonym, project, true, false, false);
				return true;
			}

			return result.ToggleFav(synonym);
		}

		public bool MarkHated(string word, string synonym, string project)
		{
			return this.MarkHated(word, synonym, project, true);
		}

		/// <summary>
		/// Follows MarkFav: when hated is true, missing entries are added as hated, non-favorite
		/// and non-local, and the method returns false. After a successful change, a word whose
		/// synonym list is empty is dropped.
		/// </summary>
		public bool MarkHated(string word, string synonym, string project, bool hated)
		{
			LocalThesResult result;

			if (!this.contains_project(project))
			{
				if (hated)
					this.AddWordToDict(word, synonym, project, false, hated, false);
				
				return false;
			}

			if (!thesaurus[project].TryGetValue(word, out result))
			{
				if (hated)
					this.AddWordToDict(word, synonym, project, false, hated, false);
				
				return false;
			}

			if (!result.MarkHated(synonym, hated))
			{
				if (hated)
					result.AddNewSyn(synonym, false, hated, false);
				
				return false;
			}
			
			if(result.Synonyms.Count == 0)
				thesaurus[project].Remove(word);

			return true;
		}

		/// <summary>
		/// Example: "car" with synonym "auto", 3 uses, flags 0x05 is parsed from 1+6+2 bytes of
		/// header, then 1+8+4+1 bytes for the synonym, 23 bytes in all. That is the exact length
		/// DictByteLines writes for it.
		/// </summary>
		public void AddLineToDict(byte[] line, string project)
		{
			LocalThesResult result;

			string word;
			List<string> synonyms = new List<string>();
			List<uint> uses = new List<uint>();
			List<bool> favorites = new List<bool>();
			List<bool> ishated = new List<bool>();
			List<bool> islocal = new List<bool>();

			int position = 0;

			if (line.Length == 0)
				return;

			int wordlength;
			int blockcount = line[position++];
			// Line layout, as written by DictByteLines: 1 byte character count, the word in UTF-16
			// (2 bytes per character), a 2-byte big-endian synonym count, then per synonym 1 byte
			// character count, UTF-16 text, a 4-byte big-endian use count and 1 flag byte.
			word = Encoding.Unicode.GetString(line, 1, blockcount * 2).Trim();
			position += blockcount * 2;

			// Two bytes, high byte first; for example 0x01 0x2C gives 300.
			int count = (line[position++] << 8) | line[position++];
			for (int i = 1; i <= count; i++)
			{
				wordlength = line[position];
				synonyms.Add(Encoding.Unicode.GetString(line, position + 1, wordlength * 2));
				position += wordlength * 2 + 1;

				// For example 00 00 01 02 gives 258. The cast to uint keeps all 32 bits even when
				// the top byte is 0x80 or more.
				uses.Add((uint)((line[position++] << 24) | (line[position++] << 16) | (line[position++] << 8) | line[position++]));
				// Bit 0 is favorite, bit 1 hated, bit 2 local. position advances only at the third
				// test, so all three read the same byte; 0x05 means favorite and local.
				if ((line[position] & 0x01) != 0)
					favorites.Add(true);
				else
					favorites.Add(false);

				if ((line[position] & 0x02) != 0)
					ishated.Add(true);
				else
					ishated.Add(false);

				if ((line[position++] & 0x04) != 0)
					islocal.Add(true);
				else
					islocal.Add(false);
			}

			result = new LocalThesResult(synonyms, uses, favorites, ishated, islocal);

			// A line with no synonyms is dropped, so the file yields no empty word entries.
			if(synonyms.Count <= 0)
				return;

			lock (synlock)
			{
				if (string.IsNullOrEmpty(project))
					project = LocalThes.GetUnassignedProjectGuidAsString();

				if (!this.contains_project(project))
					this.create_project(project);

				// A later line with the same project and normalized word replaces the earlier
				// entry rather than merging with it.
				thesaurus[project][Strings.SingleLine(word)] = result;
			}
		}

		/// <summary>
		/// Same layout as AddLineToDict, but text takes one byte per character, so "car" occupies 3
		/// bytes instead of 6.
		/// </summary>
		public void AddLineToDictASCII(byte[] line, string project)
		{
			LocalThesResult result;

			string word;
			List<string> synonyms = new List<string>();
			List<uint> uses = new List<uint>();
			List<bool> favorites = new List<bool>();
			List<bool> ishated = new List<bool>();
			List<bool> islocal = new List<bool>();

			int position = 0;

			if (line.Length == 0)
				return;

			int wordlength;
			int blockcount = line[position++];
			word = Encoding.ASCII.GetString(line, 1, blockcount).Trim();
			position += blockcount;

			int count = (line[position++] << 8) | line[position++];
			for (int i = 1; i <= count; i++)
			{
				wordlength = line[position];
				synonyms.Add(Encoding.ASCII.GetString(line, position + 1, wordlength));
				position += wordlength + 1;

				uses.Add((uint)((line[position++] << 24) | (line[position++] << 16) | (line[position++] << 8) | line[position++]));
				if ((line[position] & 0x01) != 0)
					favorites.Add(true);
				else
					favorites.Add(false);

				if ((line[position] & 0x02) != 0)
					ishated.Add(true);
				else
					ishated.Add(false);

				if ((line[position++] & 0x04) != 0)
					islocal.Add(true);
				else
					islocal.Add(false);
			}

			result = new LocalThesResult(synonyms, uses, favorites, ishated, islocal);

			if (synonyms.Count <= 0)
				return;

			lock (synlock)
			{
				if (string.IsNullOrEmpty(project))
					project = LocalThes.GetUnassignedProjectGuidAsString();

				if (!this.contains_project(project))
					this.create_project(project);

				thesaurus[project][Strings.SingleLine(word)] = result;
			}
		}

		/// <summary>
		/// Nothing is written without a key and IV. An empty thesaurus deletes the file instead of
		/// writing one; the backup is not touched here.
		/// </summary>
		public void StoreThes(string filepath)
		{
			string key = this.user_key();
			string iv = this.user_iv();

			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
				return;

			if (thesaurus.Count <= 0)
			{
				if (File.Exists(filepath))
					File.Delete(filepath);

				return;
			}

			// ProjectList and DictByteLines are passed as the sources of project ids with word
			// counts and of each project's byte lines.
			StreamCallbacks.Save(filepath, key, iv, this.ProjectList, this.DictByteLines);
		}

		/// <summary>
		/// The count is the number of words, not synonyms. The iterator runs lazily, so it reads
		/// the dictionary as it is at enumeration time.
		/// </summary>
		public IEnumerable<KeyValuePair<string, int>> ProjectList()
		{
			foreach (string value in thesaurus.Keys)
				if (thesaurus[value].Count > 0)
					yield return new KeyValuePair<string, int>(value, thesaurus[value].Count);
		}

		/// <summary>
		/// Produces lines in the exact layout that AddLineToDict parses.
		/// </summary>
		public IEnumerable<byte[]> DictByteLines(string project)
		{
			UnicodeEncoding byte_convert = new UnicodeEncoding();

			foreach (KeyValuePair<string, LocalThesResult> word_dict in thesaurus[project])
			{
				// Lines hold at most 25535 synonyms
				int synonymcount = word_dict.Value.Synonyms.Count;
				if (synonymcount > 25535)
					synonymcount = 25535;

				// Fixed part of the line: 1 byte word length + 2 bytes count, plus 5 bytes
				// (uses and flags) per synonym; each synonym then adds 1 + 2 * length below.
				// For "car" with one synonym "auto": 6 + 3 + 5 = 14, then 14 + 9 = 23 bytes.
				int wordvalues = (word_dict.Key.Length * 2) + 3 + (synonymcount * 5);

				// Flags: 1 (bool) + 1 (bool) + 1 (bool)
				int curvalue = 0;
				string[] curword = new string[synonymcount];
				uint[] curuses = new uint[synonymcount];
				byte[] curflags = new byte[synonymcount];

				foreach (KeyValuePair<string, LocalSynonymInfo> result in word_dict.Value.Synonyms)
				{
					curword[curvalue] = result.Key;
					wordvalues += (result.Key.Length * 2) + 1;
					curuses[curvalue] = result.Value.Uses;
					// Favorite adds 1, hated adds 2 and local adds 4; for example, a favorite
					// local synonym gives 5.
					curflags[curvalue] = (byte)((result.Value.IsFav ? (byte)1 : (byte)0) + ((result.Value.IsHated ? (byte)1 : (byte)0) << 1) + ((result.Value.IsLocal ? (byte)1 : (byte)0) << 2));
					curvalue++;
					// Stops once synonymcount entries are filled, so the arrays are not overrun
					// when the cap applies.
					if (curvalue >= synonymcount)
						break;
				}

				byte[] byteset = new byte[wordvalues];
				// Lengths take one byte, and Convert.ToByte throws OverflowException for a word or
				// synonym longer than 255 characters instead of truncating it.
				byteset[0] = Convert.ToByte(word_dict.Key.Length);

				// UnicodeEncoding's GetBytes gives UTF-16 little-endian with no byte order mark,
				// matching the Encoding.Unicode decoding in AddLineToDict.
				Array.Copy(byte_convert.GetBytes(word_dict.Key), 0, byteset, 1, word_dict.Key.Length * 2);
				
				int position = word_dict.Key.Length * 2 + 1;
				// High byte first; for example 300 is written as 0x01, 0x2C.
				byteset[position++] = (byte)(synonymcount >> 8);
				byteset[position++] = (byte)(synonymcount);

				for (int i = 0; i < curuses.Length; i++)
				{
					int wordlength = curword[i].Length;
					byteset[position++] = Convert.ToByte(wordlength);
					Array.Copy(byte_convert.GetBytes(curword[i]), 0, byteset, position, wordlength * 2);
					position += wordlength * 2;
					// Big-endian; for example 258 is written as 00 00 01 02.
					byteset[position++] = (byte)(curuses[i] >> 24);
					byteset[position++] = (byte)(curuses[i] >> 16);
					byteset[position++] = (byte)(curuses[i] >> 8);
					byteset[position++] = (byte)(curuses[i]);
					byteset[position++] = curflags[i];
				}
				yield return byteset;
			}
		}
	}
}
