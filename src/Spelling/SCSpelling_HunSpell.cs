using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using TalvoDex.Support;

namespace TalvoDex.Spelling
{
	/// <summary>
	/// Loading of HunSpell dictionary files (.aff and .dic), the user word lists and the spelling suggestions.
	/// </summary>
	public static partial class SCSpelling
	{
		#region Events
		private static SpellCheckChangedEventHandler SpellCheckChangedEvent;
		/// <summary>
		/// This event will occur anytime the ignore lists are changed (manually by the User or programmatically).
		/// </summary>
		public static event SpellCheckChangedEventHandler SpellCheckChanged
		{
			add { SpellCheckChangedEvent += value; }
			remove { SpellCheckChangedEvent -= value; }
		}
		#endregion
		
		#region Main HunSpell Database
		private static Dictionary<string, WordStatus> _dictionary = null;
		private static Dictionary<AffixKind, object> _affix = null;

		/// <summary>
		/// Loads the default HunSpell affix and dictionary files from the application folder.
		/// </summary>
		public static void LoadHunspellDatabase()
		{
			// Resource strings are appended straight to StartupPath, so they must carry their own
			// leading separator.
			string affFile = Application.StartupPath + ResourceStrings.GetLocalizedString(60273);
			string dicFile = Application.StartupPath + ResourceStrings.GetLocalizedString(60294);

			SCSpelling.LoadHunspellDatabase(affFile, dicFile);
		}

		/// <summary>
		/// Loads the specified HunSpell dictionary files followed by the User Dictionary.
		/// If the load fails, the dictionary and affix data are cleared.
		/// </summary>
		/// <param name="affFile">The affix file.</param>
		/// <param name="dicFile">The dictionary file.</param>
		public static void LoadHunspellDatabase(string affFile, string dicFile)
		{
			// Any exception in any step leaves both tables null, which the suggestion code treats
			// as nothing loaded.
			try
			{
				LoadAffix(affFile);
				LoadDictionary(dicFile);
				LoadUserDictionary();
			}
			catch
			{
				_dictionary = null;
				_affix = null;
			}
		}

		private static void LoadAffix(string affFile)
		{
			_affix = new Dictionary<AffixKind, object>();
			_affix.Add(AffixKind.Replacements, new Dictionary<string, string>());
			_affix.Add(AffixKind.CompoundFlags, new List<string>());
			_affix.Add(AffixKind.SuffixRules, new List<AffixRule>());
			_affix.Add(AffixKind.PrefixTable, new Dictionary<char, AffixGroup>());
			_affix.Add(AffixKind.SuffixTable, new Dictionary<char, AffixGroup>());

			using (StreamReader affixReader = File.OpenText(affFile))
			{
				string line;

				while ((line = affixReader.ReadLine()) != null)
				{
					// Repeated spaces are dropped, so columns are counted by token, not position.
					string[] pieces = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					// Lines with fewer than two tokens, blank lines included, are ignored.
					if (pieces.Length <= 1)
						continue;

					string keyword = pieces[0].ToUpper();
					if (keyword == ResourceStrings.GetLocalizedString(60315))
					{
						continue;
					}
					else if (keyword == ResourceStrings.GetLocalizedString(60318))
					{
						((List<string>)_affix[AffixKind.CompoundFlags]).Add(pieces[1]);
					}
					else if (keyword == ResourceStrings.GetLocalizedString(60343))
					{
						Dictionary<char, AffixGroup> prefixes = (Dictionary<char, AffixGroup>)_affix[AffixKind.PrefixTable];
						// The first line seen for a flag creates the group header; later lines
						// with the same flag add rules to it.
						if (prefixes.ContainsKey(pieces[1][0]))
						{
							// A rule line needs flag, condition, strip and append; shorter lines
							// are skipped.
							if (pieces.Length <= 4)
								continue;
							AffixGroup group = prefixes[pieces[1][0]];
							// AffixGroup is a struct but Rules is a shared List, so adding through
							// the copy updates the stored group.
							group.Rules.Add(new AffixEntry(pieces[2][0], pieces[3], pieces[4]));
						}
						else
						{
							// A header needs the combinable column; without it no group is made
							// and later rules for that flag create a header instead.
							if (pieces.Length <= 2)
								continue;
							prefixes.Add(pieces[1][0],
								new AffixGroup(pieces[2].ToUpper() == ResourceStrings.GetLocalizedString(60364), new List<AffixEntry>()));
						}
					}
					else if (keyword == ResourceStrings.GetLocalizedString(60350))
					{
						Dictionary<char, AffixGroup> suffixes = (Dictionary<char, AffixGroup>)_affix[AffixKind.SuffixTable];
						if (suffixes.ContainsKey(pieces[1][0]))
						{
							if (pieces.Length <= 4)
								continue;
							AffixGroup group = suffixes[pieces[1][0]];
							group.Rules.Add(new AffixEntry(pieces[2][0], pieces[3], pieces[4]));
						}
						else
						{
							if (pieces.Length <= 2)
								continue;
							suffixes.Add(pieces[1][0],
								new AffixGroup(pieces[2].ToUpper() == ResourceStrings.GetLocalizedString(60364), new List<AffixEntry>()));
						}
					}
					else if (keyword == ResourceStrings.GetLocalizedString(60357))
					{
						// Pattern and replacement both required.
						if (pieces.Length <= 2)
							continue;
						((List<AffixRule>)_affix[AffixKind.SuffixRules]).Add(new AffixRule(pieces[1], pieces[2]));
					}
					else
					{
						((Dictionary<string, string>)_affix[AffixKind.Replacements])[pieces[0].ToUpper()] = pieces[1];
					}
				}
			}
		}

