using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using TalvoDex.Support;


namespace TalvoDex.Thesaurus
{
    /// <summary>Root XML object</summary>
    [XmlRoot("ServerInfo")]
    public sealed class ServerInfo
    {
        /// <summary>
        /// Upper limit of stored commands, to keep memory use in check
        /// </summary>
        private const int _kMaxCommands = 50000;

        /// <summary>Path to the file that this will write itself to</summary>
        private string _sSummaryFilepath;
        /// <summary>List of commands issued since last upload</summary>
        private List<NewWord> _ccNewWords = new List<NewWord>();
        ///<summary>Intersynchronizaiton lock object</summary>
        private object _osCommandLock = new object();

        /// <summary>Default constructor</summary>
        public ServerInfo() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filepath">Path to the database summary file</param>
        /// <param name="key">Encryption key to decrypt the file</param>
        /// <param name="IV">Encryption Initialization Vector (IV) used to decrypt the file</param>
        public ServerInfo(string filepath, string key, string IV)
        {
            //file reading delegate
            StreamCallbacks.LineHandler reader = new StreamCallbacks.LineHandler(this.ReadLineToList);

            //read in the raw bytes
            if (StreamCallbacks.LoadFile(filepath, key, IV, reader))
                _sSummaryFilepath = filepath;
            //the summary file could not be read, so delete it
            else if (File.Exists(filepath))
                File.Delete(filepath);
        }

        /// <summary>Information about the user</summary>
        [XmlElement("User")]
        public UserInfo UserInfo
        {
            // Always returns the shared singleton; the setter ignores deserialized values.
            get { return UserInfo.Instance; }
            set
            {
            }
        }
        /// <summary>List of locally issued commands</summary>
        [XmlElement("Command")]
        public List<NewWord> NewWords
        {
            // The setter ignores its value, so XmlSerializer fills this list through the getter.
            get { return _ccNewWords; }
            set
            {
            }
        }

        /// <summary>
        /// Add a command to the list of issued commands
        /// </summary>
        /// <param name="word">Word on which the command was issued</param>
        /// <param name="synonym">Synonym to use with the word</param>
        /// <param name="command">Command issued on the synonym</param>
        public void AddCommand(string word, string synonym, ServerCommand command)
        {
            // Wraps the single synonym so both overloads share one code path.
            List<string> cSyns = new List<string>();
            cSyns.Add(synonym);

            // Duplicate-check and size-limit rules come from the list overload.
            AddCommand(word, cSyns, command);
        }
        /// <summary>
        /// Add one or more commands to the list of issued commands
        /// </summary>
        /// <param name="word">Word on which the command was issued</param>
        /// <param name="synonyms">List of synonyms to use with the word</param>
        /// <param name="command">Command issued on the synonym</param>
        public void AddCommand(string word, List<string> synonyms, ServerCommand command)
        {
            //no current word/synonym entries
            if (command == ServerCommand.NonWord)
            {
                //all just non-words
                foreach (string sSyn in synonyms)
                {
                    // do not allow too many commands to fill the memory buffer
                    if (_ccNewWords.Count < _kMaxCommands)
                        _ccNewWords.Add(new NewWord(word, sSyn, 1, false, false));
                }
                // NonWord entries are always appended, never merged with existing ones, so
                // duplicates can accumulate up to the limit.
                return;
            }
            //if there are existing commands

            //for each new synonym
            foreach (string sSyn in synonyms)
            {
                bool bMatched = false;
                //look for a matching synonym
                foreach (NewWord ccCmd in _ccNewWords)
                {
                    //if there is a match, we are done with this synonym
                    if ((ccCmd.Word == word) &&
                        (ccCmd.Synonym == sSyn))
                    {
                        // Updates the existing entry in place; an unknown command leaves it
                        // unchanged.
                        switch (command)
                        {
                            case ServerCommand.FavWord:
                                ccCmd.MadeFav = true;
                                break;
                            case ServerCommand.UnFavWord:
                                ccCmd.MadeFav = false;
                                break;
                            case ServerCommand.HateWord:
                                ccCmd.MadeHated = true;
                                break;
                            case ServerCommand.UnHateWord:
                                ccCmd.MadeHated = false;
                                break;
                            case ServerCommand.UseWord:
                                ccCmd.AddUse();
                                break;
                        }
                        // The next synonym in the list is processed after the matched one.
                        bMatched = true;
                        break;
                    }
                }
                //if no match, add a command
                if (!bMatched && _ccNewWords.Count < _kMaxCommands)
                {
                    // New entries start at 0 uses except UseWord, which starts at 1; unlisted
                    // commands add nothing.
                    switch (command)
                    {
                        case ServerCommand.FavWord:
                            _ccNewWords.Add(new NewWord(word, sSyn, 0, true, false));
                            break;
                        case ServerCommand.UnFavWord:
                            _ccNewWords.Add(new NewWord(word, sSyn, 0, false, false));
                            break;
                        case ServerCommand.HateWord:
                            _ccNewWords.Add(new NewWord(word, sSyn, 0, false, true));
                            break;
                        case ServerCommand.UnHateWord:
                            _ccNewWords.Add(new NewWord(word, sSyn, 0, false, false));
                            break;
                        case ServerCommand.UseWord:
                            _ccNewWords.Add(new NewWord(word, sSyn, 1, false, false));
                            break;
                    }
                }
            }
        }

