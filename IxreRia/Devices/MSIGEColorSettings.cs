using System.Collections.Generic;
using System.Windows;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the MSIGEColor keyboard, stored in Profile.Settings: the keyboard region and per layer the lighting effect and the zone colours.
    /// </summary>
    public class MSIGEColorSettings : LayeredSettings<IxreRia.Devices.MSIGEColorLayer>
    {
        static MSIGEColorSettings()
        {
            LargeZones = SettingsXml.ThreeParts(1);
            SmallZones = SettingsXml.ThreeParts(SettingsXml.SmallScale);
            SmallDualZones = SettingsXml.TwoHalves(SettingsXml.SmallScale);
        }

        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        public MSIGEColorSettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public MSIGEColorSettings(byte region, Dictionary<uint, IxreRia.Devices.MSIGEColorLayer> layers) : base(region, layers)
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
