using System.IO;
using System.Reflection;
using TalvoDex.Spelling;
using TalvoDex.Thesaurus;

// Helpers of the program's start: the entry assembly, the main window handed to the parts that
// need it, the options put in force, and a resource stream read whole.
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

    internal sealed partial class StreamHelper
    {
        /// <summary>Reads the whole stream; a missing resource stream gives null.</summary>
        public static byte[] ReadAll(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
