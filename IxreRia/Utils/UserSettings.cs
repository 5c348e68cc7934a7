using System;
using System.IO;

namespace IxreRia.Utils
{
    /// <summary>
    /// What the user last selected (device and profile), kept between runs in UserSettings.xml in the data folder.
    /// Each change is written at once.
    /// </summary>
    public static class UserSettings
    {
        /// <summary>
        /// Name of the file in the data folder.
        /// </summary>
        public const string FileName = "UserSettings.xml";

        private static readonly object sync = new object();
        private static Values values;

        /// <summary>
        /// The stored values (public for XmlSerializer).
        /// </summary>
        public class Values
        {
            /// <summary>Id of the last selected device.</summary>
            public Guid LastSelectedDevice { get; set; }

            /// <summary>Id of the last selected profile.</summary>
            public Guid LastSelectedProfile { get; set; }
        }

        static UserSettings()
        {
            ConfigClass.DataFolderChanged += delegate { lock (sync) { values = null; } };
        }

        /// <summary>
        /// Id of the last selected device (Guid.Empty when none).
        /// </summary>
        public static Guid LastSelectedDevice
        {
            get { lock (sync) { return Current.LastSelectedDevice; } }
            set { lock (sync) { Current.LastSelectedDevice = value; Save(); } }
        }

        /// <summary>
        /// Id of the last selected profile (Guid.Empty when none).
        /// </summary>
        public static Guid LastSelectedProfile
        {
            get { lock (sync) { return Current.LastSelectedProfile; } }
            set { lock (sync) { Current.LastSelectedProfile = value; Save(); } }
        }

        private static string FilePath
        {
            get { return Path.Combine(ConfigClass.DataFolder, FileName); }
        }

        /// <summary>
        /// The values, read on first use; a missing or damaged file gives empty ids.
        /// </summary>
        private static Values Current
        {
            get
            {
                if (values == null)
                {
                    values = ConfigClass.ReadXmlFile<Values>(FilePath) ?? new Values();
                }
                return values;
            }
        }

        private static void Save()
        {
            ConfigClass.WriteXmlFile(FilePath, values);
        }
    }
}