		private static void LoadDictionary(string dicFile)
		{
			// Without affix tables the dictionary stays as it was.
			if (_affix == null) return;	// LoadAffix must be called first

			_dictionary = new Dictionary<string, WordStatus>();
			using (StreamReader dictReader = File.OpenText(dicFile))
			{
				// First line of the .dic file is taken as a header, not a word.
				dictReader.ReadLine();	// The first line is skipped
				string word;
				while ((word = dictReader.ReadLine()) != null)
				{
					// Words are "stem/flags"; a line without '/' has no flags.
					string[] pieces = word.Split(new char[] { '/' });
					string stem = pieces[0];
					string flags = ResourceStrings.GetLocalizedString(53523);
					if (pieces.Length > 1)
						flags += pieces[1];
					// A later line with the same stem overwrites the status.
					_dictionary[stem] = (flags.Contains(ResourceStrings.GetLocalizedString(60367)) ? WordStatus.Correct : WordStatus.Unknown);

					foreach (char flag in flags)
					{
						if (flag == '.') continue;
						// Flags that are not suffix groups are ignored here; prefix flags are
						// handled in AddPrefixForms.
						if (!((Dictionary<char, AffixGroup>)_affix[AffixKind.SuffixTable]).ContainsKey(flag)) continue;
						AffixGroup group = ((Dictionary<char, AffixGroup>)_affix[AffixKind.SuffixTable])[flag];
						// Combinable groups also get prefix rules applied to each generated suffix
						// form.
						bool combinable = group.Combinable;
						foreach (AffixEntry entry in group.Rules)
						{
							if (entry.Append == ResourceStrings.GetLocalizedString(53523)
								|| stem.EndsWith(entry.Append + ResourceStrings.GetLocalizedString(60370)))
							{
								StringBuilder check = new StringBuilder(stem, MAX_WORD_LEN);
								// A condition of '0' means none; otherwise one trailing character
								// equal to it is removed before the strip text is appended.
								if (entry.Condition != '0' && stem.EndsWith(entry.Condition.ToString()))
								{
									check.Length = check.Length - 1;
								}

								check.Append(entry.Strip);
								_dictionary[check.ToString()] = (flags.Contains(ResourceStrings.GetLocalizedString(60367)) ? WordStatus.Correct : WordStatus.Unknown);
								if (combinable)
								{
									AddPrefixForms(check.ToString(), flags);
								}
							}
						}
					}

					// Prefixes are also applied to the bare stem, whether or not any suffix
					// matched.
					AddPrefixForms(stem, flags);
				}
			}
		}

