/*
 * Holds the shared constants, the internal affix types and the version of the static spell checker
 * whose other part loads HunSpell files and builds suggestions. AffixKind keys the affix table,
 * and each value is cast back to the collection type stored under that key.
 */
using System;
using System.Collections.Generic;
using TalvoDex.Support;

namespace TalvoDex.Spelling
{
	/// <summary>
	/// Spell checker based on HunSpell affix and dictionary files.
	/// </summary>
	[Serializable]
	public static partial class SCSpelling
	{
		#region Constants
		/// <summary>
		/// Only the starting capacity of the StringBuilders that build affixed forms; they grow, so
		/// longer words are kept whole.
		/// </summary>
		private const int MAX_WORD_LEN = 25;
		private const int MAX_SUGGESTIONS = 5;
		/// <summary>
		/// A '|' ends each row, so edge letters get no neighbour from the next row; a character not
		/// in the layout looks up index 0, the leading '|', and yields no candidate.
		/// </summary>
		private const string KEYBOARD_LAYOUT = "|qwertyuiop|asdfghjkl|zxcvbnm|"; // This is used when checking spelling suggestions
		private const bool SLUG_PRI = false;
		private const bool SLUG_BAD = true;
		#endregion

		#region Internal Types and Structs
		internal enum AffixKind : int { Replacements, CompoundFlags, SuffixRules, PrefixTable, SuffixTable }
		internal enum WordStatus : int { Unknown, Correct, Incorrect }
		internal struct AffixRule
		{
			public AffixRule(string pattern, string replacement) { this.Pattern = pattern; this.Replacement = replacement; }
			public readonly string Pattern, Replacement;
		}
		internal struct AffixGroup
		{
			public AffixGroup(bool combinable, List<AffixEntry> rules) { this.Combinable = combinable; this.Rules = rules; }
			public readonly bool Combinable;
			public readonly List<AffixEntry> Rules;
		}
		internal struct AffixEntry
		{
			/// <summary>
			/// When loading, a stem ending in Condition loses that last character unless Condition
			/// is '0', and then Strip is appended.
			/// </summary>
			public AffixEntry(char condition, string strip, string append) { this.Condition = condition; this.Strip = strip; this.Append = append; }
			public readonly char Condition;
			public readonly string Strip;
			public readonly string Append;
		}
		#endregion

		#region Properties
		private static SCVersion _version = new SCVersion(1, 0, 0, 0, ResourceStrings.GetLocalizedString(60444));
		/// <summary>
		/// Gets the version of the spell checker. Setting it has no effect.
		/// </summary>
		public static SCVersion Version
		{
			get { return _version; }
			set { }
		}
		#endregion
	}
}
