using Localization;
using ZEngineLib.CommunicationsManager;

namespace IxreRia.Actions
{
    /// <summary>
    /// Press or release of one key: the HID usage <see cref="HidId"/> on usage page <see cref="HidPage"/>
    /// (0x07 keyboard, 0x09 mouse buttons, 0x0C multimedia). A key that is tapped is a press followed by a release.
    /// </summary>
    public class KeyboardAction : ActionAbstract
    {
        /// <summary>
        /// An empty action (page 0, id 0, release); for XmlSerializer and the editors' templates.
        /// </summary>
        public KeyboardAction() { }

        /// <summary>
        /// Creates a key action.
        /// </summary>
        /// <param name="hidPage">HID usage page (7 keyboard, 9 mouse buttons, 12 multimedia).</param>
        /// <param name="hidId">HID usage id on that page (e.g. 4 = "A" on page 7).</param>
        /// <param name="pressKey">true for the press (key down), false for the release (key up).</param>
        /// <param name="genericName">Name of the key, e.g. "A" (HardcodedHIDNames.GetName gives the standard one).</param>
        /// <param name="reserved">Not used; every caller passes false.</param>
        public KeyboardAction(uint hidPage, uint hidId, bool pressKey, string genericName, bool reserved)
        {
            HidPage = (ushort)hidPage;
            HidId = (ushort)hidId;
            PressKey = pressKey;
            GenericName = genericName;
        }

        /// <summary>
        /// A copy of this action.
        /// </summary>
        public IxreRia.Actions.KeyboardAction Clone()
        {
            return (KeyboardAction)CloneAction();
        }

        /// <summary>
        /// HID usage page of the key.
        /// </summary>
        public ushort HidPage { get; set; }

        /// <summary>
        /// HID usage id of the key on <see cref="HidPage"/>.
        /// </summary>
        public ushort HidId { get; set; }

        /// <summary>
        /// true: the key goes down; false: it goes up.
        /// </summary>
        public bool PressKey { get; set; }

        /// <summary>
        /// Name of the key: its standard HID name, else <see cref="ActionAbstract.GenericName"/>, else page:id.
        /// </summary>
        internal string KeyName
        {
            get
            {
                string name = HardcodedHIDNames.GetName(HidPage, HidId);
                if (name == null)
                {
                    name = string.IsNullOrEmpty(GenericName) ? string.Format("0x{0:X2}:0x{1:X2}", HidPage, HidId) : GenericName;
                }
                return name;
            }
        }

        /// <summary>
        /// "Press A" or "Release A".
        /// </summary>
        public override string ToReadableString()
        {
            return PressKey
                ? string.Format(new LString("{edf8a629-486b-4fb2-8524-62fb5ff7c7db}", "Press {0}").Translated, KeyName)
                : string.Format(new LString("{2fbe2c1d-4a15-44fe-b266-a5c0523357ec}", "Release {0}").Translated, KeyName);
        }
    }
}
