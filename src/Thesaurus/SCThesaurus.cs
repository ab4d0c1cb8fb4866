/*
 * Serves synonym lookups and user edits from two stores: a main thesaurus read from an encrypted
 * file (SCThes) and the user's own synonyms grouped by project (LocalThes). Each user choice is
 * also queued on SCUpdater as a server command. Initialise creates all three objects, and
 * GetSynonyms and several edit methods use them without a null check, so it must run first. A
 * lookup asks the user store, fills what is left of the limit from the main store, and recases
 * every result to match the query word. The static cache hMainWords answers HasSynonym;
 * ChangeQualityAndProject rebuilds it, the edit methods patch it, and they raise ThesaurusUpdated.
 * ApplyUpdates either reloads a fully downloaded thesaurus or replays the update file's weightings
 * into the main store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TalvoDex;
using TalvoDex.Support;

namespace TalvoDex.Thesaurus
{
    public static partial class SCThesaurus
    {
        /// <summary>
        /// The four numbers and the date string make up the SCVersion returned by Version; only the
        /// version initializer below reads them.
        /// </summary>
        private static int majorVersion = 1;
        private static int minorVersion = 0;
        private static int buildVersion = 1;
        private static int revisionVersion = 0;
        private static string versionDate = "2009/08/22 02:20:00";
        private static SCVersion version = new SCVersion(majorVersion, minorVersion, buildVersion, revisionVersion, versionDate);
        /// <summary>
        /// Set by the static constructor from GetCryptKeyAndIV and passed to every SCThes and
        /// SCUpdater created here, including those built on reload and after a full download.
        /// </summary>
        private static string cryptKey;
        private static string cryptIV;
        /// <summary>
        /// Static field initializers run before the static constructor body, so both paths are
        /// fixed once per process from AppDataFolder and a localized file name; Initialise only
        /// creates the folder.
        /// </summary>
        private static string localThesaurusPath = Path.Combine(AppConstants.AppDataFolder, ResourceStrings.GetLocalizedString(89905));
        private static string thesaurusPath = Path.Combine(AppConstants.AppDataFolder, ResourceStrings.GetLocalizedString(89944));
        /// <summary>
        /// Cache of lower-case words that have at least one synonym at the current quality and
        /// project. Its keys come from the user store's word table plus main-store words stored
        /// with the value true. HasSynonym reads only this table, so it stays stale until
        /// ChangeQualityAndProject or an edit method updates it.
        /// </summary>
        private static Hashtable hMainWords = new Hashtable();

        private static bool IsValidLocalFile = false;
        public const string LIST_SEPARATOR = "<#BREAK#>";
        public const int MIN_SHOW_QUALITY = 16;

        private const int MaxWordsPerPhrase = 4;

        private static SCThes thesaurus;
        private static LocalThes userthesaurus;
        private static SCUpdater updater;
        private static frmMain frmMainObj;
        /// <summary>
        /// The quality and project hMainWords was last built for; lookups that omit them use these
        /// values. currentProject starts as null.
        /// </summary>
        private static QualityRating currentQuality = QualityRating.All;
        private static string currentProject;

        #region events
        /// <summary>
        /// Each event starts with a private no-op handler, so its invocation list is non-null until
        /// that handler is removed; MarkDownloadComplete, MarkDownloadFailed and UpdateProgress
        /// invoke their events without a null check.
        /// </summary>
        public static event ThesaurusUpdatedEventHandler ThesaurusUpdated = thesaurusUpdated;
        public static event UpdatesAvailableHandler UpdatesAvailableEvent = downloadUpdated;
        public static event NewVersionAvailableEventHandler NewVersionAvailableEvent = downloadUpdated;
        public static event ThesaurusDownloadProgressHandler PercentProgress = percentProgress;
        public static event DownloadCompleteEventHandler DownloadComplete = downloadUpdateComplete;
        public static event DownloadFailedEventHandler DownloadFailed = downloadUpdateFail;
        public static event VersionCompromisedEventHandler VersionCompromised = versionCompromised;
        public static event UserCompromisedEventHandler UserCompromised = userCompromised;
        #endregion

        /// <summary>
        /// The first entry is the encryption key and the second is the encryption vector. Both are
        /// passed to SCThes and SCUpdater.
        /// </summary>
        static SCThesaurus()
        {
            // The array order is fixed: index 0 is the key and index 1 the IV.
            string[] keys = GetCryptKeyAndIV();
            cryptKey = keys[0];
            cryptIV = keys[1];
        }

        /// <summary>
        /// The form is used to marshal the Trigger methods onto the UI thread and by the updater.
        /// The user file is read first, because it names the user's own thesaurus files; then the
        /// main thesaurus, the user thesaurus and the updater are created.
        /// </summary>
        public static void Initialise(frmMain caller)
        {
            frmMainObj = caller;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(AppConstants.AppDataFolder);
            UserInfo.Load();
            // Removing the handler before adding it keeps a second Initialise call from
            // subscribing ReloadThesaurus twice.
            UserInfo.ThesaurusReloadRequired -= ReloadThesaurus;
            UserInfo.ThesaurusReloadRequired += ReloadThesaurus;
            // Both stores are recreated on every call, but hMainWords is not rebuilt here; it
            // keeps its old contents until ChangeQualityAndProject runs.
            thesaurus = new SCThes(thesaurusPath, cryptKey, cryptIV);
            userthesaurus = new LocalThes(localThesaurusPath);
            // The updater survives repeated Initialise calls, and it may already exist if
            // GetFullThesaurus ran first.
            if (updater == null)
                updater = new SCUpdater(frmMainObj, cryptKey, cryptIV);
        }

        /// <summary>
        /// Which synonyms of the main thesaurus are kept depends on the user's authentication
        /// (SCThes reads it while loading), so a change of it loads the main thesaurus again.
        /// </summary>
        private static void ReloadThesaurus(object sender, EventArgs e)
        {
            thesaurus = new SCThes(thesaurusPath, cryptKey, cryptIV);
            // Rebuilds hMainWords against the new main store with the same quality and project,
            // which also raises ThesaurusUpdated.
            ChangeQualityAndProject(currentQuality, currentProject);
        }

        /// <summary>
        /// Stores the user's synonyms and the choices not yet sent to the server, and stops the
        /// updater's timer.
        /// </summary>
        public static void Close()
        {
            if (updater != null)
                updater.Flush();
            if (userthesaurus != null)
                userthesaurus.StoreThes(localThesaurusPath);
        }

        /// <summary>
        /// The key and IV (8 characters each) of the main thesaurus file, of the updater's files
        /// and of the update server's replies. The stand-in server (stubs/ThesaurusServer) uses
        /// the same pair.
        /// </summary>
        public static string[] GetCryptKeyAndIV()
        {
            return new string[] { "tdxthes1", "tdxsyniv" };
        }

        /// <summary>
        /// Time of the first thesaurus download, started by the registration wizard.
        /// </summary>
        public static System.Diagnostics.Stopwatch initialDownloadTimer;

        /// <summary>
        /// Produced by GetWordType and used by TransformToCase. SingleLetter is set for any text of
        /// two or more characters with no lower-case letter, and for the empty string; when it is
        /// set, the other two flags stay clear.
        /// </summary>
        [Flags]
        private enum SynonymCaseFlags : short
        {
            None = 0,
            FirstUpper = 1,
            AllUpper = 2,
            SingleLetter = 4
        }
        /// <summary>
        /// True once the updater holds a pending update; false while Initialise has not created the
        /// updater.
        /// </summary>
        public static bool UpdatesDownloaded
        {
            get
            {
                if (updater == null)
                    return false;
                if (updater.LastUpdatePending == null)
                    return false;
                return true;
            }
            set
            {

            }
        }
        public static string ThesaurusPath
        {
            get
            {
                return thesaurusPath;
            }
            set
            {
            }
        }
        public static string LocalThesaurusPath
        {
            get
            {
                return localThesaurusPath;
            }
            set
            {
            }
        }

        public static SCVersion Version
        {
            get
            {
                return version;
            }
            set
            {
            }
        }

        /// <summary>
        /// False before Initialise; after that, whatever the loaded SCThes reports.
        /// </summary>
        public static bool IsValidSCThesaurus
        {
            get
            {
                if (thesaurus == null)
                    return false;
                return thesaurus.IsValid;
            }
            set
            {
            }
        }

        public static bool IsValidLocalThesaurus
        {
            get
            {
                return IsValidLocalFile;
            }
            set
            {
            }
        }
        /// <summary>
        /// A new empty list before Initialise; after that, the user store's own list.
        /// </summary>
        public static List<string> Projects
        {
            get
            {
                if (userthesaurus == null)
                    return new List<string>();
                return userthesaurus.Projects;
            }
            set
            {
            }
        }
        /// <summary>
        /// Setting an equal value does nothing; a different value rebuilds hMainWords and raises
        /// ThesaurusUpdated.
        /// </summary>
        public static QualityRating CurrentQuality
        {
            get
            {
                return currentQuality;
            }
            set
            {
                if (currentQuality != value)
                    ChangeQualityRating(value);
            }
        }

        /// <summary>
        /// Always rebuilds, even when the quality is unchanged; ApplyUpdates and ReloadThesaurus
        /// rely on this to refresh the cache.
        /// </summary>
        public static void ChangeQualityRating(QualityRating quality)
        {
            ChangeQualityAndProject(quality, currentProject);
        }
        /// <summary>
        /// Rebuilds hMainWords in two passes. The user store returns the table itself and, through
        /// userWords, its per-word synonym lists, which are passed to the main store's
        /// GetWordsOfQuality. Main-store words are added only where the user table has no entry, so
        /// a user entry's value is never overwritten. If the main store is missing or invalid, the
        /// cache holds user words only. The current quality and project are stored after the
        /// rebuild, and ThesaurusUpdated is raised every time.
        /// </summary>
        public static void ChangeQualityAndProject(QualityRating quality, string project)
        {
            Hashtable localTestWords = new Hashtable();
            Dictionary<string, List<string>> userWords = new Dictionary<string, List<string>>();

            if (userthesaurus != null)
                hMainWords = userthesaurus.GetWords(quality, project, out userWords);
            else
                hMainWords = new Hashtable();

            if (thesaurus != null && thesaurus.IsValid)
            {
                localTestWords = thesaurus.GetWordsOfQuality(quality, userWords);

                foreach (DictionaryEntry entry in localTestWords)
                {
                    if (!hMainWords.ContainsKey((string)entry.Key))
                        hMainWords[(string)entry.Key] = true;
                }
            }
            currentQuality = quality;
            currentProject = project;
            if (ThesaurusUpdated != null)
                ThesaurusUpdated(null, EventArgs.Empty);
        }
        /// <summary>
        /// Compared by value; setting a different project rebuilds the cache for it at the current
        /// quality.
        /// </summary>
        public static string CurrentProject
        {
            get
            {
                return currentProject;
            }
            set
            {
                if (currentProject != value)
                    ChangeProject(value);
            }
        }
        public static void ChangeProject(string project)
        {
            ChangeQualityAndProject(currentQuality, project);
        }
        /// <summary>
        /// Lower-cases the query because the cache keys are lower case. No store lookup runs, so
        /// the answer is only as current as hMainWords.
        /// </summary>
        public static bool HasSynonym(string word)
        {
            word = word.ToLower();
            return hMainWords.ContainsKey(word);
        }
        /// <summary>
        /// Asking with a quality other than the current one changes the global current quality and
        /// raises ThesaurusUpdated before the answer is given.
        /// </summary>
        public static bool HasSynonym(string word, QualityRating quality)
        {
            word = word.ToLower();
            if (currentQuality != quality)
                ChangeQualityRating(quality);
            return hMainWords.ContainsKey(word);
        }
        /// <summary>
        /// Every overload ends in the seven-argument GetSynonyms. Values not given become the
        /// current project and quality, -1 for both limits, ordering on, and breaks included.
        /// </summary>
        public static List<string> GetSynonyms(string word)
        {
            return GetSynonyms(word, currentProject);
        }
        public static List<string> GetSynonyms(string word, string project)
        {
            return GetSynonyms(word, project, -1, -1);
        }
        public static List<string> GetSynonyms(string word, bool dontIncludeBreaks)
        {
            return GetSynonyms(word, currentProject, -1, -1, true, currentQuality, dontIncludeBreaks);
        }
        public static List<string> GetSynonyms(string word, string project, bool dontIncludeBreaks)
        {
            return GetSynonyms(word, project, -1, -1, true, currentQuality, dontIncludeBreaks);
        }
        public static List<string> GetSynonyms(string word, int maxfavs, int maxresults)
        {
            return GetSynonyms(word, currentProject, maxfavs, maxresults, true, currentQuality, false);
        }
        public static List<string> GetSynonyms(string word, string project, int maxfavs, int maxresults)
        {
            return GetSynonyms(word, project, maxfavs, maxresults, true, currentQuality, false);
        }
        public static List<string> GetSynonyms(string word, int maxfavs, int maxresults, bool OrderBy)
        {
            return GetSynonyms(word, currentProject, maxfavs, maxresults, OrderBy, currentQuality, false);
        }
        public static List<string> GetSynonyms(string word, string project, int maxfavs, int maxresults, bool OrderBy)
        {
            return GetSynonyms(word, project, maxfavs, maxresults, OrderBy, currentQuality, false);
        }
        public static List<string> GetSynonyms(string word, int maxfavs, int maxresults, bool OrderBy, QualityRating quality, bool dontIncludeBreaks)
        {
            return GetSynonyms(word, currentProject, maxfavs, maxresults, OrderBy, quality, dontIncludeBreaks);
        }

        /// <summary>
        /// Merges user and main synonyms into one list, user entries first. Returns null when
        /// LicenseManager.IsBlocked is false or when nothing is found. The query's case is captured
        /// before the query is lower-cased, so each result can be recased to match it.
        /// </summary>
        public static List<string> GetSynonyms(string word, string project, int maxfavs, int maxresults, bool OrderBy, QualityRating quality, bool dontIncludeBreaks)
        {
            Dictionary<string, QualityRating> LocalWords = new Dictionary<string, QualityRating>();
            Dictionary<string, QualityRating> MainWords = new Dictionary<string, QualityRating>();
            if (!LicenseManager.IsBlocked)
                return null;
            List<string> userwords;
            // Example: for "Happy" this is FirstUpper | AllUpper, so a stored "glad" comes back as
            // "Glad"; for "HAPPY" it is SingleLetter and the result is "GLAD".
            SynonymCaseFlags capsType = GetWordType(word);
            word = word.ToLower();
            // The user store's word list and the keys it already returned are both passed to the
            // main store's lookup.
            LocalWords = userthesaurus.GetSynonyms(word, project, out userwords, quality, maxfavs, maxresults, OrderBy);
            int mainResults;
            // The main store gets whatever is left of maxresults. For example, maxresults 10 with
            // 4 local hits gives 6. Maxresults 3 with 5 local hits would go negative, so -1 is
            // passed instead, the same value the shorter overloads use when no limit is given. A
            // maxresults of -1 stays -1.
            if (maxresults == -1 || (maxresults - LocalWords.Count) < 0)
                mainResults = -1;
            else
                mainResults = maxresults - LocalWords.Count;
            List<string> localKeys = new List<string>(LocalWords.Keys);
            MainWords = thesaurus.GetSynonyms(word, userwords, localKeys, mainResults, OrderBy, quality);

            List<string> res = new List<string>();
            foreach (string item in LocalWords.Keys)
            {
                // The query's flags are ORed with the item's own, so an item stored with capitals
                // keeps them. Queried as "tv", a stored "tv" stays "tv", while a stored "TV" is
                // SingleLetter and stays upper case. Entries that recase to the same text are kept
                // once.
                string itemToAdd = TransformToCase(item, capsType | GetWordType(item));
                if (!res.Contains(itemToAdd))
                    res.Add(itemToAdd);
            }
            // The dash separates user results from main results and is added only after at least
            // one user result. If the main store then adds nothing, the list ends with the dash
            // and is still returned.
            if (res.Count != 0 && !dontIncludeBreaks)
                res.Add("—");
            // A main-store item that recases to text already in the list is dropped, so the user
            // group keeps its position.
            foreach (string item in MainWords.Keys)
            {
                string itemToAdd = TransformToCase(item, capsType | GetWordType(item));
                if (!res.Contains(itemToAdd))
                    res.Add(itemToAdd);
            }
            if(res.Count==0)
                return null;

            return res;
        }

        /// <summary>
        /// The same lookup as GetSynonyms, except each result carries its QualityRating; the
        /// overloads fill in defaults the same way.
        /// </summary>
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word)
        {
            return GetSynonymDetails(word, currentProject);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, string project)
        {
            return GetSynonymDetails(word, project, -1, -1, true);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, bool dontIncludeBreaks)
        {
            return GetSynonymDetails(word, currentProject, -1, -1, true, currentQuality, dontIncludeBreaks);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, string project, bool dontIncludeBreaks)
        {
            return GetSynonymDetails(word, project, -1, -1, true, currentQuality, dontIncludeBreaks);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, int maxfavs, int maxresults, bool OrderBy)
        {
            return GetSynonymDetails(word, currentProject, maxfavs, maxresults, OrderBy, currentQuality, false);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, string project, int maxfavs, int maxresults, bool OrderBy)
        {
            return GetSynonymDetails(word, project, maxfavs, maxresults, OrderBy, currentQuality, false);
        }
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, int maxfavs, int maxresults, bool OrderBy, QualityRating quality, bool dontIncludeBreaks)
        {
            return GetSynonymDetails(word, currentProject, maxfavs, maxresults, OrderBy, quality, dontIncludeBreaks);
        }

        /// <summary>
        /// Follows GetSynonyms step by step, with the same null returns, limit arithmetic and
        /// recasing; the results are kept in a dictionary together with their ratings.
        /// </summary>
        public static Dictionary<string, QualityRating> GetSynonymDetails(string word, string project, int maxfavs, int maxresults, bool OrderBy, QualityRating quality, bool dontIncludeBreaks)
        {
            Dictionary<string, QualityRating> LocalWords = new Dictionary<string, QualityRating>();
            Dictionary<string, QualityRating> MainWords = new Dictionary<string, QualityRating>();
            if (!LicenseManager.IsBlocked)
                return null;
            List<string> userwords;
            SynonymCaseFlags capsType = GetWordType(word);
            word = word.ToLower();
            LocalWords = userthesaurus.GetSynonyms(word, project, out userwords, quality, maxfavs, maxresults, OrderBy);
            int mainResults;
            if (maxresults == -1 || (maxresults - LocalWords.Count) < 0)
                mainResults = -1;
            else
                mainResults = maxresults - LocalWords.Count;
            List<string> localKeys = new List<string>(LocalWords.Keys);
            MainWords = thesaurus.GetSynonyms(word, userwords, localKeys, mainResults, OrderBy, quality);

            Dictionary<string, QualityRating> res = new Dictionary<string, QualityRating>();
            foreach (KeyValuePair<string, QualityRating> item in LocalWords)
            {
                string itemToAdd = TransformToCase(item.Key, capsType | GetWordType(item.Key));
                if (!res.ContainsKey(itemToAdd))
                   res.Add(itemToAdd, item.Value);
            }
            // The separator key carries QualityRating.All.
            if (res.Count != 0 && !dontIncludeBreaks)
                res.Add("—", QualityRating.All);
            // When a main item recases to a key already present, its rating is ORed into the
            // existing one instead of being dropped, so the entry ends up with the flags of both
            // stores.
            foreach (KeyValuePair<string, QualityRating> item in MainWords)
            {
                string itemToAdd = TransformToCase(item.Key, capsType | GetWordType(item.Key));
                if (!res.ContainsKey(itemToAdd))
                    res.Add(itemToAdd, item.Value);
                else
                    res[itemToAdd] = res[itemToAdd] | item.Value;
            }
            if (res.Count == 0)
                return null;

            return res;
        }

        /// <summary>
        /// The user store's rating for the pair is looked up first and passed to the main store,
        /// which returns the final rating. Both stores must exist.
        /// </summary>
        public static QualityRating GetSingleSynonymDetails(string word, string synonym)
        {
            return GetSingleSynonymDetails(word, synonym, currentProject);
        }
        public static QualityRating GetSingleSynonymDetails(string word, string synonym, string project)
        {
            QualityRating local = userthesaurus.GetSynonymDetails(word, synonym, project);
            return thesaurus.GetSynonymDetails(word, synonym, local);
        }
        public static bool RateUp(string word, string synonym)
        {
            return RateUp(word, synonym, currentProject);
        }
        /// <summary>
        /// Records a use of the pair in both directions, both locally and as UseWord commands for
        /// the server. Returns false without doing anything when the user store is missing,
        /// LicenseManager.IsBlocked is false, or either text fails CheckWord. Otherwise the result
        /// is that of the forward local rating only.
        /// </summary>
        public static bool RateUp(string word, string synonym, string project) 
        {
            if ((userthesaurus == null) ||
            !LicenseManager.IsBlocked ||
            !CheckWord(word) || !CheckWord(synonym))
                return false;

            // The synonym follows the word's case. A word with no lower-case letters gives an
            // all-upper synonym; any other word lowers only the synonym's first character.
            // Example: "happy" with "Glad" gives "glad", "HAPPY" with "Glad" gives "GLAD", and
            // "happy" with "New York" gives "new York".
            string casedSynonym;
            if (word == word.ToUpper())
                casedSynonym = synonym.ToUpper();
            else
                casedSynonym = String.Concat(Char.ToLower(synonym[0]), synonym.Substring(1));
            string lowerWord = word.ToLower();

            bool res = userthesaurus.RateUp(lowerWord, casedSynonym, project);
            // The reverse pair uses the texts as passed, without lower-casing or recasing, and its
            // result is ignored.
            userthesaurus.RateUp(synonym, word, project);

            updater.AddCommand(lowerWord, casedSynonym, ServerCommand.UseWord);
            updater.AddCommand(synonym, word, ServerCommand.UseWord);
            
            return res;
        }
        public static bool RateUp(string word, List<string> synonyms) 
        {
            return RateUp(word, synonyms, currentProject);
        }
        /// <summary>
        /// The word is lowered first, so the per-pair calls lower each synonym's first character
        /// unless the word has no letters. Each synonym is passed to RateUp in both orders, and
        /// each of those calls also records its reverse pair. Only the forward calls count toward
        /// the result, which is true only if every one succeeded. An empty list returns true and
        /// still queues a list command.
        /// </summary>
        public static bool RateUp(string word, List<string> synonyms, string project)
        {
            bool res = true;
            word = word.ToLower();
            foreach (string originalSyn in synonyms)
            {
                res &= RateUp(word, originalSyn, project);
                RateUp(originalSyn, word, project);
            }
            updater.AddCommand(word, synonyms, ServerCommand.UseWord);
            return res;
        } 
        /// <summary>
        /// Rejects null or empty text, and phrases of more than MaxWordsPerPhrase
        /// space-separated parts: five parts fail, four pass. It also rejects text whose split on
        /// the localized separator set gives a different count than the split on spaces, and text
        /// starting with ".". Split(' ') keeps empty entries while the second split drops them, so
        /// runs of separators change the counts.
        /// </summary>
        private static bool CheckWord(string word)
        {
            if (String.IsNullOrEmpty(word))
                return false;
            string[] spaceParts = word.Split(' ');
            if (spaceParts.Length > MaxWordsPerPhrase)
                return false;
            string[] separatorParts = word.Split(ResourceStrings.GetLocalizedString(38721).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (spaceParts.Length != separatorParts.Length)
                return false;
            if (word.StartsWith("."))
                return false;
            return true;
        }

        public static bool MarkHated(string word, string synonym)
        {
            return MarkHated(word, synonym, currentProject, true, false);
        }
        public static bool MarkHated(string word, string synonym, string project)
        {
            return MarkHated(word, synonym, project, true, false);
        }
        public static bool MarkHated(string word, string synonym, bool hated)
        {
            return MarkHated(word, synonym, currentProject, hated, false);            
        }
        public static bool MarkHated(string word, string synonym, string project, bool hated)
        {
            return MarkHated(word, synonym, project, hated, false);
        }
        /// <summary>
        /// Shared by the single-pair overloads, which raise ThesaurusUpdated, and the list
        /// overload, which suppresses it and raises it once. Returns false for a missing user
        /// store, empty texts, or LicenseManager.IsBlocked being false. When hating, it also
        /// returns false if the recased synonym is not among the listed synonyms.
        /// </summary>
        private static bool MarkHated(string word, string synonym, string project, bool hated, bool suppressCallToUpdateThesaurus)
        {
            if (userthesaurus == null)
                return false;
            if (word == null || word.Length < 1)
                return false;
            if (synonym == null || synonym.Length < 1)
                return false;
            string casedSynonym;

            // The same casing rule as RateUp, applied before the word is lowered so that the
            // word's original case decides it.
            if (word == word.ToUpper())
                casedSynonym = synonym.ToUpper();
            else
                casedSynonym = String.Concat(Char.ToLower(synonym[0]), synonym.Substring(1));
            if (!LicenseManager.IsBlocked)
                return false;
            word = word.ToLower();
            // Looked up at every quality with breaks left out, so the dash cannot match and a pair
            // hidden by the current quality can still be hated. The check compares the recased
            // synonym with the list entries as exact text.
            List<string> synonyms = GetSynonyms(word, currentProject, -1, -1, false, QualityRating.All, true);
            if (hated && (synonyms == null || !synonyms.Contains(casedSynonym)))
                return false;
            bool res = userthesaurus.MarkHated(word, casedSynonym, project, hated);
            // After the change, a word left with no synonyms visible at the current quality is
            // removed from hMainWords so HasSynonym stops reporting it. A word that still has some
            // is left as it is.
            List<string> userwords = GetSynonyms(word, project, -1, -1, false, currentQuality, true);
            if (userwords == null || userwords.Count == 0)
            {
                if (hMainWords.ContainsKey(word))
                    hMainWords.Remove(word);
            }

            // The server command is queued even when the local change returned false.
            if (hated)
                updater.AddCommand(word, casedSynonym, ServerCommand.HateWord);
            else
                updater.AddCommand(word, casedSynonym, ServerCommand.UnHateWord);
            if (!suppressCallToUpdateThesaurus)
            {
                if (ThesaurusUpdated != null)
                    ThesaurusUpdated(null, EventArgs.Empty);
            }

            return res;
        }
        public static bool MarkHated(string word, List<string> synonyms)
        {
            return MarkHated(word, currentProject, synonyms, true);
        }
        public static bool MarkHated(string word, string project, List<string> synonyms)
        {
            return MarkHated(word, project, synonyms, true);
        }
        public static bool MarkHated(string word, List<string> synonyms, bool hated)
        {
            return MarkHated(word, currentProject, synonyms, hated);
        }
        /// <summary>
        /// Each pair is tried even after a failure. The result is true only when all succeeded, and
        /// one ThesaurusUpdated follows, also for an empty list.
        /// </summary>
        public static bool MarkHated(string word, string project, List<string> synonyms, bool hated)
        {
            bool res = true;
            foreach (string origsyn in synonyms)
                res &= MarkHated(word, origsyn, project, hated, true);

            if (ThesaurusUpdated != null)
                ThesaurusUpdated(null, EventArgs.Empty);

            return res;
        }
        public static bool MarkFav(string word, string synonym)
        {
            return MarkFav(word, synonym, currentProject, true, false);
        }
        public static bool MarkFav(string word, string synonym, string project)
        {
            return MarkFav(word, synonym, project, true, false);
        }
        public static bool MarkFav(string word, string synonym, bool fav)
        {
            return MarkFav(word, synonym, currentProject, fav, false);
        }
        public static bool MarkFav(string word, string synonym, string project, bool fav)
        {
            return MarkFav(word, synonym, project, fav, false);
        } 
        /// <summary>
        /// The same guards and casing rule as MarkHated, but the pair need not exist yet.
        /// Favouriting a synonym missing from the full list first adds it to the user store, then
        /// marks it.
        /// </summary>
        private static bool MarkFav(string word, string synonym, string project, bool fav, bool suppressCallToUpdateThesaurus)
        {
            if (userthesaurus == null)
                return false;
            if (word == null || word.Length < 1)
                return false;
            if (synonym == null || synonym.Length < 1)
                return false;
            string casedSynonym;
            if (word == word.ToUpper())
                casedSynonym = synonym.ToUpper();
            else
                casedSynonym = String.Concat(Char.ToLower(synonym[0]), synonym.Substring(1));
            if (!LicenseManager.IsBlocked)
                return false;
            word = word.ToLower();
            if (fav)
            {
                List<string> userwords = GetSynonyms(word, currentProject, -1, -1, false, QualityRating.All, true);
                if (userwords == null || !userwords.Contains(casedSynonym))
                    userthesaurus.AddWordToDict(word, casedSynonym, project);
            }

            bool res = userthesaurus.MarkFav(word, casedSynonym, project, fav);

            // Queued regardless of the local result, as in MarkHated.
            if (fav == true)
                updater.AddCommand(word, casedSynonym, ServerCommand.FavWord);
            else
                updater.AddCommand(word, casedSynonym, ServerCommand.UnFavWord);
            if (!suppressCallToUpdateThesaurus)
            {
                if (ThesaurusUpdated != null)
                    ThesaurusUpdated(null, EventArgs.Empty);
            }

            return res;
        }
        public static bool MarkFav(string word, List<string> synonyms)
        {
            return MarkFav(word, synonyms, currentProject, true);
        }
        public static bool MarkFav(string word, List<string> synonyms, string project)
        {
            return MarkFav(word, synonyms, project, true);
        }
        public static bool MarkFav(string word, List<string> synonyms, bool fav)
        {
            return MarkFav(word, synonyms, currentProject, fav);
        }
        /// <summary>
        /// Every synonym is processed even after a failure. The result is true only when all
        /// succeeded, and ThesaurusUpdated is raised once, also for an empty list.
        /// </summary>
        public static bool MarkFav(string word, List<string> synonyms, string project, bool fav)
        {
            bool res = true;
            foreach (string origsyn in synonyms)
                res &= MarkFav(word, origsyn, project, fav, true);

            if (ThesaurusUpdated != null)
                ThesaurusUpdated(null, EventArgs.Empty);

            return res;
        }
        public static bool ToggleFav(string word, string synonym)
        {
            return ToggleFav(word, synonym, currentProject);
        }
        public static bool ToggleFav(string word, string synonym, string project)
        {
            return ToggleFav(word, synonym, project, false);
        }
        /// <summary>
        /// Unlike MarkFav, this checks LicenseManager.IsBlocked first, and the user store decides
        /// the new state. A true result queues FavWord and false queues UnFavWord, so the returned
        /// value is the state sent to the server.
        /// </summary>
        private static bool ToggleFav(string word, string synonym, string project, bool suppressCallToUpdateThesaurus)
        {
            if (!LicenseManager.IsBlocked)
                return false;
            if (userthesaurus == null)
                return false;
            if (word == null || word.Length < 1)
                return false;
            if (synonym == null || synonym.Length < 1)
                return false;
            string casedSynonym;

            if (word == word.ToUpper())
                casedSynonym = synonym.ToUpper();
            else
                casedSynonym = String.Concat(Char.ToLower(synonym[0]), synonym.Substring(1));
            word = word.ToLower();
            bool res = userthesaurus.ToggleFav(word, casedSynonym, project);
            if (res)
                updater.AddCommand(word, casedSynonym, ServerCommand.FavWord);
            else
                updater.AddCommand(word, casedSynonym, ServerCommand.UnFavWord);

            if (!suppressCallToUpdateThesaurus)
            {
                if (ThesaurusUpdated != null)
                    ThesaurusUpdated(null, EventArgs.Empty);
            }
            return res;
        }
        public static List<bool> ToggleFav(string word, List<string> synonyms)
        {
            return ToggleFav(word, synonyms, currentProject);
        }
        /// <summary>
        /// Returns one entry per synonym in input order, so callers can match each toggled state to
        /// its synonym; one ThesaurusUpdated follows.
        /// </summary>
        public static List<bool> ToggleFav(string word, List<string> synonyms, string project)
        {
            List<bool> res = new List<bool>();
            foreach (string origsyn in synonyms)
                res.Add(ToggleFav(word, origsyn, project, true));

            if (ThesaurusUpdated != null)
                ThesaurusUpdated(null, EventArgs.Empty);

            return res;
        }
        public static bool AddLocalSynonym(string word, string synonym)
        {
            return AddLocalSynonym(word, synonym, currentProject, false, false);
        }
        public static bool AddLocalSynonym(string word, string synonym, string project)
        {
            return AddLocalSynonym(word, synonym, project, false, false);
        }
        public static bool AddLocalSynonym(string word, string synonym, bool isFav, bool isHated)
        {
            return AddLocalSynonym(word, synonym, currentProject, isFav, isHated);
        }
        /// <summary>
        /// A pair is added only when the main thesaurus does not already have it. Only a successful
        /// forward add notifies the server and raises ThesaurusUpdated; each pair added puts its
        /// word in the cache. The reverse pair is added for non-hated synonyms even when the
        /// forward pair already existed.
        /// </summary>
        public static bool AddLocalSynonym(string word, string synonym, string project, bool isFav, bool isHated)
        {
            if (userthesaurus == null)
                return false;
            if (word == null || word.Length < 1)
                return false;
            if (synonym == null || synonym.Length < 1)
                return false;

            // XOR of the two case flags. Example: word "Happy" (FirstUpper | AllUpper) with
            // synonym "glad" (None) gives "Glad". The same word with "Glad" cancels to None and
            // gives "glad". Word "happy" with "Glad" keeps FirstUpper | AllUpper and stays "Glad".
            synonym = TransformToCase(synonym, GetWordType(word) ^ GetWordType(synonym));

            word = word.ToLower();
            if (!LicenseManager.IsBlocked)
                return false;
            bool res = false;
            // On success AddWord is queued first, then FavWord and HateWord as requested, so the
            // server receives the pair before its marks.
            if (!thesaurus.SynExists(word, synonym))
            {
                res = userthesaurus.AddWordToDict(word, synonym, project, isFav, isHated, true);
                if (res)
                {
                    if (!hMainWords.ContainsKey(word))
                        hMainWords[word] = true;

                    updater.AddCommand(word, synonym, ServerCommand.AddWord);
                    if (isFav)
                        updater.AddCommand(word, synonym, ServerCommand.FavWord);
                    if (isHated)
                        updater.AddCommand(word, synonym, ServerCommand.HateWord);
                }
            }
            if (!isHated)
            {
                // The reverse pair is added without favourite or hated marks and uses the recased
                // synonym as its word without lower-casing it; its outcome does not change the
                // result.
                if (!thesaurus.SynExists(synonym, word) && userthesaurus.AddWordToDict(synonym, word, project, false, false, true))
                    hMainWords[synonym] = true;
            }
            if (res)
            {
                if (ThesaurusUpdated != null)
                    ThesaurusUpdated(null, EventArgs.Empty);
            }
            return res;
        }
        /// <summary>
        /// Returns an empty list before Initialise.
        /// </summary>
        public static List<SynonymDetails> GetLocalSynonymDetails()
        {
            if (userthesaurus == null)
                return new List<SynonymDetails>();
            return userthesaurus.GetLocalSynonymDetails();
        }
        public static bool RemoveLocalSynonym(string word, string syn)
        {
            return RemoveLocalSynonym(word, syn, currentProject);
        }
        /// <summary>
        /// DeleteProject and RenameProject pass straight through to the user store and change
        /// neither hMainWords nor raise any event; Initialise must have run.
        /// </summary>
        public static void DeleteProject(string project)
        {
            userthesaurus.DeleteProject(project);
        }
        public static bool RenameProject(string project, string newname)
        {
            return userthesaurus.RenameProject(project, newname);
        }
        /// <summary>
        /// The word is lowered but the synonym is passed as given. ThesaurusUpdated is raised even
        /// when the removal returned false.
        /// </summary>
        public static bool RemoveLocalSynonym(string word, string syn, string project)
        {
            if (userthesaurus == null)
                return false;
            if (word == null)
                return false;
            if (syn == null)
                return false;

            word = word.ToLower();
            if (!LicenseManager.IsBlocked)
                return false;
            bool res = userthesaurus.RemoveWord(word, syn, project);

            List<string> userwords = GetSynonyms(word, currentProject, -1, -1, false, currentQuality, true);
            if (userwords == null || userwords.Count == 0)
            {
                if (hMainWords.ContainsKey(word))
                    hMainWords.Remove(word);
            }

            if (ThesaurusUpdated != null)
                ThesaurusUpdated(null, EventArgs.Empty);
            return res;
        }

        #region updates

        /// <summary>
        /// Raised only when the server reply carries an update count; a reply without one is
        /// ignored.
        /// </summary>
        public static void UpdatesAvailable(ServerResponse response)
        {
            if (response.NumUpdates.HasValue)
                if (UpdatesAvailableEvent != null)
                    UpdatesAvailableEvent(null, new UpdateArgs(response));
        }
        /// <summary>
        /// Raised only when the info reports that a new version exists.
        /// </summary>
        public static void NewVersionAvailable(NewVersionInfo info)
        {
            if (info.NewVersionAvail)
                if (NewVersionAvailableEvent != null)
                    NewVersionAvailableEvent(null, new NewVersionArgs(info));
        }
        public static void MarkDownloadComplete(ServerResponse response)
        {
            DownloadComplete(null, new UpdateArgs(response));
        }
        public static void MarkDownloadFailed(ServerResponse response)
        {
            DownloadFailed(null, new UpdateArgs(response));
        }
        public static void UpdateProgress(int progress)
        {
            PercentProgress(null, new ProgressArgs(progress));
        }
        /// <summary>
        /// Returns the updater's HasUpdates answer, or false when LicenseManager.IsBlocked is false
        /// or the updater does not exist.
        /// </summary>
        public static bool CheckUpdates()
        {
            if (!LicenseManager.IsBlocked)
                return false;
            if (updater == null)
                return false;
            return updater.HasUpdates();
        }

        /// <summary>
        /// Checks IsLicenseValid rather than IsBlocked. An update file left from an earlier
        /// download is applied first, before the updater picks its update method and fetches.
        /// </summary>
        public static bool GetUpdates()
        {
            if (!LicenseManager.IsLicenseValid())
                return false;
            if (File.Exists(SCUpdater.UpdateFile))
            {
                ApplyUpdates();
            }
            if (updater == null)
                return false;
            return updater.SelectUpdateMethodAndGet();
        }

        /// <summary>
        /// The updater is created by Initialise; it is created here as well when Initialise has not
        /// run. The other update calls return false until it exists.
        /// </summary>
        public static bool GetFullThesaurus()
        {
            if (!LicenseManager.IsLicenseValid())
                return false;
            if (updater == null)
                updater = new SCUpdater(frmMainObj, cryptKey, cryptIV);
            return updater.GetFullThesaurus();
        }

        public static void SyncLocalToServer()
        {
            if (updater != null)
            {
                updater.SyncLocalToServer();
            }
        }

        public static void CancelDownload()
        {
            if (updater != null)
                updater.CancelDownload();
        }

        /// <summary>
        /// Applies what the updater downloaded and reports counts; all three counts are null when
        /// LicenseManager.IsBlocked is false or the updater is missing. A full download is reloaded
        /// from the thesaurus path, and every synonym in it counts as both new and total, with none
        /// removed. Otherwise GetUpdateStatistics replays the update file. Either path rebuilds
        /// hMainWords at the current quality, which raises ThesaurusUpdated.
        /// </summary>
        public static UpdateStatistics ApplyUpdates()
        {
            if (LicenseManager.IsBlocked)
                if (updater != null)
                    if (updater.GotFullThesaurus)
                    {
                        // Replaces the main store entirely; hMainWords is rebuilt before the
                        // updater is told the update is complete.
                        thesaurus = new SCThes(ThesaurusPath, cryptKey, cryptIV);
                        ChangeQualityRating(currentQuality);
                        updater.UpdateComplete();
                        return new UpdateStatistics()
                        {
                            NewWords = thesaurus.NumSyns,
                            RemovedWords = 0,
                            TotalUpdates = thesaurus.NumSyns
                        };
                    }
                    else
                    {
                        UpdateStatistics res = GetUpdateStatistics();
                        ChangeQualityRating(currentQuality);
                        return res;
                    }
            return new UpdateStatistics()
            {
                NewWords = null,
                RemovedWords = null,
                TotalUpdates = null
            };
        }
        /// <summary>
        /// Requires the updater to exist. When nothing is pending, it returns all-null counts
        /// without touching the file. Otherwise the file is read, replayed and then deleted whether
        /// or not that succeeds.
        /// </summary>
        private static UpdateStatistics GetUpdateStatistics()
        {
            UpdateStatistics stats = new UpdateStatistics();
            if (updater.LastUpdatePending == null)
            {
                stats.NewWords = null;
                stats.RemovedWords = null;
                stats.TotalUpdates = null;
                return stats;
            }
            try
            {
                try
                {
                    ServerUpdate update;
                    // Taken on the updater's lock object, so reading waits for any other holder of
                    // that lock; the replay below runs outside it.
                    lock (updater.UpdateFileLock)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(ServerUpdate));
                        // The reader is closed even when the file does not deserialise, so the
                        // finally block below can delete the file.
                        using (TextReader reader = new StreamReader(SCUpdater.UpdateFile))
                        {
                            XmlReaderSettings settings = new XmlReaderSettings();
                            // DTDs are refused and no resolver is set, so the XML parser loads no
                            // external entities or documents named in the update file.
                            settings.DtdProcessing = DtdProcessing.Prohibit;
                            settings.XmlResolver = null;
                            update = (ServerUpdate)serializer.Deserialize(XmlReader.Create(reader, settings));
                            reader.Close();
                        }
                    }
                    // HasBeenUpdated is set only for a file with at least one command.
                    if (update != null && update.Commands.Count > 0)
                        thesaurus.HasBeenUpdated = true;
                    // The counters become 0 only on this path, so null counts mean either no
                    // pending file or a failed read or replay.
                    stats.TotalUpdates = 0;
                    stats.NewWords = 0;
                    stats.RemovedWords = 0;
                    foreach (UpdateCommand command in update.Commands)
                    {
                        foreach (ServerSyn syn in command.Synonyms)
                        {
                            stats.TotalUpdates++;
                            // A weighting of 0 counts as a removal but is still passed to
                            // UpdateWeighting.
                            if (syn.Weighting == 0)
                                stats.RemovedWords++;
                            // Weightings map to ratings by shifting MIN_SHOW_QUALITY. Subtraction
                            // binds tighter than <<, so weighting 1 gives 16, 2 gives 32 and 3
                            // gives 64. For weighting 0 the shift count is -1, which C# masks to
                            // 31 for an int, and 16 << 31 is 0. When UpdateWeighting returns true,
                            // the pair counts as new and the user store drops its own copy of it.
                            if (thesaurus.UpdateWeighting(command.Word, syn.Syn, (QualityRating)(MIN_SHOW_QUALITY << syn.Weighting - 1)))
                            {
                                stats.NewWords++;
                                userthesaurus.RemoveRedundantWord(command.Word, syn.Syn);
                            }
                        }
                    }
                    // The main store is written back encrypted before the updater is told the
                    // update completed. Any exception up to here, including one from the write,
                    // goes to the catch.
                    thesaurus.StoreThes(thesaurusPath, cryptKey, cryptIV);
                    updater.UpdateComplete();
                }
                catch
                {
                    // Every count goes back to null on failure, even those partly counted, and the
                    // updater is told the update failed. The exception is not rethrown.
                    stats.NewWords = null;
                    stats.RemovedWords = null;
                    stats.TotalUpdates = null;
                    updater.UpdateFailed();
                }
            }
            finally
            {
                // Runs after both success and failure, so a file that failed to apply is not tried
                // again by the next ApplyUpdates.
                if (File.Exists(SCUpdater.UpdateFile))
                    File.Delete(SCUpdater.UpdateFile);
            }
            return stats;
        }
        /// <summary>
        /// Null counts mean nothing was applied or applying failed. ToString prints a null count as
        /// nothing, for example "TotalUpdates: NewWords: RemovedWords:".
        /// </summary>
        public struct UpdateStatistics
        {
            public int? TotalUpdates;
            public int? NewWords;
            public int? RemovedWords;

            public override string ToString()
            {
                return "TotalUpdates:" + TotalUpdates.ToString() + " NewWords:" + NewWords.ToString() + " RemovedWords:" + RemovedWords.ToString();
            }
        }
        /// <summary>
        /// True while the updater holds user commands not yet sent; false before the updater
        /// exists.
        /// </summary>
        public static bool IsLocalSynsDirty()
        {
            if (updater == null)
                return false;
            return updater.UserUpdateCount() > 0;
        }
        /// <summary>
        /// Classifies the case of a word or phrase in one pass. Only letters change the flags,
        /// whitespace marks the next letter as a word start, and other characters are skipped.
        /// Examples: "hello" gives None, and "Hello" gives FirstUpper | AllUpper. "New york" gives
        /// FirstUpper only, because a later word starts lower case. "NEW YORK" gives SingleLetter.
        /// A one-letter "A" gives FirstUpper | AllUpper.
        /// </summary>
        private static SynonymCaseFlags GetWordType(string str)
        {
            bool bAllCaps = true;
            bool bFirstCap = true;
            bool bWordCaps = true;
            bool bFirstLetter = true;
            bool bWordStart = true;

            // Without this line, a one-character query such as "A" would get SingleLetter, and
            // every synonym shown for it would be upper-cased whole.
            if (str.Length == 1)
                bAllCaps = false;

            char c;
            for (int i = 0; i < str.Length; ++i)
            {
                c = str[i];
                if (Char.IsLetter(c))
                {
                    if (Char.IsUpper(c))
                    {
                        if (bFirstLetter)
                        {
                            bFirstLetter = false;
                            bFirstCap = true;
                        }
                        // An upper-case letter ends the word start without clearing bWordCaps, so
                        // only a word that begins lower case clears it.
                        bWordStart = false;
                    }
                    else if (Char.IsLower(c))
                    {
                        if (bFirstLetter)
                        {
                            bFirstLetter = false;
                            bFirstCap = false;
                        }
                        if (bWordStart)
                        {
                            bWordStart = false;
                            bWordCaps = false;
                        }
                        bAllCaps = false;
                    }
                }
                if (Char.IsWhiteSpace(c))
                    bWordStart = true;
            }
            SynonymCaseFlags res = SynonymCaseFlags.None;
            if (bAllCaps)
                res |= SynonymCaseFlags.SingleLetter;
            else
            {
                if (bFirstCap) res |= SynonymCaseFlags.FirstUpper;
                if (bWordCaps) res |= SynonymCaseFlags.AllUpper;
            }

            return res;
        }
        /// <summary>
        /// Rebuilds the text one character at a time. With SingleLetter the whole text is
        /// upper-cased and nothing else runs. Otherwise the first letter follows FirstUpper, each
        /// first letter after whitespace follows AllUpper, every other letter is lowered, and
        /// non-letters are copied. Example: "NEW york" with FirstUpper | AllUpper becomes "New
        /// York", and with FirstUpper only it becomes "New york".
        /// </summary>
        private static string TransformToCase(string str, SynonymCaseFlags type)
        {
            string res = "";
            bool bWordStart = true;
            bool bFirstLetter = true;
            if ((type & SynonymCaseFlags.SingleLetter) != 0)
                return str.ToUpper();
            char c;
            for (int i = 0; i < str.Length; ++i)
            {
                c = str[i];
                if (Char.IsLetter(c))
                {
                    if (bFirstLetter)
                    {
                        bFirstLetter = false;
                        if ((type & SynonymCaseFlags.FirstUpper) != 0)
                            res += c.ToString().ToUpper();
                        else
                            res += c.ToString().ToLower();
                        bWordStart = false;
                    }
                    else if (bWordStart)
                    {
                        bWordStart = false;
                        if ((type & SynonymCaseFlags.AllUpper) != 0)
                            res += c.ToString().ToUpper();
                        else
                            res += c.ToString().ToLower();
                    }
                    else
                        res += c.ToString().ToLower();
                }
                else
                    res += c.ToString();
                if (Char.IsWhiteSpace(c))
                    bWordStart = true;
            }
            // Three localized fix-ups follow the recasing. The first replaces every occurrence;
            // the second runs only when its text occurs at the very start; the third runs only
            // when the first occurrence of its text begins two characters before the end.
            res = res.Replace(ResourceStrings.GetLocalizedString(89766), ResourceStrings.GetLocalizedString(89773));
            if (res.IndexOf(ResourceStrings.GetLocalizedString(89780)) == 0)
                res = res.Replace(ResourceStrings.GetLocalizedString(89780), ResourceStrings.GetLocalizedString(89785));
            if (res.IndexOf(ResourceStrings.GetLocalizedString(89790)) == res.Length - 2)
                res = res.Replace(ResourceStrings.GetLocalizedString(89790), ResourceStrings.GetLocalizedString(89795));
            return res;
        }
        /// <summary>
        /// Can be called from any thread. Off the UI thread it posts itself to the form with
        /// BeginInvoke and returns at once, and the call that runs again on the UI thread raises
        /// the event. Before Initialise sets the form, the event is raised on the calling thread.
        /// </summary>
        public static void TriggerVersionCompromised()
        {
            if (frmMainObj != null && frmMainObj.InvokeRequired)
            {
                // Have to invoke on UI thread.
                frmMainObj.BeginInvoke(
                    new EventTriggerDelegate(TriggerVersionCompromised));
                return;
            }
            if (VersionCompromised != null)
                VersionCompromised(null, EventArgs.Empty);
        }
        public delegate void EventTriggerDelegate();
        /// <summary>
        /// The same marshalling as TriggerVersionCompromised, for the user event.
        /// </summary>
        public static void TriggerUserCompromised()
        {
            if (frmMainObj != null && frmMainObj.InvokeRequired)
            {
                // Have to invoke on UI thread.
                frmMainObj.BeginInvoke(
                    new EventTriggerDelegate(TriggerUserCompromised));
                return;
            }
            if (UserCompromised != null)
                UserCompromised(null, EventArgs.Empty);
        }
        #endregion
        #region default event handlers
        private static void thesaurusUpdated(object sender, EventArgs e)
        {
        }
        private static void downloadUpdated(object sender, UpdateArgs e)
        {
        }
        private static void downloadUpdated(object sender, NewVersionArgs e)
        {
        }
        private static void percentProgress(object sender, ProgressArgs e)
        {
        }
        private static void downloadUpdateComplete(object sender, UpdateArgs e)
        {
        }
        private static void downloadUpdateFail(object sender, UpdateArgs e)
        {
        }
        private static void versionCompromised(object sender, EventArgs e)
        {
        }
        private static void userCompromised(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
