using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// What the settings of the layered keyboards share: the keyboard region and the layers by number, stored in a profile as entries.
    /// </summary>
    public abstract class LayeredSettings<TLayer> where TLayer : new()
    {
        /// <summary>
        /// The factory settings: region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        protected LayeredSettings() : this(0, null)
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied; null gives four factory layers).
        /// </summary>
        protected LayeredSettings(byte region, Dictionary<uint, TLayer> layers)
        {
            Region = region;
            Layers = layers ?? SettingsXml.NewLayers(SettingsXml.LayerCount, () => new TLayer());
        }

        /// <summary>
        /// Keyboard region (layout) id; 0 = not set.
        /// </summary>
        public byte Region { get; set; }

        /// <summary>
        /// The layers by number (0..3).
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, TLayer> Layers { get; set; }

        /// <summary>
        /// <see cref="Layers"/> as stored in a profile.
        /// </summary>
        [XmlArray("Layers"), XmlArrayItem("Layer")]
        public LayerEntry<TLayer>[] LayerEntries
        {
            get { return LayerEntry<TLayer>.FromDictionary(Layers); }
            set { Layers = LayerEntry<TLayer>.ToDictionary(value); }
        }
    }
}
