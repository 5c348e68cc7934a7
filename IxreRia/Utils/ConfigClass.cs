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
            string file = ConfigFile;
            ConfData loaded = null;
            if (File.Exists(file))
            {
                try
                {
                    using (FileStream fs = File.OpenRead(file))
                    {
                        loaded = (ConfData)new XmlSerializer(typeof(ConfData)).Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.LogSystem("Config.xml could not be read, defaults used: " + ex.Message);
                }
            }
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
            try
            {
                Directory.CreateDirectory(DataFolder);
                using (FileStream fs = File.Create(ConfigFile))
                {
                    new XmlSerializer(typeof(ConfData)).Serialize(fs, ConfData);
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Config.xml could not be written: " + ex.Message);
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
