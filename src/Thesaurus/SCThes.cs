using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using TalvoDex;
using TalvoDex.Thesaurus;
using TalvoDex.Support;



namespace TalvoDex.Thesaurus
{
    /// <summary>
    /// TalvoDex Thesaurus
    /// </summary>
    public sealed class SCThes
    {
        #region Fields
        /// <summary>
        /// Has the word list been updated in this session?
        /// </summary>
        bool hasBeenUpdated;
        /// <summary>
        /// Size of dictionary
        /// </summary>
        int numSyns;
        /// <summary>
        /// Was it able to load correctly
        /// </summary>
        bool isValid;
        object syncRoot = new object();
        Dictionary<string, TalvoDexThesResult> words = new Dictionary<string, TalvoDexThesResult>();
        #endregion

        #region Function
        /// <summary>
        /// Creates a new TalvoDexThes class from the path given
        /// </summary>
        public SCThes(string filepath, string key, string IV)
        {
            StreamCallbacks.LineHandler thescall = new StreamCallbacks.LineHandler(AddLineToDict);

            this.numSyns = 0;
            // The two-byte form is tried first; the single-byte form is only tried if this load
            // returns false.
            if (StreamCallbacks.LoadFile(filepath, key, IV, thescall))
            {
                this.isValid = true;
                return;
            }

            // The two-byte load may have added entries before failing; they are dropped before
            // trying to load it as though it's ASCII.
            this.words.Clear();
            this.numSyns = 0;
            if (LoadTalvoDexThes(filepath, key, IV))
            {
                this.isValid = true;
                return;
            }

            // The single-byte loader may also have added entries before failing, so the word list
            // and count are reset before the instance is marked invalid.
            this.words.Clear();
            this.numSyns = 0;
            this.isValid = false;
        }



