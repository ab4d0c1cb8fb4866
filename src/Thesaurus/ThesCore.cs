using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalvoDex.Thesaurus
{
    #region Web Thesaurus Data Structures 

    /// <summary>
    /// Container class for online thesaurus query results. 
    /// Data is stored in a 
    /// <see>System.Collections.Generic.Dictionary&lt;String, SynonymInfo&gt;</see> indexed by synonym for fast retrieval of local information -- 
    /// the <see>System.Collections.Generic.List&lt;String&gt;</see> of synonym terms returned by the online thesaurus
    /// is transformed into a set of key-value pairs in this maps synonyms to other data about
    /// the synonym, including their locally-assigned quality ratings and whether they matched with 
    /// the POS specified in the query.
    /// </summary>
    public struct TalvoDexThesResult
    {

        /// <summary>
        /// Keeps other information associated with each synonym returned by the query, indexed
        /// in a hash map by synonym, e.g., </p>
        /// <p>
        ///     shop = {QualityRating.Bad, isDefault = false)
        /// </p>
        /// </summary>
        private Dictionary<string, SynonymInfo> synonyms;

        /// <summary>
        /// Constructor for thesaurus query result, usually invoked by a <see>ThesClient</see>
        /// result.
        /// </summary>
        /// <param name="synonyms">synonym terms returned by the thesaurus for the word/POS combo queried</param>
        /// <param name="qualities">quality ratings of the terms, respectively </param>
        /// <param name="isDefault">whether each term matched the POS queried, respectively</param>
        public TalvoDexThesResult(List<string> synonyms, List<QualityRating> qualities, List<Boolean> isDefault)
        {

            // All three lists must have the same length, and a mismatch throws before any entry is
            // built. A null list throws NullReferenceException here.
            if ((synonyms.Count != qualities.Count) || (synonyms.Count != isDefault.Count))
            {
                throw new ArgumentException("Array argument sizes were not equal.");

            }
            string[] synsa = synonyms.ToArray();
            QualityRating[] qualitiesa = qualities.ToArray();
            bool[] isDefaulta = isDefault.ToArray();

            Dictionary<string, SynonymInfo> m = new Dictionary<string, SynonymInfo>();
            for (int i = 0; i < synonyms.Count; i++)
            {
                SynonymInfo entry = new SynonymInfo(qualitiesa[i], isDefaulta[i]);
                // Dictionary.Add throws ArgumentException on a duplicate synonym and
                // ArgumentNullException on a null one, so construction fails as a whole.
                m.Add(synsa[i], entry);
            }

            // A struct constructor must assign every field, so the map is assigned here even
            // though it is built locally first.
            this.synonyms = m;
        }

        /// <summary>
        /// Alternate constructor for thesaurus query result holding a single synonym.
        /// </summary>
        /// <param name="synonym">the synonym returned by the thesaurus for the word/POS combo searched for</param>
        /// <param name="quality">the quality rating for this synonym</param>
        /// <param name="isDefault">is the synonym the one the thesaurus matched with the given POS?</param>
        public TalvoDexThesResult(String synonym, QualityRating quality, Boolean isDefault)
        {
            Dictionary<string, SynonymInfo> synonyms = new Dictionary<string, SynonymInfo>();
            synonyms.Add(synonym, new SynonymInfo(quality, isDefault));

            this.synonyms = synonyms;
        }

        /// <summary>
        /// Property for this object holding information about synonyms returned
        /// when it was instantiated.
        /// </summary>
        public Dictionary<string, SynonymInfo> Synonyms
        {
            get { return synonyms; }
            // Assignments are ignored, but the getter returns the live dictionary, so callers can
            // still add or change entries. Copies of this struct share that dictionary.
            set { /*can't set this once the object is instantiated*/ }
        }

        /// <summary>
        /// Add a new synonym to the current result, unless it is already present.
        /// </summary>
        /// <param name="synonym">the new synonym to add</param>
        /// <param name="quality">the quality rating for this synonym</param>
        /// <param name="isDefault">whether it was the match for the POS user expects</param>
        public void AddSynonym(string synonym, QualityRating quality, Boolean isDefault)
        {
            // A duplicate is ignored and keeps its first rating. On a default-constructed struct
            // the map is null, and this throws NullReferenceException.
            if (!synonyms.ContainsKey(synonym)) { synonyms.Add(synonym, new SynonymInfo(quality, isDefault)); }
        }
    }


    /// <summary>
    /// Keeps together the quality assessment of the synonym and whether
    /// the thesaurus matched it according to the POS the user expects.
    /// </summary>
    public sealed class SynonymInfo
    {
        QualityRating quality;
        bool isDefault;

        /// <summary>
        /// Sole constructor for SynonymInfo object, usually invoked to construct a <see>ThesResult</see>
        /// object.
        /// </summary>
        /// <param name="quality">the quality rating for this synonym in context</param>
        /// <param name="isDefault">whether it the thesaurus matched with the POS expected in the query</param>
        public SynonymInfo(QualityRating quality, Boolean isDefault)
        {
            this.quality = quality;
            this.isDefault = isDefault;
        }

        /// <summary>
        /// Property corresponding to the quality rating of the synonym
        /// </summary>
        public QualityRating Quality
        {
            get { return quality; }
            // This setter and UpdateWeighting write the same field.
            set { quality = value; }
        }

        /// <summary>
        /// Whether the thesaurus returned this synonym as a match for the POS queried.
        /// </summary>
        public Boolean IsDefault
        {
            get { return isDefault; }
            // Assignments are ignored, so IsDefault keeps its constructor value.
            set { /*don't allow for outside modification*/ }
        }

        /// <summary>
        /// Update the quality of this synonym, NOT whether it is the matching 
        /// synonym for the POS queried.
        /// </summary>
        /// <param name="quality">the new quality rating</param>
        public void UpdateWeighting(QualityRating quality)
        {
            this.quality = quality;
        }
    }
    #endregion

    #region Local Thesaurus Data Structures 

    /// <summary>
    /// Struct holding a local thesaurus query result, and convenience methods for accessing
    /// and modifying the local data.
    /// </summary>
    public struct LocalThesResult
    {

        /// <summary>
        /// Hash map storing synonym information, keyed by the synonym, e.g.,
        /// </p>
        /// <p>
        /// "glqq" = {LocalSynonymInfo}
        /// </p>
        /// </summary>
        private Dictionary<string, LocalSynonymInfo> synonyms;

        /// <summary>
        /// Construct a new local thesaurus query result. This is meant to store
        /// information and statistics about the synonyms including which ones the 
        /// user like, hates, has used, etc.
        /// </summary>
        /// <param name="synonyms">a list of the synonyms that the local thesaurus returned as matches</param>
        /// <param name="uses">how many time the user has used this synonyms in past</param>
        /// <param name="isFav">is it a synonym the user has marked as a favorite while using this application</param>
        /// <param name="isHated">is it a synonym the user has marked as not being what they want</param>
        /// <param name="isLocal">Is it locally stored</param>
        public LocalThesResult(List<string> synonyms, List<uint> uses, List<bool> isFav, List<bool> isHated, List<bool> isLocal)
        {

            // All five lists must have the same length, and a mismatch throws before any entry is
            // built.
            if ((synonyms.Count != uses.Count) || (synonyms.Count != isFav.Count) || (synonyms.Count != isHated.Count) || (synonyms.Count != isLocal.Count))
            {
                throw new ArgumentException("Array argument sizes were not equal.");

            }
            string[] synsa = synonyms.ToArray();
            uint[] usesa = uses.ToArray();
            bool[] isFava = isFav.ToArray();
            bool[] isHateda = isHated.ToArray();
            bool[] isLocala = isLocal.ToArray();
            Dictionary<string, LocalSynonymInfo> m = new Dictionary<string, LocalSynonymInfo>();
            for (int i = 0; i < synonyms.Count; i++)
            {
                LocalSynonymInfo entry = new LocalSynonymInfo(usesa[i], isFava[i], isHateda[i], isLocala[i]);
                // Duplicate or null synonyms throw here, as in TalvoDexThesResult.
                m.Add(synsa[i], entry);
            }

            this.synonyms = m;
        }

        /// <summary>
        /// Alternate constructor for a single local result.
        /// </summary>
        public LocalThesResult(String synonym, uint uses, Boolean isFav, Boolean isHated, Boolean isLocal)
        {
            Dictionary<string, LocalSynonymInfo> synonyms = new Dictionary<string, LocalSynonymInfo>();
            synonyms.Add(synonym, new LocalSynonymInfo(uses, isFav, isHated, isLocal));

            this.synonyms = synonyms;
        }


        /// <summary>
        /// Add a new synonym to the existing data structures.
        /// </summary>
        /// <param name="synonym">the new synonym to add</param>
        /// <param name="isfav">is it a favorite</param>
        /// <param name="ishated">is it hated by default</param>
        /// <param name="islocal">is it stored locally</param>
        public void AddNewSyn(string synonym, bool isfav, bool ishated, bool islocal)
        {
            // Favourite wins over hated, so this path never stores an entry with both flags set.
            if (isfav)
            {
                ishated = false;
            }
            // Once the map holds 25535 entries, new synonyms are dropped without an error or
            // return value.
            if (this.synonyms.Count < 25535)
            {

                // Hated entries start at zero uses; others start at one, counting the add itself.
                // For example, AddNewSyn("x") gives Uses == 1.
                if (ishated)
                {
                    // No ContainsKey check, unlike TalvoDexThesResult.AddSynonym, so adding an
                    // existing synonym throws ArgumentException.
                    this.synonyms.Add(synonym, new LocalSynonymInfo(0, isfav, ishated, islocal));
                }
                else
                {
                    this.synonyms.Add(synonym, new LocalSynonymInfo(1, isfav, ishated, islocal));
                }
            }
        }

        /// <summary>
        /// Simplified local alternate for <see>AddNewSyn(string synonym, bool isfav, bool ishated, bool islocal)</see>,
        /// assumes it's a use instead of hate/fav.
        /// </summary>
        /// <param name="synonym">the synonym to add to the local data store</param>
        /// <param name="isfav">is it known by default to be a favorite</param>
        /// <param name="ishated">is it known by deafult to be hated</param>
        public void AddNewSyn(string synonym, bool isfav, bool ishated)
        {
            // isLocal is always true on this path.
            AddNewSyn(synonym, isfav, ishated, true);
        }

        /// <summary>
        /// Simplified local alternate for <see>AddNewSyn(string synonym, bool isfav, bool ishated, bool islocal)</see>
        /// so that isLocal is true.
        /// </summary>
        /// <param name="synonym">the synonym to add to the local data store</param>
        public void AddNewSyn(string synonym)
        {
            AddNewSyn(synonym, false, false, true);
        }

        /// <summary>
        /// Increment the number of times a synonym has been used by 1. This updates the data
        /// associated with the synonym.
        /// </summary>
        /// <param name="synonym">the synonym to increment</param>
        /// <returns>return true if the synonym was found in the current local thesaurus result, otherwise return false</returns>
        public bool IncrementUses(string synonym)
        {
            LocalSynonymInfo res;
            if (this.synonyms.TryGetValue(synonym, out res))
            {
                // LocalSynonymInfo is a class, so res refers to the stored entry and the count
                // changes in place.
                res.IncrementUses();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mark a synonym as hated or not hated.
        /// </summary>
        /// <param name="synonym">the synonym to mark</param>
        /// <param name="hated">whether to mark the synonym hated</param>
        /// <returns>return true if the synonym was found, otherwise false</returns>
        public bool MarkHated(string synonym, bool hated)
        {
            LocalSynonymInfo info;
            if (!this.synonyms.TryGetValue(synonym, out info))
            {
                return false;
            }
            if (hated)
            {
                // Marking an already hated synonym as hated again removes it, so repeated calls
                // with true act as a toggle.
                if (info.IsHated) //already hated, remove it
                {
                    this.synonyms.Remove(synonym);
                    return true;
                }
            }
            // info refers to the stored object, so these flag writes update the map without
            // re-adding.
            info.IsHated = hated;

            if (hated)
            {
                info.IsFav = false;
            }
            else
            {
                // Unmarking a hated synonym removes the entry unless it is a favourite or a
                // local synonym, which keep their flags and use count.
                if (!info.IsFav && !info.IsLocal)
                {
                    this.synonyms.Remove(synonym);
                }
            }
            return true;
        }

        /// <summary>
        /// Mark a synonym as a favorite
        /// </summary>
        /// <param name="synonym">the synonym to mark</param>
        /// <param name="fav">true if marking favorite, false if unmarking it</param>
        /// <returns>return true if the synonym was found, otherwise false</returns>
        public bool MarkFav(string synonym, bool fav)
        {

            LocalSynonymInfo info;
            if (!this.synonyms.TryGetValue(synonym, out info))
            {
                return false;
            }
            info.IsFav = fav;
            if (fav)
            {
                // Setting a favourite clears hated, keeping the two flags exclusive on this path.
                info.IsHated = false;
            }
            else
            {
                // Unmarking a favourite removes the entry unless it is hated or a local synonym.
                // For example, MarkFav("x", false) on a plain favourite deletes "x".
                if (!info.IsHated && !info.IsLocal)
                {
                    this.synonyms.Remove(synonym);
                }
            }
            return true;
        } //end MarkFav(string, bool)

        /// <summary>
        /// Toggle the favorite setting of this synonym.
        /// </summary>
        /// <param name="synonym">the synonym to mark as a favorite or not (toggle favorite state)</param>
        /// <returns>return true if the synonym is now a favorite, otherwise false</returns>
        public bool ToggleFav(string synonym)
        {
            LocalSynonymInfo info;

            if (!this.synonyms.TryGetValue(synonym, out info))
            {
                // An absent synonym is added as a favourite with isLocal false. It starts with
                // Uses == 1.
                AddNewSyn(synonym, true, false, false);
                return true;

            }
            else //already in data structure
            {
                if (info.IsFav) //already a fav, remove it, this undoes marking as a favorite
                {
                    info.IsFav = false;
                    // The entry is removed only when it is neither favourite, hated nor local, so
                    // hated entries and the user's own synonyms survive unfavouriting.
                    if (!info.IsHated && !info.IsLocal)
                    {
                        this.synonyms.Remove(synonym);
                    }
                    return false;
                }
                else //mark it as a favorite yourself
                {
                    // Unlike MarkFav, IsHated is left unchanged here, so an entry can end up both
                    // favourite and hated.
                    info.IsFav = true;

                    return true;
                }
            }


        } //end toggleFav

        /// <summary>
        /// Property holding mapping between synonyms of the local thesaurus and extra
        /// timely-relevant information about those syns.
        /// </summary>
        public Dictionary<string, LocalSynonymInfo> Synonyms
        {
            get { return this.synonyms; }
            // Assignments are ignored; the returned dictionary is the one all methods here modify.
            set { /*don't allow instantiation*/ }
        }
    }

    /// <summary>
    /// Stores information relevant to a synonym returned by a locally stored thesaurus
    /// query, including things like is it locally stored or whether the user marked it 
    /// as a Favorite or Hated synonym and how many times the user has used it.
    /// UNMANAGED CODE RESOURCES ARE NOT USED! (No need for IDisposable)
    /// </summary>
    public sealed class LocalSynonymInfo
    {
        uint uses;
        bool isFav;
        bool isHated;
        bool isLocal;

        /// <summary>
        /// Constructor for synonym local data -- stuff like how many times it has been 
        /// used and whether it was previously marked as a favorite or hated term.
        /// </summary>
        /// <param name="uses">how many times the synonym has been used</param>
        /// <param name="isFav">whether it is a favorite</param>
        /// <param name="isHated">whether it is hated</param>
        /// <param name="isLocal">whether it is locally stored</param>
        public LocalSynonymInfo(uint uses, bool isFav, bool isHated, bool isLocal)
        {
            this.uses = uses;
            this.isFav = isFav;
            this.isHated = isHated;
            this.isLocal = isLocal;
        }

        /// <summary>
        /// How many times the user has use the parent synonym.
        /// </summary>
        public uint Uses
        {
            get { return uses; }
            // Assignments are ignored; after construction only IncrementUses changes the count.
            set { /*don't allow for external manipulation*/ }
        }

        /// <summary>
        /// Whether the synonym is a favorite of the user.
        /// </summary>
        public bool IsFav
        {
            get { return isFav; }
            set { isFav = value; }
        }

        /// <summary>
        /// Whether the user has specifically indicated that they hate this synonym.
        /// </summary>
        public bool IsHated
        {
            get { return isHated; }
            set { isHated = value; }
        }

        /// <summary>
        /// Whether it is locally stored.
        /// </summary>
        public bool IsLocal
        {
            get { return isLocal; }
            set { isLocal = value; }
        }

        /// <summary>
        /// Increase the number of uses by 1.
        /// </summary>
        public void IncrementUses()
        {

            // Saturates instead of wrapping: at 4294967295 further calls leave the count
            // unchanged.
            if (this.uses < uint.MaxValue)
            {
                this.uses++;
            }

        }
    }
    #endregion

}
