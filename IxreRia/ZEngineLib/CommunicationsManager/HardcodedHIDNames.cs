/*
 * Maps HID usage ids to display names on three usage pages: keyboard keys come from a fixed static
 * table, while mouse buttons and multimedia keys come from localizable strings built anew on each
 * call. GetName answers single lookups; HIDChecker and HIDNames_Standard call it. GetDictByPage
 * copies a whole page for the editors, and PageToName lists the pages they offer. Mouse and
 * multimedia names are translated when they are asked for, so each result follows the language
 * that is current at that moment. The keyboard names are never translated.
 */
using System.Collections.Generic;
using Localization;

namespace ZEngineLib.CommunicationsManager
{
    /// <summary>
    /// The built-in names of the HID usages the key editors offer: keyboard keys (usage page 0x07), mouse buttons
    /// (page 0x09) and multimedia keys (consumer page 0x0C), with the names of the HID usage tables.
    /// </summary>
    public static class HardcodedHIDNames
    {
        /// <summary>
        /// Usage page of keyboard keys.
        /// </summary>
        public const uint KeyboardPage = 0x07;

        /// <summary>
        /// Usage page of mouse buttons.
        /// </summary>
        public const uint ButtonPage = 0x09;

        /// <summary>
        /// Usage page of multimedia (consumer) keys.
        /// </summary>
        public const uint ConsumerPage = 0x0C;

