using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One colour layer of an IXNORIX keyboard (also its sleep layer): its lighting effect and the colours of its zones.
    /// </summary>
    public class IXNORIXLayer : ZoneColorLayer
    {
        /// <summary>
        /// The factory layer: Normal effect, keyboard zones red, green and blue, light bar and logo white, dual colours red and blue, gaming colour red.
        /// </summary>
        public IXNORIXLayer()
        {
            ColorMode = IxreRia.Devices.IXNORIXColorModeEnum.Normal;
            Z1And4Color = System.Drawing.Color.FromArgb(255, 0, 0);
            Z5And6Color = System.Drawing.Color.FromArgb(255, 255, 255);
            Z7Color = System.Drawing.Color.FromArgb(255, 255, 255);
        }

        /// <summary>
        /// Lighting effect of the layer (a Tag of the panel's effect combo).
        /// </summary>
        [XmlIgnore]
        public IxreRia.Devices.IXNORIXColorModeEnum ColorMode { get; set; }

        /// <summary>
        /// <see cref="ColorMode"/> as stored in a profile (its number: several names share a value).
        /// </summary>
        [XmlElement("ColorMode")]
        public int ColorModeValue { get { return (int)ColorMode; } set { ColorMode = (IxreRia.Devices.IXNORIXColorModeEnum)value; } }

        /// <summary>
        /// Colour of zones 1 and 4 (left part of the keyboard and left side).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z1And4Color { get; set; }

        /// <summary>
        /// <see cref="Z1And4Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z1And4Color")]
        public string Z1And4ColorText { get { return SettingsXml.ToText(Z1And4Color); } set { Z1And4Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zones 5 and 6 (front light bar, left and right).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z5And6Color { get; set; }

        /// <summary>
        /// <see cref="Z5And6Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z5And6Color")]
        public string Z5And6ColorText { get { return SettingsXml.ToText(Z5And6Color); } set { Z5And6Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 7 (logo).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z7Color { get; set; }

        /// <summary>
        /// <see cref="Z7Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z7Color")]
        public string Z7ColorText { get { return SettingsXml.ToText(Z7Color); } set { Z7Color = SettingsXml.FromText(value); } }
    }
}
