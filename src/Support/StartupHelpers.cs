using System.Reflection;
using TalvoDex.Spelling;
using TalvoDex.Thesaurus;

// Helpers of the program's start: the entry assembly, the main window handed to the parts that
// need it, and the options put in force.
namespace TalvoDex.Support
{
    internal static class ExecutableLocator { public static Assembly GetEntryAssembly() { return Assembly.GetEntryAssembly() ?? typeof(ExecutableLocator).Assembly; } }
    internal static class FormBinder
    {
        /// <summary>Hands the main window to the parts that marshal onto its thread.</summary>
        public static void Bind(frmMain f)
        {
            SCThesaurus.Initialise(f);
            UserInfo.Initialise(f);
        }
    }
    internal static class OptionsApplier
    {
        /// <summary>Wires the option events and hands the spelling options to the spell checker, which then loads its dictionaries.</summary>
        public static void Apply(Options o)
        {
            o.RegisterEventHandlers();
            SCSpelling.IgnoreWordsWithDigits = o.Spelling.IgnoreWordsWithDigits;
            SCSpelling.IgnoreWordsInUppercase = o.Spelling.IgnoreWordsInUppercase;
            SCSpelling.AllowSwearWordSuggestions = o.Spelling.AllowSwearWordSuggestions;
            SCSpelling.UserDictionary = o.Spelling.UserDictionary;
            SCSpelling.IgnoreList = o.Spelling.IgnoreList;
            SCSpelling.LoadHunspellDatabase();
        }
    }
}
