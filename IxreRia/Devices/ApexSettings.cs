using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the Apex keyboard, stored in Profile.Settings: the keyboard region and the zone colours of each layer.
    /// </summary>
    public class ApexSettings
    {
        static ApexSettings()
        {
            // Order as the zone lists read them: modifier keys/macro column (Z5), zones 1-3, zone 4 (right keys), logo
            // strip (Z5), bottom row (Z5).
            List<Point>[] zones =
            {
                SettingsXml.Rectangle(20, 60, 60, 200), SettingsXml.Rectangle(90, 60, 160, 200), SettingsXml.Rectangle(255, 60, 160, 200),
                SettingsXml.Rectangle(420, 60, 160, 200), SettingsXml.Rectangle(585, 60, 195, 200), SettingsXml.Rectangle(20, 15, 760, 35),
                SettingsXml.Rectangle(20, 265, 760, 40)
            };
            LargeZones = SettingsXml.Scale(1, zones);
            SmallZones = SettingsXml.Scale(SettingsXml.SmallScale, zones);
        }

        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: read from the keyboard) and four layers in the
        /// first preset's colours.
        /// </summary>
        public ApexSettings()
        {
            Layers = SettingsXml.NewLayers(SettingsXml.LayerCount, () => ApexPresets.GetPresets()[0]);
        }

        /// <summary>
        /// Outlines of the zones on the key picture (7 outlines, see <see cref="SmallZones"/>).
        /// </summary>
        public static List<List<Point>> LargeZones { get; set; }

        /// <summary>
        /// Outlines of the zones in the panel's zone list: modifier keys (Z5), zones 1-4, logo (Z5), bottom row (Z5).
        /// </summary>
        public static List<List<Point>> SmallZones { get; set; }

        /// <summary>
        /// The layers by number (0..3).
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, IxreRia.Devices.ApexLayer> Layers { get; set; }

        /// <summary>
        /// <see cref="Layers"/> as stored in a profile.
        /// </summary>
        [XmlArray("Layers"), XmlArrayItem("Layer")]
        public LayerEntry<IxreRia.Devices.ApexLayer>[] LayerEntries
        {
            get { return LayerEntry<IxreRia.Devices.ApexLayer>.FromDictionary(Layers); }
            set { Layers = LayerEntry<IxreRia.Devices.ApexLayer>.ToDictionary(value); }
        }

        /// <summary>
        /// Keyboard region (layout) id; 0 = not set (int: the keyboard reports -1 when it cannot tell).
        /// </summary>
        public int Region { get; set; }
    }
}
