namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the Apex RAW keyboard, stored in Profile.Settings.
    /// </summary>
    public class ApexRawSettings
    {
        /// <summary>
        /// The factory settings ("Restore Defaults"): full illumination (8), 1000 Hz (3), region 0 (not set: the panel
        /// reads it from the keyboard).
        /// </summary>
        public ApexRawSettings()
        {
            IlluminationIntensity = 8;
            PollingRate = 3;
        }

        /// <summary>
        /// Settings with the given values.
        /// </summary>
        public ApexRawSettings(int illuminationIntensity, int pollingRate, byte region)
        {
            IlluminationIntensity = illuminationIntensity;
            PollingRate = pollingRate;
            Region = region;
        }

        /// <summary>
        /// Illumination level 1..8 (1 = off, 8 = 100%).
        /// </summary>
        public int IlluminationIntensity { get; set; }

        /// <summary>
        /// Polling-rate index 0..3 (125, 250, 500, 1000 Hz).
        /// </summary>
        public int PollingRate { get; set; }

        /// <summary>
        /// Keyboard region (layout) id; 0 = not set.
        /// </summary>
        public byte Region { get; set; }
    }
}
