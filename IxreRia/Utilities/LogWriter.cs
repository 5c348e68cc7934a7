using System;
using System.IO;
using IxreRia.Utils;

namespace Utilities
{
    /// <summary>
    /// Writes the engine's log (Log.txt in the data folder).
    /// </summary>
    public static class LogWriter
    {
        private static readonly object sync = new object();

        /// <summary>
        /// Appends a time-stamped line to Log.txt in the data folder. Logging never throws.
        /// </summary>
        public static void LogSystem(string text)
        {
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(ConfigClass.DataFolder);
                    File.AppendAllText(Path.Combine(ConfigClass.DataFolder, "Log.txt"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // the log is best effort: a full disk or locked file must not stop the program
            }
        }
    }
}