        /// <summary>
        /// Keyboard names cover ids 0x04 to 0xA4 and the modifiers 0xE0 to 0xE7. Ids 0x00 to 0x03
        /// and 0xA5 to 0xDF have no entry, so GetName returns null for them and HIDChecker rejects
        /// them. For such an id, HIDNames_Standard shows the number instead, e.g. "Key 0xA5". As a
        /// static field initializer, this table is filled before the static constructor body runs.
        /// </summary>
        private static readonly Dictionary<uint, string> KeyboardNames = new Dictionary<uint, string>
        {
                { 0x04, "A" },
                { 0x05, "B" },
                { 0x06, "C" },
                { 0x07, "D" },
                { 0x08, "E" },
                { 0x09, "F" },
                { 0x0A, "G" },
                { 0x0B, "H" },
                { 0x0C, "I" },
                { 0x0D, "J" },
                { 0x0E, "K" },
                { 0x0F, "L" },
                { 0x10, "M" },
                { 0x11, "N" },
                { 0x12, "O" },
                { 0x13, "P" },
                { 0x14, "Q" },
                { 0x15, "R" },
                { 0x16, "S" },
                { 0x17, "T" },
                { 0x18, "U" },
                { 0x19, "V" },
                { 0x1A, "W" },
                { 0x1B, "X" },
                { 0x1C, "Y" },
                { 0x1D, "Z" },
                { 0x1E, "1" },
                { 0x1F, "2" },
                { 0x20, "3" },
                { 0x21, "4" },
                { 0x22, "5" },
                { 0x23, "6" },
                { 0x24, "7" },
                { 0x25, "8" },
                { 0x26, "9" },
                { 0x27, "0" },
                { 0x28, "Enter" },
                { 0x29, "Escape" },
                { 0x2A, "Backspace" },
                { 0x2B, "Tab" },
                { 0x2C, "Space" },
                { 0x2D, "-" },
                { 0x2E, "=" },
                { 0x2F, "[" },
                { 0x30, "]" },
                { 0x31, "\\" },
                { 0x32, "Non-US #" },
                { 0x33, ";" },
                { 0x34, "'" },
                { 0x35, "`" },
                { 0x36, "," },
                { 0x37, "." },
                { 0x38, "/" },
                { 0x39, "Caps Lock" },
                { 0x3A, "F1" },
                { 0x3B, "F2" },
                { 0x3C, "F3" },
                { 0x3D, "F4" },
                { 0x3E, "F5" },
                { 0x3F, "F6" },
                { 0x40, "F7" },
                { 0x41, "F8" },
                { 0x42, "F9" },
                { 0x43, "F10" },
                { 0x44, "F11" },
                { 0x45, "F12" },
                { 0x46, "Print Screen" },
                { 0x47, "Scroll Lock" },
                { 0x48, "Pause" },
                { 0x49, "Insert" },
                { 0x4A, "Home" },
                { 0x4B, "Page Up" },
                { 0x4C, "Delete" },
                { 0x4D, "End" },
                { 0x4E, "Page Down" },
                { 0x4F, "Right Arrow" },
                { 0x50, "Left Arrow" },
                { 0x51, "Down Arrow" },
                { 0x52, "Up Arrow" },
                { 0x53, "Num Lock" },
                { 0x54, "Keypad /" },
                { 0x55, "Keypad *" },
                { 0x56, "Keypad -" },
                { 0x57, "Keypad +" },
                { 0x58, "Keypad Enter" },
                { 0x59, "Keypad 1" },
                { 0x5A, "Keypad 2" },
                { 0x5B, "Keypad 3" },
                { 0x5C, "Keypad 4" },
                { 0x5D, "Keypad 5" },
                { 0x5E, "Keypad 6" },
                { 0x5F, "Keypad 7" },
                { 0x60, "Keypad 8" },
                { 0x61, "Keypad 9" },
                { 0x62, "Keypad 0" },
                { 0x63, "Keypad ." },
                { 0x64, "Non-US \\" },
                { 0x65, "Application" },
                { 0x66, "Power" },
                { 0x67, "Keypad =" },
                { 0x68, "F13" },
                { 0x69, "F14" },
                { 0x6A, "F15" },
                { 0x6B, "F16" },
                { 0x6C, "F17" },
                { 0x6D, "F18" },
                { 0x6E, "F19" },
                { 0x6F, "F20" },
                { 0x70, "F21" },
                { 0x71, "F22" },
                { 0x72, "F23" },
                { 0x73, "F24" },
                { 0x74, "Execute" },
                { 0x75, "Help" },
                { 0x76, "Menu" },
                { 0x77, "Select" },
                { 0x78, "Stop" },
                { 0x79, "Again" },
                { 0x7A, "Undo" },
                { 0x7B, "Cut" },
                { 0x7C, "Copy" },
                { 0x7D, "Paste" },
                { 0x7E, "Find" },
                { 0x7F, "Mute" },
                { 0x80, "Volume Up" },
                { 0x81, "Volume Down" },
                { 0x82, "Locking Caps Lock" },
                { 0x83, "Locking Num Lock" },
                { 0x84, "Locking Scroll Lock" },
                { 0x85, "Keypad Comma" },
                { 0x86, "Keypad Equal Sign" },
                { 0x87, "International1" },
                { 0x88, "International2" },
                { 0x89, "International3" },
                { 0x8A, "International4" },
                { 0x8B, "International5" },
                { 0x8C, "International6" },
                { 0x8D, "International7" },
                { 0x8E, "International8" },
                { 0x8F, "International9" },
                { 0x90, "LANG1" },
                { 0x91, "LANG2" },
                { 0x92, "LANG3" },
                { 0x93, "LANG4" },
                { 0x94, "LANG5" },
                { 0x95, "LANG6" },
                { 0x96, "LANG7" },
                { 0x97, "LANG8" },
                { 0x98, "LANG9" },
                { 0x99, "Alternate Erase" },
                { 0x9A, "SysReq" },
                { 0x9B, "Cancel" },
                { 0x9C, "Clear" },
                { 0x9D, "Prior" },
                { 0x9E, "Return" },
                { 0x9F, "Separator" },
                { 0xA0, "Out" },
                { 0xA1, "Oper" },
                { 0xA2, "Clear/Again" },
                { 0xA3, "CrSel/Props" },
                { 0xA4, "ExSel" },
                { 0xE0, "Left Ctrl" },
                { 0xE1, "Left Shift" },
                { 0xE2, "Left Alt" },
                { 0xE3, "Left Win" },
                { 0xE4, "Right Ctrl" },
                { 0xE5, "Right Shift" },
                { 0xE6, "Right Alt" },
                { 0xE7, "Right Win" },
        };