		/// <summary>
		/// Applies every prefix rule named in flags to one stem and marks each result with the same
		/// status as the stem.
		/// </summary>
		private static void AddPrefixForms(string stem, string flags)
		{
			foreach (char flag in flags)
			{
				if (flag == '.') continue;
				if (!((Dictionary<char, AffixGroup>)_affix[AffixKind.PrefixTable]).ContainsKey(flag)) continue;
				AffixGroup group = ((Dictionary<char, AffixGroup>)_affix[AffixKind.PrefixTable])[flag];
				foreach (AffixEntry entry in group.Rules)
				{
					if (entry.Append == ResourceStrings.GetLocalizedString(53523)
						|| stem.StartsWith(ResourceStrings.GetLocalizedString(60373) + entry.Append))
					{
						StringBuilder check = new StringBuilder(stem, MAX_WORD_LEN);
						// Mirrors the suffix case: drop one leading character matching the
						// condition, then insert strip in front.
						if (entry.Condition != '0' && stem.StartsWith(entry.Condition.ToString()))
						{
							check.Remove(0, 1);
						}

						check.Insert(0, entry.Strip);
						_dictionary[check.ToString()] = (flags.Contains(ResourceStrings.GetLocalizedString(60367)) ? WordStatus.Correct : WordStatus.Unknown);
					}
				}
			}
		}

		private static void LoadUserDictionary()
		{
			// Runs after LoadDictionary. A user word that the dictionary holds keeps its status, as
			// AddToUserDictionary refuses such words, so that clearing the user words leaves it.
			if (_userDictionary == null) return;

			foreach (string term in _userDictionary)
				if (!_dictionary.ContainsKey(term))
					_dictionary[term] = WordStatus.Incorrect;
		}
		#endregion

		#region Ignore Word Lists
		/// <summary>
		/// Gets or sets whether words containing digits should be skipped by the spell checker.
		/// Changing the value raises the SpellCheckChanged event.
		/// </summary>
		public static bool IgnoreWordsWithDigits
		{
			get { return _ignoreWordsWithDigits; }
			set 
			{ 
				// Event fires only on an actual change, not on every assignment.
				bool change = (value != _ignoreWordsWithDigits);
				_ignoreWordsWithDigits = value;

				if (change == true && SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());
			}
		}
		private static bool _ignoreWordsWithDigits = false;


		/// <summary>
		/// Gets or sets whether words in all uppercase should be skipped by the spell checker.
		/// Changing the value raises the SpellCheckChanged event.
		/// </summary>
		public static bool IgnoreWordsInUppercase
		{
			get { return _ignoreWordsInUppercase; }
			set 
			{
				bool change = (value != _ignoreWordsInUppercase);
				_ignoreWordsInUppercase = value;

				if (change == true && SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());
			}
		}
		private static bool _ignoreWordsInUppercase = false;

		/// <summary>
		/// The User Dictionary is a list of words that the User has approved as valid.
		/// </summary>
		public static List<string> UserDictionary
		{
			get { return _userDictionary; }
			set { _userDictionary = value; }
		}
		private static List<string> _userDictionary = null;

		/// <summary>
		/// Adds a new word to the User Dictionary, allowing it to be considered as a valid word for future Spell-Checks.
		/// </summary>
		/// <param name="word">The word to added to the User Dictionary.</param>
		/// <returns>True if added, false if the word is a duplicate or no dictionary is loaded.</returns>
		public static bool AddToUserDictionary(string word)
		{
			if (_userDictionary == null)
				_userDictionary = new List<string>();

			// Words already in the main dictionary are refused, so Incorrect entries are always
			// user words and ClearUserDictionary can remove them by status.
			if (_dictionary != null && !_userDictionary.Contains(word) && !_dictionary.ContainsKey(word))
			{
				_userDictionary.Add(word);
				_dictionary[word] = WordStatus.Incorrect;

				if (SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());

				return true;	// Word was added
			}
			return false;	// Word is a duplicate
		}

		/// <summary>
		/// Removes a word from the User Dictionary.
		/// </summary>
		/// <param name="word">The word to remove from the User Dictionary.</param>
		/// <returns>True if removed, false if word was not in the list.</returns>
		public static bool RemoveFromUserDictionary(string word)
		{
			if (_userDictionary == null) return false;

			// Short-circuit order matters: the user list entry is removed first, so false can be
			// returned even when the word left the list.
			if (_userDictionary.Remove(word) && _dictionary != null && _dictionary.ContainsKey(word) && _dictionary[word] == WordStatus.Incorrect && _dictionary.Remove(word))
			{
				if (SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());

				return true;
			}

			return false;
		}

