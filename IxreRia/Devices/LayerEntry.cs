using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One layer of a settings model as stored in a profile file: the layers dictionaries of the settings models are
    /// written as arrays of these (XmlSerializer cannot write a dictionary).
    /// </summary>
    /// <typeparam name="T">layer class</typeparam>
    public class LayerEntry<T>
    {
        /// <summary>
        /// Layer number.
        /// </summary>
        [XmlAttribute]
        public uint Key { get; set; }

        /// <summary>
        /// The layer.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// The entries of a layers dictionary (null for null), in layer order.
        /// </summary>
        public static LayerEntry<T>[] FromDictionary(Dictionary<uint, T> layers)
        {
            if (layers == null)
            {
                return null;
            }
            return layers.OrderBy(p => p.Key).Select(p => new LayerEntry<T> { Key = p.Key, Value = p.Value }).ToArray();
        }

        /// <summary>
        /// The layers dictionary of stored entries.
        /// </summary>
        public static Dictionary<uint, T> ToDictionary(LayerEntry<T>[] entries)
        {
            Dictionary<uint, T> layers = new Dictionary<uint, T>();
            if (entries != null)
            {
                foreach (LayerEntry<T> entry in entries)
                {
                    layers[entry.Key] = entry.Value;
                }
            }
            return layers;
        }
    }
}