        /// <summary>
        /// Runs once, before the first use of any static member, so PageToName is never read before
        /// it is set.
        /// </summary>
        static HardcodedHIDNames()
        {
            // Lists the same three pages as the constants. These page names are plain strings and
            // are not translated, unlike the mouse and multimedia usage names. Because the
            // property has a public setter, callers may replace the whole dictionary.
            PageToName = new Dictionary<uint, string>
            {
                { KeyboardPage, "Keyboard" },
                { ButtonPage, "Mouse" },
                { ConsumerPage, "Multimedia" }
            };
        }

        /// <summary>
        /// The usage pages the editors offer, by number, with their names.
        /// </summary>
        public static Dictionary<uint, string> PageToName { get; set; }

        /// <summary>
        /// The names of the usages of <paramref name="page"/> by usage id (mouse and multimedia names in the
        /// current language); an empty dictionary for a page with no names.
        /// </summary>
        public static Dictionary<uint, string> GetDictByPage(uint page)
        {
            // A new dictionary on each call, so callers may change it without affecting
            // KeyboardNames or later results.
            Dictionary<uint, string> result = new Dictionary<uint, string>();
            // Any other page, e.g. 0x01, matches neither branch and gives the empty dictionary.
            if (page == KeyboardPage)
            {
                // Copies the entries one by one, so a caller's edits stay in the copy.
                foreach (KeyValuePair<uint, string> pair in KeyboardNames)
                {
                    // Add cannot meet a duplicate here, because the source keys are already unique
                    // dictionary keys.
                    result.Add(pair.Key, pair.Value);
                }
            }
            else if (page == ButtonPage || page == ConsumerPage)
            {
                // The ternary picks one freshly built table. ButtonPage gives the mouse buttons;
                // ConsumerPage gives the multimedia keys.
                foreach (KeyValuePair<uint, LString> pair in page == ButtonPage ? GetMouseKeys() : GetMMKeys())
                {
                    // Translated is read now, so the result holds names in the current language.
                    // After a language change, the caller must call again to get the new names.
                    result.Add(pair.Key, pair.Value.Translated);
                }
            }
            // Never null: an unknown page gives an empty dictionary, which callers can enumerate
            // without a check.
            return result;
        }

        /// <summary>
        /// The name of usage <paramref name="id"/> on <paramref name="page"/>, or null when it has none.
        /// </summary>
        public static string GetName(uint page, uint id)
        {
            // Shared out variable for the keyboard lookup; it is unused on the other pages.
            string name;
            // The keyboard page is settled here and never builds the localized tables.
            if (page == KeyboardPage)
            {
                // A missing id gives null rather than a number or placeholder; HIDNames_Standard
                // supplies its own fallback text.
                return KeyboardNames.TryGetValue(id, out name) ? name : null;
            }
            // Receives the LString from whichever table the condition below consults.
            LString text;
            // && binds tighter than ||, so each page consults only its own table. The page
            // therefore decides the meaning of an id: 0xE2 is Mute on the consumer page but Left
            // Alt on the keyboard page. Example: GetName(0x09, 3) gives the translated "Middle
            // Button"; GetName(0x09, 9) finds no entry and falls through to null.
            if (page == ButtonPage && GetMouseKeys().TryGetValue(id, out text) || page == ConsumerPage && GetMMKeys().TryGetValue(id, out text))
            {
                // Translation happens on every lookup, so the same id can return different text
                // after the language changes.
                return text.Translated;
            }
            // Reached for pages other than the three, and for ids missing from the mouse or
            // multimedia tables.
            return null;
        }

