using System;
using System.IO;
using TotalControlLite.Model;

namespace TotalControlLite.Logging
{
    /// <summary>
    /// Appends lines to TotalControlLite.log in the settings folder.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Most important first: a message is written when its type is at or above
        /// CurrentLoggingType in this order.
        /// </summary>
        public enum LogType { Critical, Information, Debug }

        public static LogType CurrentLoggingType { get; set; } = LogType.Information;

        /// <summary>
        /// A log that cannot be written is skipped, so logging never stops the program.
        /// </summary>
        public static void Message(string text, LogType type)
        {
            if (type > CurrentLoggingType)
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(Settings.ConfigFolder);
                File.AppendAllText(Path.Combine(Settings.ConfigFolder, "TotalControlLite.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {type}: {text}{Environment.NewLine}");
            }
            catch (Exception)
            {
            }
        }
    }
}