		/// <summary>
		/// Deletes the entire contents of the User Dictionary.
		/// </summary>
		public static void ClearUserDictionary()
		{
			if (_userDictionary == null) return;

			_userDictionary.Clear();
			if (_dictionary != null)
			{
				List<string> userWords = new List<string>();
				// Keys are collected first because a Dictionary cannot be changed while it is
				// enumerated.
				foreach (KeyValuePair<string, WordStatus> pair in _dictionary)
					if (pair.Value == WordStatus.Incorrect)
						userWords.Add(pair.Key);
				foreach (string userWord in userWords)
					_dictionary.Remove(userWord);

				if (SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());
			}
		}

		/// <summary>
		/// The Ignore List is a list of words that the spell checker should skip. 
		/// </summary>
		public static List<string> IgnoreList
		{
			get { return _ignoreWordList; }
			set { _ignoreWordList = value; }
		}
		private static List<string> _ignoreWordList = null;

		/// <summary>
		/// Add a word or words to the IgnoreList, which signals everytime the Spell Checker comes
		/// across a word that matches this entry, it should ignore it.
		/// </summary>
		/// <param name="word">Single word or group of words to ignore during SpellChecking.</param>
		/// <returns>True if the list does not already contain the string.</returns>
		public static bool AddToIgnoreList(string word)
		{
			if (_ignoreWordList == null)
				_ignoreWordList = new List<string>();

			if (!_ignoreWordList.Contains(word))
			{
				_ignoreWordList.Add(word);

				if (SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());

				return true;	// Word was added
			}
			return false;	// Word is a duplicate
		}

		/// <summary>
		/// Remove a word or multi-word string from the Ignore list.
		/// </summary>
		/// <param name="word">Word or multi-word string to removed from the Ignore List.</param>
		/// <returns>True if the string was found and removed from the Ignore list, false if not found on the list.</returns>
		public static bool RemoveFromIgnoreList(string word)
		{
			if (_ignoreWordList == null)
				return false;

			if (_ignoreWordList.Remove(word))
			{
				if (SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());

				return true;
			}

			return false;
		}

		/// <summary>
		/// Clear the entire Ignore List.
		/// </summary>
		public static void ClearIgnoreList()
		{
			if (_ignoreWordList == null)
				return;

			_ignoreWordList.Clear();

			if (SpellCheckChangedEvent != null)
				SpellCheckChangedEvent(null, new EventArgs());
		}
		#endregion

		#region Suggestions and Spell-Checker Behavior
		/// <summary>
		/// Gets or sets whether words flagged as bad words may be offered as suggestions.
		/// Changing the value raises the SpellCheckChanged event.
		/// </summary>
		public static bool AllowSwearWordSuggestions
		{
			get { return _allowSwearWordSuggestions; }
			set 
			{	
				bool change = (value != _allowSwearWordSuggestions);
				_allowSwearWordSuggestions = value; 

				if (change == true && SpellCheckChangedEvent != null)
					SpellCheckChangedEvent(null, new EventArgs());
			}
		}
		private static bool _allowSwearWordSuggestions = false;

		/// <summary>
		/// Checks one word against the Ignore List and the ignore options, then the loaded dictionary
		/// (User Dictionary words included).
		/// </summary>
		/// <param name="word">A single word.</param>
		/// <returns>True if the word is spelled correctly or is not to be checked; false if it is unknown.</returns>
		public static bool IsValid(string word)
		{
			// With no dictionary loaded nothing can be judged, so no word is reported.
			if (_dictionary == null || word == null)
				return true;

			bool hasLetter = false;
			bool hasDigit = false;
			foreach (char c in word)
			{
				if (Char.IsLetter(c))
					hasLetter = true;
				else if (Char.IsDigit(c))
					hasDigit = true;
			}
			// Numbers, punctuation and empty strings are not words.
			if (!hasLetter)
				return true;
			if (_ignoreWordsWithDigits && hasDigit)
				return true;
			if (_ignoreWordsInUppercase && word.ToUpper() == word)
				return true;
			if (_ignoreWordList != null && _ignoreWordList.Contains(word))
				return true;

			// Every status counts: Unknown and Correct are dictionary words, Incorrect the User
			// Dictionary.
			if (_dictionary.ContainsKey(word))
				return true;

			// Case is not held against a word written in lower case, capitalised or all caps: the
			// editor's highlighting passes every word lower-cased ("i", "paris"), and a sentence
			// start or a heading capitalises dictionary words ("Table", "TABLE").
			string lower = word.ToLower();
			string capitalised = word.Substring(0, 1).ToUpper() + lower.Substring(1);
			if (word == lower || word == capitalised || word == word.ToUpper())
			{
				if (_dictionary.ContainsKey(lower) || _dictionary.ContainsKey(capitalised))
					return true;
			}
			return false;
		}

