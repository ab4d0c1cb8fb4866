using System.Globalization;
using System.IO;
using System.Reflection;

namespace TalvoDex.Support
{
    internal sealed partial class ResourceStrings
    {
        internal static readonly byte[] resourceBytes;

        /// <summary>
        /// The resource name is formatted from the entry assembly's version text. The whole stream
        /// is read into resourceBytes once per process.
        /// </summary>
        static ResourceStrings()
        {
            if (resourceBytes != null)
            {
                return;
            }
            Assembly entry = ExecutableLocator.GetEntryAssembly();
            Stream stream = entry.GetManifestResourceStream(entry.GetName().Version.ToString() + entry.GetName().Version.ToString());
            resourceBytes = StreamHelper.ReadAll(stream);
        }

        /// <summary>
        /// Stand-in: the program's own string resource is not here, so each hidden string is its id in
        /// decimal. Nothing is decoded.
        /// </summary>
        internal static string GetLocalizedString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
