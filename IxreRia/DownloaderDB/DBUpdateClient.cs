using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using IxreRia.DownloaderEngine;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.DownloaderDB
{
    /// <summary>
    /// Updates the device and profile data (the files under Data/: device definitions, default profiles, firmware images)
    /// from the data feed (ConfData.DBUpdateUrl): a version file and a zip package of the Data folder. The update is
    /// written to ConfigClass.DataFolder/Data/, which ConfigClass.GetDataFile prefers to the copy shipped with the program.
    /// </summary>
    public static class DBUpdateClient
    {
        /// <summary>
        /// Name of the feed file that holds the newest data version (e.g. "1.1").
        /// </summary>
        public const string VersionFile = "DataVersion.txt";

        /// <summary>
        /// Name of the feed's data package: a zip whose entries are paths relative to the Data folder.
        /// </summary>
        public const string PackageFile = "Data.zip";

        /// <summary>
        /// Progress of an update: fraction 0..1 of the step (NaN when unknown), the step.
        /// </summary>
        /// <returns>false to stop the update</returns>
        public delegate bool OnProgress(double progress, Operations operationID);

        /// <summary>
        /// Steps of an update, in their order: Downloading the package, Extracting it, ReadingDBfile (each file read and
        /// checked), WritingDBfile (each file written to the data folder), Applying (the new version recorded).
        /// </summary>
        public enum Operations { Applying, Downloading, Extracting, ReadingDBfile, WritingDBfile }

        /// <summary>
        /// Version of the installed data: Data/DataVersion.txt of the data folder (written by an update) or of the
        /// program; 0.0 when neither holds one.
        /// </summary>
        public static Version InstalledVersion
        {
            get
            {
                try
                {
                    return UpdateFeed.ParseVersion(File.ReadAllBytes(ConfigClass.GetDataFile("Data/" + VersionFile))) ?? new Version(0, 0);
                }
                catch (Exception)
                {
                    return new Version(0, 0);
                }
            }
        }

        /// <summary>
        /// Reads the newest data version from the data feed and compares it with the installed data.
        /// </summary>
        /// <param name="manual">true when the user asked for the check (only changes what is logged)</param>
        /// <returns>true when newer data is offered, false when not, null when the check failed (no address, feed
        /// unreachable, no version in the file)</returns>
        public static bool? NewUpdateAvailable(bool manual)
        {
            try
            {
                Version latest = ReadFeedVersion();
                return latest == null ? (bool?)null : latest > InstalledVersion;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem((manual ? "Data update check (manual) failed: " : "Data update check failed: ") + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Downloads the data package, extracts it, reads its files and writes them into the data folder's Data/, then
        /// records the new version. Every step is reported through <paramref name="onProgress"/>; when it returns false the
        /// update stops (files already written stay).
        /// </summary>
        /// <returns>true when the update was applied</returns>
        public static bool DownloadUpdate(IxreRia.DownloaderDB.DBUpdateClient.OnProgress onProgress)
        {
            Func<Operations, double, bool> report = (operation, progress) => onProgress == null || onProgress(progress, operation);
            string work = Path.Combine(ConfigClass.DataFolder, "DataUpdate");
            try
            {
                Version version = ReadFeedVersion();
                if (version == null)
                {
                    return false;
                }
                byte[] package = UpdateFeed.Read(ConfigClass.ConfData.DBUpdateUrl, PackageFile, p => report(Operations.Downloading, p));
                if (package == null)
                {
                    return false;
                }

                if (Directory.Exists(work))
                {
                    Directory.Delete(work, true);
                }
                string root = Path.GetFullPath(work) + Path.DirectorySeparatorChar;
                using (ZipArchive zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
                {
                    List<ZipArchiveEntry> entries = zip.Entries.Where(e => e.Name.Length > 0).ToList();
                    for (int i = 0; i < entries.Count; i++)
                    {
                        string target = Path.GetFullPath(Path.Combine(root, entries[i].FullName));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entries[i].ExtractToFile(target, true);
                        if (!report(Operations.Extracting, (i + 1.0) / entries.Count))
                        {
                            return false;
                        }
                    }
                }

                string[] files = Directory.GetFiles(work, "*", SearchOption.AllDirectories);
                Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();
                for (int i = 0; i < files.Length; i++)
                {
                    byte[] content = File.ReadAllBytes(files[i]);
                    contents.Add(Path.GetFullPath(files[i]).Substring(root.Length), content);
                    if (!report(Operations.ReadingDBfile, (i + 1.0) / files.Length))
                    {
                        return false;
                    }
                }

                string data = Path.Combine(ConfigClass.DataFolder, "Data");
                int written = 0;
                foreach (KeyValuePair<string, byte[]> file in contents)
                {
                    string target = Path.Combine(data, file.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, file.Value);
                    if (!report(Operations.WritingDBfile, ++written / (double)contents.Count))
                    {
                        return false;
                    }
                }

                File.WriteAllText(Path.Combine(data, VersionFile), version.ToString());
                report(Operations.Applying, 1);
                LogWriter.LogSystem("Device data updated to version " + version + ".");
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Data update failed: " + ex.Message);
                return false;
            }
            finally
            {
                try
                {
                    if (Directory.Exists(work))
                    {
                        Directory.Delete(work, true);
                    }
                }
                catch (Exception)
                {
                    // a left-over work folder is removed by the next update
                }
            }
        }

        /// <summary>
        /// Restarts the program (after a data update: the new data is read on start).
        /// </summary>
        public static void Reboot()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                Process.Start(entry.Location);
            }
            Environment.Exit(0);
        }

        private static Version ReadFeedVersion()
        {
            Version version = UpdateFeed.ParseVersion(UpdateFeed.Read(ConfigClass.ConfData.DBUpdateUrl, VersionFile, null));
            if (version == null)
            {
                LogWriter.LogSystem("Data update: " + VersionFile + " holds no version.");
            }
            return version;
        }
    }
}
