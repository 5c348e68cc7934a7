using System.Collections.Generic;
using System.Windows;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the MSIGEMono keyboard (single colour), stored in Profile.Settings: the keyboard region and per layer the brightness of its two zones.
    /// </summary>
    public class MSIGEMonoSettings : LayeredSettings<IxreRia.Devices.MSIGEMonoLayer>
    {
        static MSIGEMonoSettings()
        {
            LargeZones = SettingsXml.TwoHalves(1);
        }

        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four layers at full brightness.
        /// </summary>
        public MSIGEMonoSettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public MSIGEMonoSettings(byte region, Dictionary<uint, IxreRia.Devices.MSIGEMonoLayer> layers) : base(region, layers)
        {
        }

        /// <summary>
        /// Outlines of zones 1 and 2 on the key picture.
        /// </summary>
        public static List<List<Point>> LargeZones { get; set; }
    }
}
