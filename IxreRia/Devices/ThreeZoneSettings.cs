using System.Collections.Generic;
using System.Windows;

namespace IxreRia.Devices
{
    /// <summary>
    /// What the settings of the three-zone keyboards (DALMERA, LORVETIA, MSIGEColor) share: the layered settings and the
    /// outlines of the zones (each keyboard has its own lists).
    /// </summary>
    public abstract class ThreeZoneSettings<TLayer> : LayeredSettings<TLayer> where TLayer : ThreeZoneColorLayer, new()
    {
        static ThreeZoneSettings()
        {
            LargeZones = SettingsXml.ThreeParts(1);
            SmallZones = SettingsXml.ThreeParts(SettingsXml.SmallScale);
            SmallDualZones = SettingsXml.TwoHalves(SettingsXml.SmallScale);
        }

        /// <summary>
        /// The factory settings: region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        protected ThreeZoneSettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        protected ThreeZoneSettings(byte region, Dictionary<uint, TLayer> layers) : base(region, layers)
        {
        }

        /// <summary>
        /// Outlines of zones 1-3 on the key picture.
        /// </summary>
        public static List<List<Point>> LargeZones { get; set; }

        /// <summary>
        /// Outlines of zones 1-3 in the panel's zone list (the gaming zone uses the first).
        /// </summary>
        public static List<List<Point>> SmallZones { get; set; }

        /// <summary>
        /// Outlines of the two Dual Color zones in the panel's zone list.
        /// </summary>
        public static List<List<Point>> SmallDualZones { get; set; }
    }
}
