using System.Collections.Generic;
using System.Windows;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the IXNORIX keyboard (GT72 key colours), stored in Profile.Settings: the keyboard region and per layer (and for the sleep layer, used while the computer sleeps) the lighting effect and the zone colours.
    /// </summary>
    public class IXNORIXSettings : LayeredSettings<IxreRia.Devices.IXNORIXLayer>
    {
        static IXNORIXSettings()
        {
            List<List<Point>> zones = new List<List<Point>>
            {
                SettingsXml.Rectangle(20, 40, 250, 180), SettingsXml.Rectangle(275, 40, 250, 180), SettingsXml.Rectangle(530, 40, 250, 180),
                SettingsXml.Rectangle(0, 40, 15, 180), SettingsXml.Rectangle(20, 240, 375, 25), SettingsXml.Rectangle(405, 240, 375, 25),
                SettingsXml.Rectangle(350, 280, 100, 30)
            };
            LargeZones = zones.GetRange(0, 3);
            SmallZones = SettingsXml.Scale(SettingsXml.SmallScale, zones.ToArray());
            SmallDualZones = SettingsXml.Scale(SettingsXml.SmallScale, SettingsXml.Rectangle(20, 40, 375, 180), SettingsXml.Rectangle(405, 40, 375, 180));
        }

        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers; the sleep layer is off.
        /// </summary>
        public IXNORIXSettings() : this(0, null, null)
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied; a null sleep layer gives one that is off).
        /// </summary>
        public IXNORIXSettings(byte region, Dictionary<uint, IxreRia.Devices.IXNORIXLayer> layers, IxreRia.Devices.IXNORIXLayer sleepLayer) : base(region, layers)
        {
            SleepLayer = sleepLayer ?? new IxreRia.Devices.IXNORIXLayer { ColorMode = IxreRia.Devices.IXNORIXColorModeEnum.Graph_Freespin };
        }

        /// <summary>
        /// Lighting while the computer sleeps (effect: a Tag of the sleep effect combo, 0 = off).
        /// </summary>
        public IxreRia.Devices.IXNORIXLayer SleepLayer { get; set; }

        /// <summary>
        /// Outlines of keyboard zones 1-3 on the key picture.
        /// </summary>
        public static List<List<Point>> LargeZones { get; set; }

        /// <summary>
        /// Outlines of zones 1-7 in the panel's zone list: keyboard left, middle, right, left side, light bar left and right, logo (the gaming zone uses the first).
        /// </summary>
        public static List<List<Point>> SmallZones { get; set; }

        /// <summary>
        /// Outlines of the two Dual Color zones in the panel's zone list.
        /// </summary>
        public static List<List<Point>> SmallDualZones { get; set; }
    }
}
