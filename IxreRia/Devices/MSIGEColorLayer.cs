using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One colour layer of a MSIGEColor keyboard: its lighting effect and the colours of its zones.
    /// </summary>
    public class MSIGEColorLayer : ThreeZoneColorLayer
    {
        /// <summary>
        /// The factory layer: Normal effect, zones red, green and blue, dual colours red and blue, gaming colour red.
        /// </summary>
        public MSIGEColorLayer()
        {
            ColorMode = IxreRia.Devices.MSIGEColorColorModeEnum.Normal;
        }

        /// <summary>
        /// Lighting effect of the layer (a Tag of the panel's effect combo).
        /// </summary>
        [XmlIgnore]
        public IxreRia.Devices.MSIGEColorColorModeEnum ColorMode { get; set; }

        /// <summary>
        /// <see cref="ColorMode"/> as stored in a profile (its number: several names share a value).
        /// </summary>
        [XmlElement("ColorMode")]
        public int ColorModeValue { get { return (int)ColorMode; } set { ColorMode = (IxreRia.Devices.MSIGEColorColorModeEnum)value; } }
    }
}
