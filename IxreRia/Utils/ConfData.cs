using System;

namespace IxreRia.Utils
{
    /// <summary>
    /// The engine's configuration, kept in Config.xml in the data folder (see <see cref="ConfigClass"/>).
    /// </summary>
    [Serializable]
    public class ConfData
    {
        /// <summary>
        /// State of the main window when the program was last closed (a WindowState value; -1 = closed to the tray).
        /// </summary>
        public int GuiState { get; set; }

        /// <summary>
        /// Name of the chosen GUI language; "English" is the built-in text.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Address of the program's update feed (a base URL or folder); empty = the check fails.
        /// </summary>
        public string UpdateUrl { get; set; }

        /// <summary>
        /// Address of the device-data update feed (a base URL or folder); empty = the check fails.
        /// </summary>
        public string DBUpdateUrl { get; set; }

        /// <summary>
        /// Creates the default configuration.
        /// </summary>
        public ConfData()
        {
            Language = "English";
            UpdateUrl = string.Empty;
            DBUpdateUrl = string.Empty;
        }
    }
}