		/// <summary>
		/// This function is called to obtain one or more valid spelling suggestions for the given word.
		/// </summary>
		/// <param name="word">A misspelled word.</param>
		/// <returns>A list of options for a given word. May be empty, or null if the word is valid or empty.</returns>
		public static List<string> SuggestSpelling(string word)
		{
			SpellCheckOptions options = SpellCheckOptions.LooseSuggestions;
			if (_allowSwearWordSuggestions == true)
				options |= SpellCheckOptions.ShowBadWords;

			return SuggestSpelling(word, options);
		}

		/// <summary>
		/// This function is called to obtain one or more valid spelling suggestions for the given word.
		/// </summary>
		/// <param name="word">A misspelled word.</param>
		/// <param name="spellOptions">Customization for how the suggestions should be formatted.</param>
		/// <returns>A list of options for a given word. May be empty, or null if the word is valid or empty.</returns>
		public static List<string> SuggestSpelling(string word, SpellCheckOptions spellOptions)
		{
			// word.Length is only checked after IsValid, so IsValid receives empty strings too.
			if (SCSpelling.IsValid(word) || word.Length == 0)
				return null;	// Nothing to suggest

			// First, generate the candidate words
			Dictionary<string, bool> candidates = new Dictionary<string, bool>();
			// Value true marks candidates from costlier edits; they are dropped once
			// MAX_SUGGESTIONS is reached unless DontLimitResultSet is set.
			SuggestSpelling_Gen(word, candidates, ((spellOptions & SpellCheckOptions.LooseSuggestions) == SpellCheckOptions.LooseSuggestions));

			// Next, keep only the valid candidates, matching the casing of the misspelled word
			List<string> suggestions = new List<string>();
			foreach (KeyValuePair<string, bool> pair in candidates)
			{
				string suggest;
				// Candidates with an upper second letter, like "THe", are lowered when the typed
				// word is not all caps.
				if (pair.Key.Length > 1 && Char.IsUpper(pair.Key[1])
					&& (Char.IsLower(word[0]) || (Char.IsUpper(word[0]) && word.ToUpper() != word)))
				{
					suggest = pair.Key.ToLower();
				}
				else if (pair.Key.Length > 2 && word.ToUpper() == word)
				{
					suggest = pair.Key.ToUpper();
				}
				else
				{
					suggest = pair.Key;
				}

				if (pair.Value && suggestions.Count >= MAX_SUGGESTIONS && (spellOptions & SpellCheckOptions.DontLimitResultSet) != SpellCheckOptions.DontLimitResultSet)
					continue;
				if (!SCSpelling.IsValid(suggest))
					continue;
				// Without ShowBadWords, a candidate is kept only if it or its lower-case form maps
				// to a status other than Correct.
				if ((spellOptions & SpellCheckOptions.ShowBadWords) != SpellCheckOptions.ShowBadWords
					&& !(_dictionary.ContainsKey(suggest) && _dictionary[suggest] != WordStatus.Correct)
					&& !(_dictionary.ContainsKey(suggest.ToLower()) && _dictionary[suggest.ToLower()] != WordStatus.Correct))
					continue;
				
				// Skips a suggestion already kept, as it is or in lower case; duplicates differing
				// otherwise in case can still get through.
				if (suggestions.Contains(suggest.ToLower()) != true && suggestions.Contains(suggest) != true)
					suggestions.Add(suggest);
			}

			if (suggestions.Count < MAX_SUGGESTIONS || (spellOptions & SpellCheckOptions.DontLimitResultSet) == SpellCheckOptions.DontLimitResultSet)
			{
				// Splits keep at least one character on each side; "abc" tries "a|bc" and "ab|c".
				for (int i = 1; i < word.Length; i++)
				{	// It's a compound word, try it in some different combinations
					// Split results skip the limit and filters above, so the list may exceed
					// MAX_SUGGESTIONS.
					if (SCSpelling.IsValid(word.Substring(0, i)) && SCSpelling.IsValid(word.Substring(i)))
						suggestions.Add(word.Substring(0, i) + ResourceStrings.GetLocalizedString(38721) + word.Substring(i));
				}
			}

			return suggestions;
		}

