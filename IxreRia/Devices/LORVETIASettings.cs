using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the LORVETIA keyboard (GT70 key colours), stored in Profile.Settings: the keyboard region and per layer the lighting effect and the zone colours.
    /// </summary>
    public class LORVETIASettings
    {
        static LORVETIASettings()
        {
            LargeZones = SettingsXml.ThreeParts(1);
            SmallZones = SettingsXml.ThreeParts(SettingsXml.SmallScale);
            SmallDualZones = SettingsXml.TwoHalves(SettingsXml.SmallScale);
        }

        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        public LORVETIASettings()
        {
            Layers = SettingsXml.NewLayers(SettingsXml.LayerCount, () => new IxreRia.Devices.LORVETIALayer());
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public LORVETIASettings(byte region, Dictionary<uint, IxreRia.Devices.LORVETIALayer> layers)
        {
            Region = region;
            Layers = layers ?? SettingsXml.NewLayers(SettingsXml.LayerCount, () => new IxreRia.Devices.LORVETIALayer());
        }

        /// <summary>
        /// Keyboard region (layout) id; 0 = not set.
        /// </summary>
        public byte Region { get; set; }

        /// <summary>
        /// The layers by number (0..3).
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, IxreRia.Devices.LORVETIALayer> Layers { get; set; }

        /// <summary>
        /// <see cref="Layers"/> as stored in a profile.
        /// </summary>
        [XmlArray("Layers"), XmlArrayItem("Layer")]
        public LayerEntry<IxreRia.Devices.LORVETIALayer>[] LayerEntries
        {
            get { return LayerEntry<IxreRia.Devices.LORVETIALayer>.FromDictionary(Layers); }
            set { Layers = LayerEntry<IxreRia.Devices.LORVETIALayer>.ToDictionary(value); }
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
