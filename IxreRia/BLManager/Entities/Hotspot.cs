using System;
using System.Collections.Generic;
using System.Windows;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A clickable region (polygon) of a device picture: one key or button with its default key.
    /// </summary>
    public class Hotspot
    {
        /// <summary>
        /// Outline of the region on the picture (empty for a hotspot that has no region, e.g. a custom trigger's).
        /// </summary>
        public IEnumerable<Point> Coordinates { get; set; } = new Point[0];

        /// <summary>
        /// ID of the hotspot (mappings refer to it).
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// HID usage of the key (with <see cref="Page"/>).
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// Where the key label is drawn.
        /// </summary>
        public Rect LabelRectangle { get; set; }

        /// <summary>
        /// Name of the key or button.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// HID page of the key (7 keyboard, 9 mouse buttons).
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Kind of hotspot for the gamepad filters (0 none; 1-4 left stick, 5-8 left stick pressed, 11-14 right stick,
        /// 15-18 right stick pressed).
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Name of the default key (a key of the action library).
        /// </summary>
        internal string DefaultKey { get; set; }

        /// <summary>
        /// Name of the hotspot that mirrors this one for left-handed use (null for none).
        /// </summary>
        internal string Mirror { get; set; }

        /// <summary>
        /// True for a hot key (keyset hot key row).
        /// </summary>
        internal bool IsHotKey { get; set; }
    }
}
