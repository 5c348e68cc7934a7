namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the GW2 keyboard, stored in Profile.Settings.
    /// </summary>
    public class GW2KBSettings
    {
        /// <summary>
        /// The factory settings: full illumination (8), 1000 Hz (3).
        /// </summary>
        public GW2KBSettings()
        {
            IlluminationIntensity = 8;
            PollingRate = 3;
        }

        /// <summary>
        /// Settings with the given values.
        /// </summary>
        public GW2KBSettings(int illuminationIntensity, int pollingRate)
        {
            IlluminationIntensity = illuminationIntensity;
            PollingRate = pollingRate;
        }

        /// <summary>
        /// Illumination level 1..8 (1 = off, 8 = 100%).
        /// </summary>
        public int IlluminationIntensity { get; set; }

        /// <summary>
        /// Polling-rate index 0..3 (125, 250, 500, 1000 Hz).
        /// </summary>
        public int PollingRate { get; set; }
    }
}
