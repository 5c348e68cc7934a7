namespace ZEngineLib.CommunicationsManager
{
    /// <summary>
    /// Names of keyboard keys (usage page 0x07) as a keyboard layout labels them.
    /// </summary>
    public static class HIDNames_Standard
    {
        /// <summary>
        /// The name of keyboard usage <paramref name="hidId"/> on layout <paramref name="deviceId"/> (the layout code
        /// the key editor takes from the device's PhysicalID). The standard (US) names of the HID usage tables
        /// serve every layout; a usage without a name gives its number, e.g. "Key 0xA5".
        /// </summary>
        public static string GetHIDName(string deviceId, uint hidId)
        {
            return HardcodedHIDNames.GetName(HardcodedHIDNames.KeyboardPage, hidId) ?? string.Format("Key 0x{0:X2}", hidId);
        }
    }
}
