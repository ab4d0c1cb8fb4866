/*
 * Lists the categories a log message can be tagged with, from errors to debug output.
 */
namespace TalvoDex.Logging
{
    public enum LogMessageTypes
    {
        Error,
        Success,
        Information,
        Warning,
        Bug,
        Debug
    }

}
