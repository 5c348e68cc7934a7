using System;
using System.IO;
using System.Xml.Serialization;
using Utilities;

namespace IxreRia.Utils
{
    /// <summary>
    /// Access to the engine's data folder and its configuration file (Config.xml).
    /// </summary>
    public static class ConfigClass
    {
        /// <summary>
        /// Name of the configuration file in the data folder.
        /// </summary>
        public const string ConfigFileName = "Config.xml";

        private static string dataFolder;
        private static ConfData confData;

        /// <summary>
        /// Raised after the data folder was changed, so that parts holding data from it can reload.
        /// </summary>
        public static event EventHandler DataFolderChanged;

        /// <summary>
        /// Folder of the engine's data (config, user settings, profiles, statistics, log).
        /// Default: the user's application data folder + "BrateNix". Setting it reloads the configuration from there.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                if (string.IsNullOrEmpty(dataFolder))
                {
                    dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrateNix");
                }
                return dataFolder;
            }
            set
            {
                dataFolder = value;
                confData = null;
                LoadConf();
                EventHandler handler = DataFolderChanged;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The configuration; read from Config.xml on first use (created with defaults when missing or unreadable).
        /// </summary>
        public static IxreRia.Utils.ConfData ConfData
        {
            get
            {
                if (confData == null)
                {
                    LoadConf();
                }
                return confData;
            }
            set { confData = value; }
        }

        /// <summary>
        /// Full path of Config.xml.
        /// </summary>
        public static string ConfigFile
        {
            get { return Path.Combine(DataFolder, ConfigFileName); }
        }

        /// <summary>
        /// (Re)reads Config.xml; a missing or damaged file gives the defaults, which are written back.
        /// </summary>
        public static void LoadConf()
        {
            ConfData loaded = ReadXmlFile<ConfData>(ConfigFile);
            confData = loaded ?? new ConfData();
            if (loaded == null)
            {
                SaveConf();
            }
        }

        /// <summary>
        /// Writes the configuration to Config.xml.
        /// </summary>
        public static void SaveConf()
        {
            WriteXmlFile(ConfigFile, ConfData);
        }

        /// <summary>
        /// Reads the object XmlSerializer wrote to <paramref name="file"/>; null when the file is missing or
        /// cannot be read (logged: the caller uses its defaults).
        /// </summary>
        internal static T ReadXmlFile<T>(string file) where T : class
        {
            if (!File.Exists(file))
            {
                return null;
            }
            try
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(Path.GetFileName(file) + " could not be read, defaults used: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes <paramref name="value"/> with XmlSerializer to <paramref name="file"/>, creating its folder;
        /// a failure is logged.
        /// </summary>
        internal static void WriteXmlFile<T>(string file, T value)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (FileStream fs = File.Create(file))
                {
                    new XmlSerializer(typeof(T)).Serialize(fs, value);
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(Path.GetFileName(file) + " could not be written: " + ex.Message);
            }
        }

        /// <summary>
        /// Path of a data file: the copy in the data folder when it exists (e.g. updated device data),
        /// else the copy shipped with the program.
        /// </summary>
        /// <param name="relativePath">path relative to the data folder / program folder, e.g. "Data/Devices.xml"</param>
        public static string GetDataFile(string relativePath)
        {
            string local = Path.Combine(DataFolder, relativePath);
            if (File.Exists(local))
            {
                return local;
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath);
        }
    }
}
