using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;                                                                 //Need for icons
using TalvoDex.Support;

namespace TalvoDex.Logging {
    /// <summary>
    /// A struct to systemize log entries.
    /// </summary>
    public struct LogEntry {
        #region Fields
        /// <summary>
        /// The type of log message.
        /// </summary>
        public readonly LogMessageTypes Type;

        /// <summary>
        /// The date the log message was recorded on.
        /// </summary>
        public readonly string Date;

        /// <summary>
        /// The time the log message was recorded at.
        /// </summary>
        public readonly string Time;

        /// <summary>
        /// The log message.
        /// </summary>
        public readonly string Message;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new LogEntry.
        /// </summary>
        /// <param name="type">The type of log message.</param>
        /// <param name="message">The log message.</param>
        public LogEntry(LogMessageTypes type, string message) {
            Type = type;
            // Date and time are stored as culture-formatted strings from separate reads of the
            // clock, so they follow the current culture and are not parsed back anywhere here.
            Date = DateTime.Now.ToShortDateString();
            Time = DateTime.Now.ToShortTimeString();
            Message = message;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets the log message type icon of this log entry.
        /// </summary>
        public Image MessageTypeIcon {
            get {
                // The image comes from the program's resources; a type without an icon gives null.
                switch (Type) {
                    case LogMessageTypes.Error: return TalvoDex.Properties.Resources.accessories_phantom_line;
                    case LogMessageTypes.Bug: return TalvoDex.Properties.Resources.device_monitor_remote_line;
                    case LogMessageTypes.Information: return TalvoDex.Properties.Resources.notification_message_line;
                    default: return null;
                }
            }
            // Assignments are accepted and ignored; the icon always derives from Type.
            set { /* No code required */ }
        }
        #endregion
    }

