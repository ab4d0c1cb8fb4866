/*
 * Holds app-wide values: the per-user data folder path, a slot for command-line arguments, and the
 * command name strings.
 */
using System;
using System.IO;
using System.Threading;

namespace TalvoDex.Support
{
    static class AppConstants
    {
        #region Private Variables

        /** <summary>Mutex for ensuring only 1 instance spun up</summary> */
        private static Mutex _cMutex;

        #endregion

        public static string AppDataFolder
        {
            // The path is rebuilt on each read from the current user's roaming ApplicationData
            // folder plus a TalvoDex subfolder, and any value assigned is discarded.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TalvoDex"); }
            set { }
        }

        public static string[] commandLineArgs = null;
        /// <summary>
        /// No name here is a prefix of another, so prefix matching as in PipeListener tells them
        /// apart.
        /// </summary>
        public const string FileLoadCommand = "FILELOAD";
        public const string FileSaveCommand = "FILESAVE";
        public const string FileCloseCommand = "FILECLOSE";
        public const string SpinGlobalCommand = "SPINGLOBAL";
        public const string SpinFavCommand = "SPINFAV";
        public const string SpinExportCommand = "SPINEXPORT";
        public const string AppCloseCommand = "APPCLOSE";
    }
}
