using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One colour layer of a LORVETIA keyboard: its lighting effect and the colours of its zones.
    /// </summary>
    public class LORVETIALayer : ThreeZoneColorLayer
    {
        /// <summary>
        /// The factory layer: Normal effect, zones red, green and blue, dual colours red and blue, gaming colour red.
        /// </summary>
        public LORVETIALayer()
        {
            ColorMode = IxreRia.Devices.LORVETIAColorModeEnum.Normal;
        }

        /// <summary>
        /// Lighting effect of the layer (a Tag of the panel's effect combo).
        /// </summary>
        [XmlIgnore]
        public IxreRia.Devices.LORVETIAColorModeEnum ColorMode { get; set; }

        /// <summary>
        /// <see cref="ColorMode"/> as stored in a profile (its number: several names share a value).
        /// </summary>
        [XmlElement("ColorMode")]
        public int ColorModeValue { get { return (int)ColorMode; } set { ColorMode = (IxreRia.Devices.LORVETIAColorModeEnum)value; } }
    }
}