    /// <summary>
    /// Static class extensions for handling logging for the TalvoDex software. Includes
    /// memory logging and XML file logging.
    /// </summary>
    public static class Log {
        #region Constructor
        static Log() {
            // The cap is in bytes of the existing file. A negative value turns file logging off
            // and 0 means no cap.
            MaxFileSize = 100000;
            memoryLog = new List<LogEntry>();
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Sets/gets the maximum size of a log file.
        /// </summary>
        public static int MaxFileSize { get; set; }
        #endregion

        #region Add Functions
        /// <summary>
        /// Logs an entry into a file. This might fail if there isn't the necessary permissions to write to file,
        /// so always expect that this function might return false.
        /// </summary>
        /// <param name="logFilename">The log filename. Must not be null or empty.</param>
        /// <param name="type">The log message type.</param>
        /// <param name="message">The log message. Must not be null or empty.</param>
        /// <returns>True if successfully logged. False if there was an exception.</returns>
        /// <remarks>Also writes this log message to the memory log.</remarks>
        public static bool Add(string logFilename, LogMessageTypes type, string message) {
            return Add(logFilename, type, message, true);
        }

        /// <summary>
        /// Logs an entry into a file. This might fail if there isn't the necessary permissions to write to file,
        /// so always expect that this function might return false.
        /// </summary>
        /// <param name="logFilename">The log filename. Must not be null or empty.</param>
        /// <param name="type">The log message type.</param>
        /// <param name="message">The log message. Must not be null or empty.</param>
        /// <param name="showInMemoryLog">True to show the log entry in the memory log; false to not show.</param>
        /// <returns>True if successfully logged. False if there was an exception.</returns>
        public static bool Add(string logFilename, LogMessageTypes type, string message, bool showInMemoryLog) {
            LogEntry logEntry = new LogEntry(type, message);
            string logFile = System.IO.Path.Combine(AppConstants.AppDataFolder, "logs", logFilename + ".xml");
            bool success = true;
            bool makeNew = false;

            if (showInMemoryLog) {
                try {
                    // Entries go to index 0, so the memory log is ordered newest first.
                    memoryLog.Insert(0, logEntry);
                }
                catch { 
                    success = false;
                }
            }

            // The memory entry above is already recorded even when file logging is skipped here.
            if (String.IsNullOrEmpty(logFilename) || MaxFileSize < 0)
                return success;

            try {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading the file does not fetch external entities or DTDs.
                doc.XmlResolver = null;

                if (File.Exists(logFile))
                    doc.Load(logFile); //Old XML file
                else {
                    //New XML file
                    makeNew = true;
                }

                //Create a new log entry New XmlNode
                XmlElement log = doc.CreateElement("log");
                XmlElement xmlDate = doc.CreateElement("date");
                XmlElement xmlTime = doc.CreateElement("time");
                XmlElement xmlType = doc.CreateElement("type");
                XmlElement xmlMessage = doc.CreateElement("message");
                xmlDate.InnerText = logEntry.Date;
                xmlTime.InnerText = logEntry.Time;
                xmlType.InnerText = Convert.ToString(logEntry.Type);
                xmlMessage.InnerText = logEntry.Message;
                log.AppendChild(xmlDate);
                log.AppendChild(xmlTime);
                log.AppendChild(xmlType);
                log.AppendChild(xmlMessage);

                if (makeNew) {
                    // The root element is named after logFilename, encoded where the name is not a
                    // valid XML element name (one starting with a digit, for example).
                    XmlElement entry = doc.CreateElement(XmlConvert.EncodeLocalName(logFilename));
                    entry.SetAttribute("lastmodifieddate", logEntry.Date);
                    entry.SetAttribute("lastmodifiedtime", logEntry.Time);
                    entry.AppendChild(log);
                    doc.AppendChild(entry);
                }
                else {
                    // The size check uses the file's length before this save, so a file can end up
                    // over the cap by the new entry, and at most one oldest entry is dropped per
                    // call.
                    doc.DocumentElement.AppendChild(log);
                    FileInfo logInfo = new FileInfo(logFile);

                    if (Log.MaxFileSize > 0 && logInfo.Length > Log.MaxFileSize) {
                        if (doc.DocumentElement != null) { //Make sure the element is valid
                            XmlNodeList childList = doc.DocumentElement.ChildNodes;
                            // Requiring more than one child keeps the entry just appended.
                            if (childList != null && childList.Count > 1) { //Make sure the log contains something to delete
                                doc.DocumentElement.RemoveChild(doc.DocumentElement.ChildNodes[0]);
                            }
                        }
                    }
                }

                // A save failure still leaves the memory entry in place, but the method returns
                // false.
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                doc.Save(logFile);
            }
            catch {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Logs a message into the memory log, which is effectively just a list of LogEntry items. This might fail if there isn't the necessary permissions to write to file,
        /// so always expect that this function might return false.
        /// </summary>
        /// <param name="type">The log message type.</param>
        /// <param name="message">The log message. Must not be null or empty.</param>
        /// <returns>True if successfully logged. False if there was an exception.</returns>
        public static bool Add(LogMessageTypes type, string message) {
            try {
                // The newest entry goes first here too, matching the file-logging overload.
                memoryLog.Insert(0, new LogEntry(type, message));
            }
            catch {
                return false;
            }

            return true;
        }
        #endregion

        #region Memory Logging
        //List to keep track of in memory logs
        static List<LogEntry> memoryLog;
        
        /// <summary>
        /// Clears all in-memory log entries.
        /// </summary>
        public static void ClearMemoryEntries() {
            memoryLog.Clear();
        }

        /// <summary>
        /// Gets a read-only collection of log entries in memory. Use ClearMemoryEntries() to clear the
        /// in-memory log.
        /// </summary>
        public static IList<LogEntry> MemoryEntries {
            // The wrapper is a live view of the list, so later Adds and ClearMemoryEntries show
            // through it.
            get { return memoryLog.AsReadOnly(); }
            // Assignments are accepted and ignored; use ClearMemoryEntries to change the contents.
            set { /* No code required */ }
        }
        #endregion
    }
}
