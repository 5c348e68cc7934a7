namespace IxreRia.Actions
{
    /// <summary>
    /// Identifies a key by its HID usage page and usage id; equal values name the same key (dictionary key).
    /// </summary>
    public struct KeyIdentified
    {
        /// <summary>
        /// Creates the key of usage <paramref name="hidId"/> on page <paramref name="hidPage"/>.
        /// </summary>
        public KeyIdentified(uint hidPage, uint hidId)
        {
            HidPage = hidPage;
            HidId = hidId;
        }

        /// <summary>
        /// HID usage page (0x07 keyboard, 0x09 buttons, 0x0C consumer).
        /// </summary>
        public uint HidPage { get; }

        /// <summary>
        /// HID usage id on the page.
        /// </summary>
        public uint HidId { get; }
    }
}