        /// <summary>Clears all of the locally issued commands</summary>
        public void UploadSuccess()
        {
            // The list is cleared without taking the command lock.
            _ccNewWords.Clear();
            //delete the summary file if it is local
            if (File.Exists(_sSummaryFilepath))
                File.Delete(_sSummaryFilepath);
        }

        /// <summary>
        /// Writes all of the commands to a file
        /// </summary>
        /// <param name="filepath">Output path</param>
        /// <param name="key">Encryption key for the output file</param>
        /// <param name="IV">Encryption Initialization Vector (IV) used to encrypt the output file</param>
        /// <returns>True/False if file is written correctly</returns>
        public bool WriteCommands(string filepath, string key, string IV)
        {
            // With no commands no file is written, which counts as success.
            bool retVal = false;
            //don't actually create the file if there are no commands to write
            if (_ccNewWords.Count > 0)
            {
                //save to a local file
                StreamCallbacks.LineProducer writer = new StreamCallbacks.LineProducer(CommandByteLine);
                lock (_osCommandLock)
                {
                    // The lock covers only the write, not AddCommand, so entries added
                    // concurrently can break the enumeration.
                    retVal = StreamCallbacks.SaveFile(filepath, key, IV, writer);
                }
            }
            else
                retVal = true;

            return retVal;
        }

