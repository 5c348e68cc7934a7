using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Names of the keys the device definitions and the action library use, with their HID page and usage
    /// (page 7 keyboard, page 9 mouse buttons).
    /// </summary>
    internal static class KeyNames
    {
        /// <summary>HID page of the keyboard keys.</summary>
        internal const int KeyboardPage = 0x07;

        /// <summary>HID page of the mouse buttons.</summary>
        internal const int MousePage = 0x09;

        private static readonly List<KeyValuePair<string, int>> keys = new List<KeyValuePair<string, int>>();
        private static readonly Dictionary<string, int> byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        static KeyNames()
        {
            for (int i = 0; i < 26; i++)
            {
                Add(((char)('A' + i)).ToString(), KeyboardPage, 4 + i);
            }
            for (int i = 1; i <= 10; i++)
            {
                Add((i % 10).ToString(), KeyboardPage, 29 + i);
            }
            string[] named = { "Enter", "Esc", "Backspace", "Tab", "Space", "Minus", "Equal", "Left Bracket", "Right Bracket", "Backslash" };
            for (int i = 0; i < named.Length; i++)
            {
                Add(named[i], KeyboardPage, 40 + i);
            }
            Add("Semicolon", KeyboardPage, 51);
            Add("Quote", KeyboardPage, 52);
            Add("Grave", KeyboardPage, 53);
            Add("Comma", KeyboardPage, 54);
            Add("Period", KeyboardPage, 55);
            Add("Slash", KeyboardPage, 56);
            Add("Caps Lock", KeyboardPage, 57);
            for (int i = 1; i <= 12; i++)
            {
                Add("F" + i, KeyboardPage, 57 + i);
            }
            named = new[] { "Print Screen", "Scroll Lock", "Pause", "Insert", "Home", "Page Up", "Delete", "End", "Page Down", "Right", "Left", "Down", "Up" };
            for (int i = 0; i < named.Length; i++)
            {
                Add(named[i], KeyboardPage, 70 + i);
            }
            for (int i = 13; i <= 24; i++)
            {
                Add("F" + i, KeyboardPage, 91 + i);
            }
            named = new[] { "Left Ctrl", "Left Shift", "Left Alt", "Left Win", "Right Ctrl", "Right Shift", "Right Alt", "Right Win" };
            for (int i = 0; i < named.Length; i++)
            {
                Add(named[i], KeyboardPage, 224 + i);
            }
            named = new[] { "Left Button", "Right Button", "Middle Button", "Button 4", "Button 5" };
            for (int i = 0; i < named.Length; i++)
            {
                Add(named[i], MousePage, 1 + i);
            }
        }

        private static void Add(string name, int page, int usage)
        {
            keys.Add(new KeyValuePair<string, int>(name, page << 16 | usage));
            byName[name] = page << 16 | usage;
        }

        /// <summary>
        /// Every key: name and (page &lt;&lt; 16 | usage), in table order.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, int>> All
        {
            get { return keys; }
        }

        /// <summary>
        /// Page and usage of a key name (case ignored); false for an unknown name.
        /// </summary>
        internal static bool TryGetKey(string name, out int page, out int usage)
        {
            int code = 0;
            bool known = name != null && byName.TryGetValue(name.Trim(), out code);
            page = known ? code >> 16 : 0;
            usage = known ? code & 0xFFFF : 0;
            return known;
        }

        /// <summary>
        /// A Guid that is always the same for the same text (the IDs of hotspots, default mappings and library actions).
        /// </summary>
        internal static Guid StableGuid(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