		private static void SuggestSpelling_Gen(string word, Dictionary<string, bool> candidates, bool loose)
		{
			string tryLetters = null;
			// One Replacements entry holds the letters tried for insertions and substitutions;
			// without it those steps are skipped.
			if (_affix != null && ((Dictionary<string, string>)_affix[AffixKind.Replacements]).ContainsKey(ResourceStrings.GetLocalizedString(60376)))
				tryLetters = ((Dictionary<string, string>)_affix[AffixKind.Replacements])[ResourceStrings.GetLocalizedString(60376)];

			// Wrong upper/lower case usage
			if (Char.IsLower(word[0]))
				candidates[Char.ToUpper(word[0]) + word.Substring(1)] = false;
			if (word != word.ToUpper())
				candidates[word.ToUpper()] = false;

			// Replacement rules from the affix file
			if (_affix != null)
			{
				foreach (AffixRule rule in (List<AffixRule>)_affix[AffixKind.SuffixRules])
					candidates[word.Replace(rule.Pattern, rule.Replacement)] = false;
			}

			// Neighbouring characters swapped
			for (int i = 0; i < word.Length - 1; i++)
			{
				candidates[word.Substring(0, i) + word[i + 1] + word[i] + word.Substring(i + 2)] = false;
			}
			// Four letters also try swapping both pairs at once: "abcd" gives "badc".
			if (word.Length == 4)
			{
				candidates[word[1].ToString() + word[0] + word[3] + word[2]] = false;
			}
			else if (word.Length == 5)
			{
				candidates[word[1].ToString() + word[0] + word[2] + word[4] + word[3]] = false;
				candidates[word[0].ToString() + word[2] + word[1] + word[4] + word[3]] = false;
			}

			// 'c' and 's' mixed up
			for (int i = 0; i < word.Length; i++)
			{
				if (word[i] == 'c')
					candidates[word.Substring(0, i) + 's' + word.Substring(i + 1)] = false;
				else if (word[i] == 's')
					candidates[word.Substring(0, i) + 'c' + word.Substring(i + 1)] = false;
			}

			// Wrong character from the neighbouring key
			for (int i = 0; i < word.Length; i++)
			{
				// A character absent from the layout gives IndexOf -1, so index 0 is read and its
				// '|' skips the candidate.
				char right = KEYBOARD_LAYOUT[KEYBOARD_LAYOUT.IndexOf(word[i]) + 1];
				if (right != '|')
					candidates[word.Substring(0, i) + right + word.Substring(i + 1)] = false;
			}
			for (int i = 0; i < word.Length; i++)
			{
				int index = KEYBOARD_LAYOUT.IndexOf(word[i]);
				// Index 0 would read before the string; -1 means not on the layout.
				if (index <= 0)
					continue;
				char left = KEYBOARD_LAYOUT[index - 1];
				if (left != '|')
					candidates[word.Substring(0, i) + left + word.Substring(i + 1)] = false;
			}

			// Any two characters swapped
			for (int i = 0; i < word.Length; i++)
			{
				for (int j = 0; j < word.Length; j++)
				{
					if (i == j)
						continue;
					// i and j both run over all positions, so each pair is built twice; the
					// dictionary keeps one copy.
					StringBuilder swapped = new StringBuilder(word, word.Length);
					swapped[i] = word[j];
					swapped[j] = word[i];
					candidates[swapped.ToString()] = true;
				}
			}

			// Forgotten letter
			if (tryLetters != null && word.Length > 1)
			{
				for (int i = 0; i < word.Length; i++)
				{
					foreach (char att in tryLetters)
					{
						// Upper-case letters are inserted after the first position only when the
						// word is all caps.
						if (i == 0 || !Char.IsUpper(att) || word.ToUpper() == word)
							candidates[word.Substring(0, i) + att + word.Substring(i)] = true;
					}
				}
			}

			// Extra letter
			if (word.Length > 1)
			{
				for (int i = 0; i < word.Length; i++)
				{
					candidates[word.Substring(0, i) + word.Substring(i + 1)] = true;
				}
			}

			// Wrong letter
			if (tryLetters != null)
			{
				for (int i = 0; i < word.Length; i++)
				{
					foreach (char att in tryLetters)
					{
						if (i == 0 || !Char.IsUpper(att) || word.ToUpper() == word)
							candidates[word.Substring(0, i) + att + word.Substring(i + 1)] = true;
					}
				}
			}

			// Two characters repeated too often
			int repeats = 0;
			// Three repeats of a distance-two match, as in "ababab", drop one "ab" pair: "abababx"
			// becomes "ababx".
			if (word.Length > 4)
			{
				for (int i = 2; i < word.Length; i++)
				{
					if (word[i] == word[i - 2])
					{
						repeats++;
						if (repeats == 3)
							candidates[word.Substring(0, i - 1) + word.Substring(i + 1)] = true;
					}
					else
					{
						repeats = 0;
					}
				}
			}

			// One character moved
			for (int i = 0; i < word.Length - 1; i++)
			{
				for (int j = i + 1; j < word.Length; j++)
				{
					// Moves the character at i to just after j: "abcd" with i=0, j=2 gives "bcad".
					candidates[word.Substring(0, i) + word.Substring(i + 1, j - i) + word[i] + word.Substring(j + 1)] = true;
				}
			}
			for (int i = word.Length - 1; i > 0; i--)
			{
				for (int j = i - 1; j >= 0; j--)
				{
					// Moves the character at i to position j: "abcd" with i=3, j=1 gives "adbc".
					candidates[word.Substring(0, j) + word[i] + word.Substring(j, i - j) + word.Substring(i + 1)] = true;
				}
			}

			// The two-edit steps below cost quadratic or worse work, so they run only for loose
			// checks on words of 5 to 12 letters.
			if (!loose || word.Length < 5 || word.Length > 12)
				return;

			// Two characters from neighbouring keys
			for (int i = 0; i < word.Length; i++)
			{
				StringBuilder first = new StringBuilder(word, word.Length);
				char right = KEYBOARD_LAYOUT[KEYBOARD_LAYOUT.IndexOf(word[i]) + 1];
				if (right == '|')
					continue;
				first[i] = right;
				for (int j = 0; j < word.Length; j++)
				{
					if (i == j)
						continue;
					StringBuilder second = new StringBuilder(first.ToString(), word.Length);
					char right2 = KEYBOARD_LAYOUT[KEYBOARD_LAYOUT.IndexOf(word[j]) + 1];
					if (right2 == '|')
						continue;
					second[j] = right2;
					candidates[second.ToString()] = true;
				}
			}
			for (int i = 0; i < word.Length; i++)
			{
				int index = KEYBOARD_LAYOUT.IndexOf(word[i]);
				if (index <= 0)
					continue;
				StringBuilder first = new StringBuilder(word, word.Length);
				char left = KEYBOARD_LAYOUT[index - 1];
				if (left == '|')
					continue;
				first[i] = left;
				for (int j = 0; j < word.Length; j++)
				{
					if (i == j)
						continue;
					int index2 = KEYBOARD_LAYOUT.IndexOf(word[j]);
					if (index2 <= 0)
						continue;
					StringBuilder second = new StringBuilder(first.ToString(), word.Length);
					char left2 = KEYBOARD_LAYOUT[index2 - 1];
					if (left2 == '|')
						continue;
					second[j] = left2;
					candidates[second.ToString()] = true;
				}
			}

			// Two extra letters
			for (int i = 0; i < word.Length; i++)
			{
				// j indexes the already shortened word, so the second removal is counted after the
				// first.
				for (int j = 0; j < word.Length - 1; j++)
				{
					if (i == j)
						continue;
					string shorter = word.Substring(0, i) + word.Substring(i + 1);
					candidates[shorter.Substring(0, j) + shorter.Substring(j + 1)] = true;
				}
			}

			// Two wrong letters
			if (tryLetters != null)
			{
				for (int i = 0; i < word.Length; i++)
				{
					foreach (char att in tryLetters)
					{
						if (!(i == 0 || !Char.IsUpper(att) || word.ToUpper() == word))
							continue;
						StringBuilder first = new StringBuilder(word, word.Length);
						first[i] = att;
						for (int j = 0; j < word.Length; j++)
						{
							if (i == j)
								continue;
							foreach (char att2 in tryLetters)
							{
								// Unlike the outer test, this checks the case of the second
								// character, not whether the word is all caps.
								if (j == 0 || !Char.IsUpper(att2) || Char.IsUpper(word[1]))
								{
									StringBuilder second = new StringBuilder(first.ToString(), word.Length);
									second[j] = att2;
									candidates[second.ToString()] = true;
								}
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
