namespace ZEngineLib.CommunicationsManager
{
    /// <summary>
    /// Tells whether a HID usage can be sent as a key action.
    /// </summary>
    public static class HIDChecker
    {
        /// <summary>
        /// True when <paramref name="hidId"/> is a named usage of page <paramref name="hidPage"/>: a keyboard key
        /// (0x07), a mouse button (0x09) or a multimedia key (0x0C) of <see cref="HardcodedHIDNames"/>.
        /// </summary>
        public static bool IsValid(int hidId, int hidPage)
        {
            return hidId > 0 && hidPage > 0 && HardcodedHIDNames.GetName((uint)hidPage, (uint)hidId) != null;
        }
    }
}
