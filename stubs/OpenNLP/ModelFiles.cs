// Part of the stand-in for the OpenNLP .NET library (assembly OpenNLP), written for this program from its
// callers (src/PartOfSpeech.cs): finds the files the tokenizer and tagger are given. Not a public API.
using System;
using System.IO;

namespace OpenNLP.Tools
{
    internal static class ModelFiles
    {
        /// <summary>File name looked for when a folder is given as the tag dictionary.</summary>
        internal const string TagDictionaryFileName = "tagdict.txt";

        /// <summary>
        /// Returns the path as it exists on this machine: as given, or with '\' read as the directory
        /// separator (paths built Windows-style still work under Mono on Linux).
        /// Throws FileNotFoundException when neither a file nor a folder is there.
        /// </summary>
        internal static string Existing(string path, string paramName)
        {
            if (path == null)
                throw new ArgumentNullException(paramName);
            if (File.Exists(path) || Directory.Exists(path))
                return path;
            if (Path.DirectorySeparatorChar != '\\')
            {
                string alt = path.Replace('\\', Path.DirectorySeparatorChar);
                if (File.Exists(alt) || Directory.Exists(alt))
                    return alt;
            }
            throw new FileNotFoundException("Model file not found: " + path, path);
        }

        /// <summary>
        /// Returns the tag dictionary file: the path itself if it is a file, or tagdict.txt inside it if it
        /// is a folder. Throws FileNotFoundException when that file is missing.
        /// </summary>
        internal static string TagDictionary(string path, string paramName)
        {
            string found = Existing(path, paramName);
            if (File.Exists(found))
                return found;
            string inside = Path.Combine(found, TagDictionaryFileName);
            if (!File.Exists(inside))
                throw new FileNotFoundException("Tag dictionary not found: " + inside, inside);
            return inside;
        }
    }
}