        /// <summary>
        /// Load the old sd.db TalvoDexThes file and convert it into the new format
        /// </summary>
        private bool LoadTalvoDexThes(string filepath, string key, string IV)
        {
            bool result;
            StreamCallbacks.LineHandler handler = new StreamCallbacks.LineHandler(AddLineToDictASCII);
            result = StreamCallbacks.LoadFile(filepath, key, IV, handler);
            if (result)
            {
                // A successful load in the single-byte form is written straight back in the
                // two-byte form at the same path, so the next load goes through AddLineToDict.
                this.StoreThes(filepath, key, IV);
            }
            return result;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Has the current word list been updated in this session?
        /// </summary>
        public bool HasBeenUpdated
        {
            get { return this.hasBeenUpdated; }
            set { this.hasBeenUpdated = value; }
        }
        /// <summary>
        /// Size of thesaurus
        /// </summary>
        public int NumSyns
        {
            get { return this.numSyns; }
            set { ; }
        }

        /// <summary>
        /// Returns whether this Thes is valid
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all words of x quality in the Thesaurus. This method WILL be slow, but should typically only be called once per session
        /// </summary>
        /// <param name="quality">Minimum quality of words to return</param>
        /// <returns>A hashtable of words of x quality</returns>
        public Hashtable GetWordsOfQuality(QualityRating quality, Dictionary<string, List<string>> excludedwords)
        {
            List<string> thiswordexcludedsyns;
            Hashtable res = new Hashtable();
            foreach (KeyValuePair<string, TalvoDexThesResult> word in this.words)
            {

                // A word with no entry in excludedwords is treated as having no excluded synonyms.
                if (!excludedwords.TryGetValue(word.Key, out thiswordexcludedsyns))
                {
                    thiswordexcludedsyns = new List<string>();
                }

                foreach (KeyValuePair<string, SynonymInfo> syn in word.Value.Synonyms)
                {
                    // see if this syn is excluded
                    if (thiswordexcludedsyns.Contains(syn.Key))
                        continue;

                    // see if this synonym meets the quality of the request
                    QualityRating thisrating = syn.Value.Quality;
                    // Ratings are compared numerically, so quality acts as a minimum.
                    if (thisrating < quality)
                        continue;
                    // yup it matches, add it to results and continue
                    if (res.ContainsKey(word.Key))
                        continue;
                    // One qualifying synonym is enough to list the word, so the inner loop stops
                    // here.
                    res[word.Key] = true;
                    break;

                }


            }

            return res;



        }


        /// <summary>
        /// Gets the synonyms of the specified word in order of quality
        /// </summary>
        /// <param name="word">The word to get the synonyms for</param>
        /// <returns>A list of synonyms in descending order of perceived quality that is the result of combining all thesauri</returns>
        public Dictionary<string, QualityRating> GetSynonyms(string word, List<string> excludedsyns, List<string> includedsyns, int maxresults, bool OrderBy, QualityRating quality)
        {
            TalvoDexThesResult result;
            int max = 0;
            // A limit of zero returns nothing; -1 means no limit.
            if (maxresults == 0)
                return new Dictionary<string, QualityRating>();

            // Lookups use the cleaned form, matching how keys were stored at load time.
            word = WordUtil.CleanMorphedWord(word);

            if (!this.words.TryGetValue(word, out result))
            {
                return new Dictionary<string, QualityRating>();
            }

            Dictionary<string, QualityRating> sorted = new Dictionary<string, QualityRating>();


            foreach (KeyValuePair<string, SynonymInfo> key in result.Synonyms)
            {

                // Synonyms in includedsyns bypass both the quality threshold and the exclusion
                // list.
                if (!includedsyns.Contains(key.Key))
                {
                    if (key.Value.Quality < quality)
                        continue;
                    if (excludedsyns.Contains(key.Key))
                        continue;
                }

                sorted.Add(key.Key, key.Value.Quality);

                max++;
                // The limit counts synonyms in stored order, before sorting, so with OrderBy the
                // highest-rated ones may already have been cut off.
                if (max >= maxresults && maxresults != -1)
                    break;

            }
            if (OrderBy)
            {
                // order by highest rating 
                // create a List and add it
                List<KeyValuePair<String, QualityRating>> myList = new List<KeyValuePair<String, QualityRating>>(sorted);

                // sort
                myList.Sort(
                    delegate(KeyValuePair<string, QualityRating> firstPair,
                    KeyValuePair<string, QualityRating> nextPair)
                    {
                        // Arguments are compared in reverse to sort highest rating first.
                        return nextPair.Value.CompareTo(firstPair.Value);
                    }
                );
                // create a new SCDictionary which will just be the sorted results
                Dictionary<string, QualityRating> ordered = new Dictionary<string, QualityRating>();
                foreach (KeyValuePair<string, QualityRating> pair in myList)
                {
                    ordered.Add(pair.Key, pair.Value);
                }


                return ordered;
            }


            return sorted;
        }


        /// <summary>
        /// Gets the synonyms of the specified word in order of quality
        /// </summary>
        /// <param name="word">The word to get the synonyms for</param>
        /// <returns>A list of synonyms in descending order of perceived quality that is the result of combining all thesauri</returns>
        public Dictionary<string, QualityRating> GetSynonyms(string word, List<string> excludedsyns, int maxresults)
        {
            return GetSynonyms(word, excludedsyns, new List<string>(), maxresults, true, QualityRating.All);
        }

        /// <summary>
        /// Gets the synonyms of the specified word in order of perceived quality
        /// </summary>
        /// <param name="word">The word to get the synonyms for</param>
        /// <param name="maxresults">The maximum number of results to return</param>
        /// <returns>A list of synonyms in descending order of perceived quality</returns>
        public Dictionary<string, QualityRating> GetSynonyms(string word, List<string> excludedsyns, int maxresults, bool OrderBy, QualityRating quality)
        {
            return GetSynonyms(word, excludedsyns, new List<string>(), maxresults, OrderBy, quality);
        }

        /// <summary>
        /// Determines whether the specified synonym exists in the specified word
        /// </summary>
        /// <param name="word">The word to test</param>
        /// <param name="synonym">The synonym to look for</param>
        /// <returns>Whether the synonym exists</returns>
        public bool SynExists(string word, string synonym)
        {
            TalvoDexThesResult res;
            // Unlike the other lookups, the word is not cleaned here, so the caller must pass the
            // stored form.
            if (this.words.TryGetValue(word, out res) == false)
            {
                return false;
            }



            return res.Synonyms.ContainsKey(synonym);
        }

        /// <summary>
        /// Gets the details of a specified syn
        /// </summary>
        /// <param name="word">The word to test</param>
        /// <param name="synonym">The synonym to look for</param>
        /// <param name="existingquality">This synonym's quality as defined by another thesaurus</param>
        /// <returns>Quality of synonym</returns>
        public QualityRating GetSynonymDetails(string word, string synonym, QualityRating existingquality)
        {
            TalvoDexThesResult res;
            word = WordUtil.CleanMorphedWord(word);
            synonym = WordUtil.CleanMorphedWord(synonym);

            if (this.words.TryGetValue(word, out res) == false)
            {

                return existingquality;
            }
            foreach (KeyValuePair<string, SynonymInfo> syn in res.Synonyms)
            {
                // Synonym keys are compared after cleaning, so differently morphed forms match.
                if (WordUtil.CleanMorphedWord(syn.Key) != synonym)
                    continue;

                // The rating from this thesaurus is OR-combined with the rating passed in, not
                // replacing it.
                return existingquality | syn.Value.Quality;
            }
            // When the word exists but the synonym does not, the incoming rating is returned
            // unchanged.
            return existingquality;
        }
        /// <summary>
        /// Gets the details of a specified syn
        /// </summary>
        /// <param name="word">The word to test</param>
        /// <param name="synonym">The synonym to look for</param>
        /// <returns>Quality of synonym</returns>
        public QualityRating GetSynonymDetails(string word, string synonym)
        {
            return GetSynonymDetails(word, synonym, QualityRating.None);
        }
        /// <summary>
        /// Adds a single line as parsed during an initial load
        /// </summary>
        public void AddLineToDict(byte[] line)
        {
            TalvoDexThesResult thisres = new TalvoDexThesResult();
            string thisword;
            List<string> syns = new List<string>();
            List<QualityRating> qualities = new List<QualityRating>();
            List<bool> isselfowned = new List<bool>();
            int pos = 0;

            if (line.Length == 0)
                return;

            int wordlength = line[pos++];


            // Each word and synonym length counts UTF-16 characters, so the text takes twice that
            // many bytes; the word starts right after the length byte.
            thisword = System.Text.UnicodeEncoding.Unicode.GetString(line, 1, wordlength * 2).Trim();
            pos += wordlength * 2;
            // The synonym count is two bytes, high byte first; e.g. 0x01,0x2C gives 300.
            int numsynsbyte = line[pos++] << 8;
            int numsyns = numsynsbyte | line[pos++];
            this.numSyns += numsyns;
            for (int i = 1; i <= numsyns; i++)
            {
                int synlength = line[pos];
                string thissyn = System.Text.UnicodeEncoding.Unicode.GetString(line, pos + 1, synlength * 2);
                pos += (synlength * 2) + 1;
                // The stored byte is the rating shifted down four bits, so a stored 3 becomes
                // rating 48; DictByteLines writes it back with a right shift of four.
                QualityRating thisrating = (QualityRating)(line[pos++] << 4);
                int ownershipflag = line[pos++] & 1;
                bool selfowned;
                if (ownershipflag == 0)
                    selfowned = false;
                else
                    selfowned = true;

                // A synonym is kept when the current user reports new items or when the entry is
                // marked self-owned; all other synonyms are dropped while loading.
                if (((SessionManager.User != null) && (SessionManager.User.ContainsNewItems())) || (selfowned == true))
                {
                    syns.Add(thissyn);
                    qualities.Add(thisrating);
                    isselfowned.Add(selfowned);
                }
            }

            // A word whose synonyms were all filtered out is never added, so it is not in the word
            // list, yet its full count has already been added to numSyns.
            if (syns.Count > 0)
            {
                // only add this word if there were "good" synonyms
                thisres = new TalvoDexThesResult(syns, qualities, isselfowned);
                lock (syncRoot)
                {
                    // The key is the cleaned form of the word and the first entry loaded wins;
                    // later lines for the same cleaned word are ignored.
                    if (!words.ContainsKey(WordUtil.CleanMorphedWord(thisword)))
                        this.words.Add(WordUtil.CleanMorphedWord(thisword), thisres);
                }
            }
        }

        /// <summary>
        /// Adds a single line as parsed during an initial load
        /// </summary>
        public void AddLineToDictASCII(byte[] line)
        {
            TalvoDexThesResult thisres = new TalvoDexThesResult();
            string thisword;
            List<string> syns = new List<string>();
            List<QualityRating> qualities = new List<QualityRating>();
            List<bool> isselfowned = new List<bool>();
            int pos = 0;

            if (line.Length == 0)
                return;

            int wordlength = line[pos++];


            // In the single-byte form each length counts bytes directly, one byte per character.
            thisword = System.Text.Encoding.ASCII.GetString(line, 1, wordlength).Trim();
            pos += wordlength;
            int numsynsbyte = line[pos++] << 8;
            int numsyns = numsynsbyte | line[pos++];
            this.numSyns += numsyns;
            for (int i = 1; i <= numsyns; i++)
            {
                int synlength = line[pos];
                string thissyn = System.Text.Encoding.ASCII.GetString(line, pos + 1, synlength);
                pos += (synlength) + 1;
                QualityRating thisrating = (QualityRating)(line[pos++] << 4);
                int ownershipflag = line[pos++] & 1;
                bool selfowned;
                if (ownershipflag == 0)
                    selfowned = false;
                else
                    selfowned = true;

                if (((SessionManager.User != null) && (SessionManager.User.ContainsNewItems())) || (selfowned == true))
                {
                    syns.Add(thissyn);
                    qualities.Add(thisrating);
                    isselfowned.Add(selfowned);
                }
            }

            if (syns.Count > 0)
            {
                // only add this word if there were "good" synonyms
                thisres = new TalvoDexThesResult(syns, qualities, isselfowned);
                lock (syncRoot)
                {
                    if (!words.ContainsKey(WordUtil.CleanMorphedWord(thisword)))
                        this.words.Add(WordUtil.CleanMorphedWord(thisword), thisres);
                }
            }
        }


        /// <summary>
        /// TalvoDex Thesaurus Binary Serializer
        /// </summary>
        /// <param name="filepath">Path to file to store</param>
        /// <param name="key">encryption key</param>
        /// <param name="IV">encryption vector</param>
        public void StoreThes(string filepath, string key, string IV)
        {
            StreamCallbacks.LineProducer bytedelegate = new StreamCallbacks.LineProducer(DictByteLines);
            // write the file
            StreamCallbacks.SaveFile(filepath, key, IV, bytedelegate);

        }

        /// <summary>
        /// A user-defined delegate for writing out the .sd.db format
        /// </summary>
        /// <returns></returns>
        public IEnumerable<byte[]> DictByteLines()
        {
            // format as follows (#'s are bytes)
            // LENGTH # WORD # NumSyns (2 bytes) # then per synonym: LENGTH # SYN # QUALITY # FLAG ... REPEATS for each WORD in sd. file

            byte[] outstream;
            System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding();
            foreach (KeyValuePair<string, TalvoDexThesResult> res in this.words)
            {
                int diskbyteslength = 0;
                int numsyns = res.Value.Synonyms.Count;
                // The synonym count is capped at 25535 so it fits the two-byte count field written
                // below.
                numsyns = numsyns > 25535 ? 25535 : numsyns;
                // The fixed part is one length byte, the word's UTF-16 bytes and two count bytes,
                // plus one rating byte and one ownership byte per synonym; each synonym later adds
                // its length byte and UTF-16 bytes. E.g. a 4-letter word with one 5-letter synonym
                // takes 8+3+2+11 = 24 bytes.
                int linelengthdisk = res.Key.Length * 2 + 3 + numsyns * 2;
                string[] dictionarysyns = new string[numsyns];
                byte[] dictionarydetails = new byte[numsyns];
                byte[] dictionaryowership = new byte[numsyns];
                int numsynswritten = 0;
                int thissynslength;

                foreach (KeyValuePair<string, SynonymInfo> syn in res.Value.Synonyms)
                {
                    dictionarysyns[numsynswritten] = syn.Key;
                    linelengthdisk += 1 + syn.Key.Length * 2;
                    dictionarydetails[numsynswritten] = Convert.ToByte((int)syn.Value.Quality >> 4);
                    dictionaryowership[numsynswritten] = Convert.ToByte(syn.Value.IsDefault);
                    numsynswritten++;
                    // Stops at the cap so the arrays sized by numsyns are not overrun.
                    if (numsynswritten >= numsyns)
                        break;
                }

                outstream = new byte[linelengthdisk];
                byte wordlength;
                // Convert.ToByte throws for a word longer than 255 characters, since the length
                // must fit one byte.
                wordlength = Convert.ToByte(res.Key.Length);
                outstream[diskbyteslength++] = wordlength;

                enc.GetBytes(res.Key).CopyTo(outstream, diskbyteslength);
                diskbyteslength += res.Key.Length * 2;
                outstream[diskbyteslength++] = (byte)(numsyns >> 8);
                outstream[diskbyteslength++] = (byte)(numsyns);

                for (int i = 0; i < dictionarysyns.Length; i++)
                {
                    thissynslength = dictionarysyns[i].Length;
                    outstream[diskbyteslength++] = Convert.ToByte(thissynslength);
                    enc.GetBytes(dictionarysyns[i]).CopyTo(outstream, diskbyteslength);
                    diskbyteslength += thissynslength * 2;
                    outstream[diskbyteslength++] = dictionarydetails[i];
                    outstream[diskbyteslength++] = dictionaryowership[i];
                }
                yield return outstream;
            }
        }
        #endregion
        #region Thesaurus Routines


        /// <summary>
        /// Updates the weighting of the specified word + synonym. If it doesn't already exist, it is added.
        /// </summary>
        /// <returns></returns>
        public bool UpdateWeighting(string word, string synonym, QualityRating quality)
        {
            bool success = false;
            // The word is used as given without cleaning, so it must already match the stored key.
            if (this.words.ContainsKey(word))
            {


                // word exists, update the weighting
                if (this.words[word].Synonyms.ContainsKey(synonym))
                {
                    // syn exists;
                    this.words[word].Synonyms[synonym].Quality = quality;

                }
                else
                {
                    // word exists, syn does not;
                    this.words[word].AddSynonym(synonym, quality, false);
                    success = true;
                }
            }
            else
            {
                // word does not exist yet
                this.words[word] = new TalvoDexThesResult(synonym, quality, false);
                success = true;

            }
            return success;
        }

        
        #endregion
    }
}