        /// <summary>
        /// Generator for command information
        /// </summary>
        /// <returns>Blocks of bytes representing each command</returns>
        public IEnumerable<byte[]> CommandByteLine()
        {
            // ASCII encoding maps non-ASCII characters to '?', keeping one byte per character so
            // lengths stay consistent.
            ASCIIEncoding encoding = new ASCIIEncoding();
            //for each command
            foreach (NewWord currentWord in _ccNewWords)
            {
                //get the length of the line
                int wordByteCount = currentWord.Word.Length;
                // Lengths are stored in one byte each; Convert.ToByte throws OverflowException for
                // text longer than 255 characters.
                int synonymByteCount = currentWord.Synonym.Length;
                // Seven fixed bytes: two length bytes, four use-count bytes and one flag byte.
                Int32 iLastBytes = 7;
                // Example: "big" and "large" give 3 + 5 + 7 = 15 bytes.
                int lineLength = wordByteCount + synonymByteCount + iLastBytes;

                // Layout: [wordLen][word][synLen][syn][uses, 4 bytes big-endian][flags].
                byte[] lineBuffer = new byte[lineLength];
                //each text is preceded by its length
                lineBuffer[0] = Convert.ToByte(wordByteCount);
                // The synonym length sits directly after the word bytes, e.g. index 4 when the
                // word is 3 characters.
                lineBuffer[wordByteCount + 1] = Convert.ToByte(synonymByteCount);
                //copy out the "word"
                Buffer.BlockCopy(encoding.GetBytes(currentWord.Word), 0, lineBuffer, 1, wordByteCount);
                //copy out the "synonym"
                Buffer.BlockCopy(encoding.GetBytes(currentWord.Synonym), 0, lineBuffer, wordByteCount + 2, synonymByteCount);

                //add the uses
                lineBuffer[lineLength - 5] = (byte)(currentWord.AddedUses >> 24);
                // Uses are written most significant byte first; ReadLineToList reads them in the
                // same order.
                lineBuffer[lineLength - 4] = (byte)(currentWord.AddedUses >> 16);
                // A use count of 300 gives bytes 0, 0, 1, 44.
                lineBuffer[lineLength - 3] = (byte)(currentWord.AddedUses >> 8);
                // The low byte lands just before the flag byte.
                lineBuffer[lineLength - 2] = (byte)currentWord.AddedUses;

                //last is fav/hate
                lineBuffer[lineLength - 1] =
                        (byte)
                            (
                            (Convert.ToByte(currentWord.MadeFav)) |
                            ((Convert.ToByte(currentWord.MadeHated)) << 1)
                        );

                //yield line
                yield return lineBuffer;
            }
        }

        /// <summary> Parse raw bytes into data object</summary>
        /// <param name="line">Bytes from file</param>
        public void ReadLineToList(byte[] line)
        {
            //parse the line to fill a summary line
            int j = 0;
            // Empty lines are skipped; a truncated line throws when indexed.
            if (line.Length == 0)
                return;

            //first word length
            int i = line[j++];
            // Reads must mirror CommandByteLine's layout exactly: length byte, then that many
            // ASCII bytes.
            string key = Encoding.ASCII.GetString(line, j, i);
            j += i;
            // The synonym length follows directly after the word text.
            int k = line[j++];
            string synonym = Encoding.ASCII.GetString(line, j, k);
            j += k;
            // Big-endian reassembly of the four use-count bytes.
            uint addeduses =
                    ((((uint)line[j++]) << 24)
                    | (((uint)line[j++]) << 16)
                    | (((uint)line[j++]) << 8)
                    | (((uint)line[j++])));

            bool MadeFav;
            // Bit 0 is the favourite flag.
            if ((line[j] & 1) == 1)
                MadeFav = true;
            else
                MadeFav = false;
            bool MadeHat;
            // Bit 1 is the hated flag; both flags come from the same byte, and j advances only
            // here.
            if ((line[j++] & 2) == 2)
                MadeHat = true;
            else
                MadeHat = false;

            // Appends through NewWords, so loaded entries share the list used by AddCommand.
            NewWords.Add(new NewWord(key, synonym, addeduses, MadeFav, MadeHat));
        }



    }

    /// <summary>Information about a command issued locally</summary>
    public sealed class NewWord
    {
        /// <summary>
        /// One locally recorded choice for a word and synonym pair, with use count and flags.
        /// </summary>
        private string _strWord;
        private string _strSynonym;
        private uint _iAddedUses;
        private bool _bMadeFav;
        private bool _bMadeHated;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public NewWord() { }
        public NewWord(string word, string synonym, uint addeduses, bool madefav, bool madehated)
        {
            _strWord = word;
            _strSynonym = synonym;
            _iAddedUses = addeduses;
            _bMadeFav = madefav;
            _bMadeHated = madehated;
        }

        [XmlAttribute("word")]
        public string Word
        {
            get { return _strWord; }
            // The setter ignores its value, so deserialized values are dropped; only the
            // constructor sets these.
            set { }
        }
        [XmlAttribute("synonym")]
        public string Synonym
        {
            get { return _strSynonym; }
            set { }
        }
        [XmlAttribute("uses")]
        public uint AddedUses
        {
            get { return _iAddedUses; }
            set { }
        }
        [XmlAttribute("fav")]
        public bool MadeFav
        {
            get { return _bMadeFav; }
            set { _bMadeFav = value; }
        }
        [XmlAttribute("hated")]
        public bool MadeHated
        {
            get { return _bMadeHated; }
            set { _bMadeHated = value; }
        }

