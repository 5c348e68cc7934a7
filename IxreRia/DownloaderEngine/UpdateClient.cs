using System;
using System.IO;
using System.Reflection;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.DownloaderEngine
{
    /// <summary>
    /// Checks the program's update feed (ConfData.UpdateUrl) for a newer version of the program.
    /// </summary>
    public static class UpdateClient
    {
        /// <summary>
        /// Name of the feed file that holds the newest program version (e.g. "1.2.0.0").
        /// </summary>
        public const string VersionFile = "EngineVersion.txt";

        /// <summary>
        /// Steps of an update download.
        /// </summary>
        public enum Operations { Applying, Downloading, Extracting }

        /// <summary>
        /// Version of the running program: the entry assembly's, or the engine's when there is none.
        /// </summary>
        public static Version CurrentVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(UpdateClient).Assembly).GetName().Version; }
        }

        /// <summary>
        /// Reads the newest version from the update feed and compares it with the running program.
        /// </summary>
        /// <param name="manual">true when the user asked for the check: a failed check then throws, so that the caller
        /// reports the error rather than "up-to-date"</param>
        /// <returns>true when the feed offers a newer version, false when not, null when an automatic check failed (no
        /// address, feed unreachable, no version in the file)</returns>
        public static bool? NewUpdateAvailable(bool manual)
        {
            try
            {
                Version latest = UpdateFeed.ParseVersion(UpdateFeed.Read(ConfigClass.ConfData.UpdateUrl, VersionFile, null));
                if (latest == null)
                {
                    throw new InvalidDataException(VersionFile + " holds no version.");
                }
                return latest > CurrentVersion;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem((manual ? "Update check (manual) failed: " : "Update check failed: ") + ex.Message);
                if (manual)
                {
                    throw;
                }
                return null;
            }
        }
    }
}
