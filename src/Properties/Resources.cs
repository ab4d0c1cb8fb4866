using System.Drawing;
using TalvoDex.Support;

namespace TalvoDex.Properties
{
    /// <summary>
    /// Plain texts, file names and pipe command names of the main window, and the log entry icons
    /// (blank placeholders).
    /// </summary>
    internal static class Resources
    {
        // Log lines and status bar texts.
        internal static string TextLoadSucceeded { get { return "File loaded: "; } }
        internal static string TextLoadFailed { get { return "File could not be loaded: "; } }
        internal static string TextSaveSucceeded { get { return "File saved: "; } }
        internal static string TextLine { get { return "Line"; } }
        internal static string TextPosition { get { return "Position"; } }
        internal static string TextWords { get { return "words"; } }
        internal static string TextSentences { get { return "sentences"; } }
        internal static string TextParagraphs { get { return "paragraphs"; } }
        internal static string TextProject { get { return "Project"; } }
        internal static string TextDefault { get { return "Default"; } }
        internal static string TextPreview { get { return "Preview"; } }
        internal static string TextSpinPreview { get { return "Spin Preview"; } }
        internal static string TextPipeCommandReceived { get { return "Pipe command received: "; } }
        internal static string TextPipeCommandUnknown { get { return "Unknown pipe command"; } }

        /// <summary>Marks a document title with unsaved changes.</summary>
        internal static string Extension_SpinBlock { get { return "*"; } }

        /// <summary>Log of the commands received through the pipe (also the root element name of its file).</summary>
        internal static string PipeLogFilename { get { return "PipeLog"; } }

        // The pipe commands the main window answers.
        internal static string PipeCommandLoad { get { return AppConstants.FileLoadCommand; } }
        internal static string PipeCommandSave { get { return AppConstants.FileSaveCommand; } }
        internal static string PipeCommandClose { get { return AppConstants.FileCloseCommand; } }
        internal static string PipeCommandSpin { get { return AppConstants.SpinGlobalCommand; } }
        internal static string PipeCommandSpinFav { get { return AppConstants.SpinFavCommand; } }
        internal static string PipeCommandSpinExport { get { return AppConstants.SpinExportCommand; } }
        internal static string PipeCommandExit { get { return AppConstants.AppCloseCommand; } }

        // Icons of the log entry types.
        private static readonly Image errorIcon = new Bitmap(16, 16);
        private static readonly Image bugIcon = new Bitmap(16, 16);
        private static readonly Image informationIcon = new Bitmap(16, 16);

        internal static Image accessories_phantom_line { get { return errorIcon; } }
        internal static Image device_monitor_remote_line { get { return bugIcon; } }
        internal static Image notification_message_line { get { return informationIcon; } }
    }
}