        /// <summary>
        /// The multimedia keys (consumer page 0x0C) by usage id.
        /// </summary>
        public static Dictionary<uint, Localization.LString> GetMMKeys()
        {
            // Builds 24 new LString objects on every call, including each GetName on the consumer
            // page, so callers own the returned dictionary. Each LString pairs a translation id
            // with its English default text. Keys run above 0xFF (e.g. 0x183, 0x22A), as
            // consumer-page usages need more than one byte.
            return new Dictionary<uint, LString>
            {
                { 0xB0, new LString("{f2ab6478-5be7-4470-9a21-2296da26632e}", "Play") },
                { 0xB1, new LString("{c82922e1-d61d-4fdb-a1d4-e7fd4830e610}", "Pause") },
                { 0xB2, new LString("{e6e116b3-57f9-4e8b-9276-e405bbab518d}", "Record") },
                { 0xB3, new LString("{997a98a9-c0f1-49e5-b642-102a1c4b50fb}", "Fast Forward") },
                { 0xB4, new LString("{c28ecb9a-fc2a-4995-929c-9b6171248da9}", "Rewind") },
                { 0xB5, new LString("{6f27e697-f6a2-49ff-8ef6-cd2517f169ff}", "Next Track") },
                { 0xB6, new LString("{0b7c86c3-2e04-47d1-a95a-ee0ee7e28dd9}", "Previous Track") },
                { 0xB7, new LString("{ac8fe086-fb92-488d-8222-5fe5670e4f55}", "Stop") },
                { 0xB8, new LString("{e60bdadb-e26d-440d-9251-c7666b0ba42c}", "Eject") },
                { 0xCD, new LString("{ff89d41c-39f7-48f6-88d1-e5c2ec4101cf}", "Play/Pause") },
                { 0xE2, new LString("{10c45789-ca15-443a-b555-a9c9970f79c9}", "Mute") },
                { 0xE9, new LString("{a8dcce49-f4b5-4997-b60c-bc149e97a761}", "Volume Up") },
                { 0xEA, new LString("{b502e5b2-ee2e-4b04-92be-8259306140f9}", "Volume Down") },
                { 0x183, new LString("{36ce597b-98cc-4ad6-8ced-329c11d1ef30}", "Media Player") },
                { 0x18A, new LString("{0c2e6e7b-bd50-4c9d-9300-f56cee6701f2}", "Mail") },
                { 0x192, new LString("{95b88f0d-36d3-497e-974d-3707b5a1573e}", "Calculator") },
                { 0x194, new LString("{8d1dcc79-4c7a-4f8c-9e6a-2df2d3541e33}", "My Computer") },
                { 0x221, new LString("{0914f763-8b56-4de4-96fb-2f3326dbcf8c}", "Search") },
                { 0x223, new LString("{26e53a52-a3a0-4a5f-97ed-9c3e4800c0af}", "Browser Home") },
                { 0x224, new LString("{bb709022-6f5d-4847-83f3-e0411e0a6c45}", "Browser Back") },
                { 0x225, new LString("{2e63efe8-6de3-4158-80b8-42c418598095}", "Browser Forward") },
                { 0x226, new LString("{43cc649d-31e5-4b03-a6bf-0e6ceb938bf5}", "Browser Stop") },
                { 0x227, new LString("{0cec98c7-f572-43bf-9b65-cdba7699f1f8}", "Browser Refresh") },
                { 0x22A, new LString("{dc23aa01-fddc-4a7f-ac1c-0919a6ef0bc9}", "Favorites") },
            };
        }

        /// <summary>
        /// The mouse buttons (button page 0x09) by usage id: 1 left, 2 right, 3 middle, 4 back, 5 forward.
        /// </summary>
        public static Dictionary<uint, Localization.LString> GetMouseKeys()
        {
            // Eight buttons with ids 1 to 8. Id 0 has no entry, so it has no name here, and
            // HIDChecker also rejects any id that is not above zero.
            return new Dictionary<uint, LString>
            {
                { 1, new LString("{e061b67b-4e1f-4f29-ab3f-7343e2c7a5e5}", "Left Button") },
                { 2, new LString("{2fc9aa81-51c6-40f4-b707-ddf0918b4243}", "Right Button") },
                { 3, new LString("{e1459273-3d92-438f-889d-ab4b9644a518}", "Middle Button") },
                { 4, new LString("{855110d3-0bd9-4a05-94a2-d4afab544e9b}", "Back Button") },
                { 5, new LString("{848b9586-f055-4bd8-baad-408f19af7afd}", "Forward Button") },
                { 6, new LString("{2b85bfaa-c0df-472c-b0e5-97a6cd741c34}", "Button 6") },
                { 7, new LString("{6a2356e8-0bed-44ef-981d-27223251fdc8}", "Button 7") },
                { 8, new LString("{e60959e2-b97f-47f3-b690-4102aa60087d}", "Button 8") },
            };
        }
    }
}
