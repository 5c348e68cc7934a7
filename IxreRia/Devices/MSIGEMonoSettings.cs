using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the MSIGEMono keyboard (single colour), stored in Profile.Settings: the keyboard region and per layer the brightness of its two zones.
    /// </summary>
    public class MSIGEMonoSettings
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
            Layers = SettingsXml.NewLayers(SettingsXml.LayerCount, () => new IxreRia.Devices.MSIGEMonoLayer());
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public MSIGEMonoSettings(byte region, Dictionary<uint, IxreRia.Devices.MSIGEMonoLayer> layers)
        {
            Region = region;
            Layers = layers ?? SettingsXml.NewLayers(SettingsXml.LayerCount, () => new IxreRia.Devices.MSIGEMonoLayer());
        }

        /// <summary>
        /// Keyboard region (layout) id; 0 = not set.
        /// </summary>
        public byte Region { get; set; }

        /// <summary>
        /// The layers by number (0..3).
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, IxreRia.Devices.MSIGEMonoLayer> Layers { get; set; }

        /// <summary>
        /// <see cref="Layers"/> as stored in a profile.
        /// </summary>
        [XmlArray("Layers"), XmlArrayItem("Layer")]
        public LayerEntry<IxreRia.Devices.MSIGEMonoLayer>[] LayerEntries
        {
            get { return LayerEntry<IxreRia.Devices.MSIGEMonoLayer>.FromDictionary(Layers); }
            set { Layers = LayerEntry<IxreRia.Devices.MSIGEMonoLayer>.ToDictionary(value); }
        }

        /// <summary>
        /// Outlines of zones 1 and 2 on the key picture.
        /// </summary>
        public static List<List<Point>> LargeZones { get; set; }
    }
}