        public void AddUse()
        {
            // The count stops at uint.MaxValue instead of wrapping to 0.
            if (_iAddedUses < uint.MaxValue)
                _iAddedUses++;
        }
    }

    /// <summary>Update information returned from the server</summary>
    [XmlRoot("ServerUpdate")]
    public sealed class ServerUpdate
    {
        private List<UpdateCommand> _cCommands = new List<UpdateCommand>();

        public ServerUpdate() { }
        public ServerUpdate(List<UpdateCommand> commands)
        {
            // Keeps the passed list itself, so later changes to it are seen here.
            _cCommands = commands;
        }

        [XmlElement("Command")]
        public List<UpdateCommand> Commands
        {
            get { return _cCommands; }
            // Copies items into the existing list; assigning null throws.
            set
            {
                //clear the current command list
                this._cCommands.Clear();
                //copy over the returned commands
                foreach (UpdateCommand v in value)
                    this._cCommands.Add(v);
            }
        }
    }
    /// <summary>Server-instantiated commands used for updating</summary>
    public sealed class UpdateCommand
    {
        private string _strWord;
        /// <summary>
        /// Starts empty so the Synonyms setter can clear and refill it.
        /// </summary>
        private List<ServerSyn> _cSynonyms = new List<ServerSyn>();

        public UpdateCommand() { }
        public UpdateCommand(string word, List<ServerSyn> synonyms)
        {
            _strWord = word;
            _cSynonyms = synonyms;
        }

        [XmlAttribute("word")]
        public string Word
        {
            get { return _strWord; }
            set { _strWord = value; }
        }
        [XmlElement("synonym")]
        public List<ServerSyn> Synonyms
        {
            get { return _cSynonyms; }
            // Copies into the existing list; a null value throws.
            set
            {
                //clear current list
                _cSynonyms.Clear();
                //copy returned objects
                foreach (ServerSyn v in value)
                    this._cSynonyms.Add(v);
            }
        }
    }
    /// <summary>Server-instantiated synonyms used for updating</summary>
    public sealed class ServerSyn
    {
        private string _strSynonym;
        /// <summary>
        /// Weighting is stored exactly as the server sends it.
        /// </summary>
        private int _iWeighting;

        public ServerSyn() { }
        public ServerSyn(string synonym, int weighting)
        {
            _strSynonym = synonym;
            _iWeighting = weighting;
        }

        [XmlAttribute("syn")]
        public string Syn
        {
            get { return _strSynonym; }
            set { _strSynonym = value; }
        }
        [XmlAttribute("weighting")]
        public int Weighting
        {
            get { return _iWeighting; }
            set { _iWeighting = value; }
        }
    }

    /// <summary>
    /// Result of a server call; NumUpdates is null when no count was returned.
    /// </summary>
    public struct ServerResponse
    {
        public ServerResult Result;
        /// <summary>
        /// Nullable so a missing count differs from zero updates.
        /// </summary>
        public int? NumUpdates;

        public ServerResponse(ServerResult result, int? numupdates)
        {
            Result = result;
            NumUpdates = numupdates;
        }
    }

    /// <summary>
    /// Update availability as reported by the server.
    /// </summary>
    public struct NewVersionInfo
    {
        public bool NewVersionAvail;
        /// <summary>
        /// Required is stored separately from availability.
        /// </summary>
        public bool NewVersionRequired;
        public string VersionString;
        public string URL;

        public NewVersionInfo(bool newversion, bool newversionreq, string versionstring, string url)
        {
            NewVersionAvail = newversion;
            NewVersionRequired = newversionreq;
            VersionString = versionstring;
            URL = url;
        }
    }
}
