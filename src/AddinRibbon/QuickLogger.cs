using System;
using System.IO;

namespace AddinRibbon
{
    /// <summary>
    /// Appends time-stamped lines to a log file in the temp folder, once LogStart has named it; before that, writes nothing
    /// </summary>
    public static class QuickLogger
    {
        private static string LogFile;

        public static void LogStart(string FileName)
        {
            string LogPath = Path.Combine(Path.GetTempPath(), "AlvavexPdfBrewer", "Logs");
            Directory.CreateDirectory(LogPath);
            LogFile = Path.Combine(LogPath, FileName);
        }

        public static void LogInfo(string Message) => Log("INFO", Message);

        public static void LogError(string Message) => Log("ERROR", Message);

        private static void Log(string Level, string Message)
        {
            if (LogFile != null)
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {Level} {Message}{Environment.NewLine}");
        }
    }
}
