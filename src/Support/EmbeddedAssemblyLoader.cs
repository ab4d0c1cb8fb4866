/*
 * Loads an assembly from a manifest resource of the entry assembly when the class is first used:
 * the resource named by the entry assembly's version text is read whole and loaded from its bytes.
 */
using System.IO;
using System.Reflection;

namespace TalvoDex.Support
{
    internal sealed class EmbeddedAssemblyLoader
    {
        private static readonly Assembly loadedAssembly;

        static EmbeddedAssemblyLoader()
        {
            if (loadedAssembly != null)
            {
                return;
            }
            Assembly entry = ExecutableLocator.GetEntryAssembly();
            string resourceName = entry.GetName().Version.ToString();
            string[] names = entry.GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                if (resourceName == name)
                {
                    using (Stream stream = entry.GetManifestResourceStream(resourceName))
                    {
                        byte[] data = StreamHelper.ReadAll(stream);
                        loadedAssembly = Assembly.Load(data);
                    }
                    return;
                }
            }
        }
    }
}
