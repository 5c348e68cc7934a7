using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One colour layer of an IXNORIX keyboard (also its sleep layer): its lighting effect and the colours of its zones.
    /// </summary>
    public class IXNORIXLayer
    {
        /// <summary>
        /// The factory layer: Normal effect, keyboard zones red, green and blue, light bar and logo white, dual colours red and blue, gaming colour red.
        /// </summary>
        public IXNORIXLayer()
        {
            ColorMode = IxreRia.Devices.IXNORIXColorModeEnum.Normal;
            Z1And4Color = System.Drawing.Color.FromArgb(255, 0, 0);
            Z2Color = System.Drawing.Color.FromArgb(0, 255, 0);
            Z3Color = System.Drawing.Color.FromArgb(0, 0, 255);
            Z5And6Color = System.Drawing.Color.FromArgb(255, 255, 255);
            Z7Color = System.Drawing.Color.FromArgb(255, 255, 255);
            DualModeColor1 = System.Drawing.Color.FromArgb(255, 0, 0);
            DualModeColor2 = System.Drawing.Color.FromArgb(0, 0, 255);
            GamingColor = System.Drawing.Color.FromArgb(255, 0, 0);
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
        /// Colour of zone 2 (middle part of the keyboard).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z2Color { get; set; }

        /// <summary>
        /// <see cref="Z2Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z2Color")]
        public string Z2ColorText { get { return SettingsXml.ToText(Z2Color); } set { Z2Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 3 (right part of the keyboard).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z3Color { get; set; }

        /// <summary>
        /// <see cref="Z3Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z3Color")]
        public string Z3ColorText { get { return SettingsXml.ToText(Z3Color); } set { Z3Color = SettingsXml.FromText(value); } }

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

        /// <summary>
        /// First colour of the Dual Color effect.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color DualModeColor1 { get; set; }

        /// <summary>
        /// <see cref="DualModeColor1"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("DualModeColor1")]
        public string DualModeColor1Text { get { return SettingsXml.ToText(DualModeColor1); } set { DualModeColor1 = SettingsXml.FromText(value); } }

        /// <summary>
        /// Second colour of the Dual Color effect.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color DualModeColor2 { get; set; }

        /// <summary>
        /// <see cref="DualModeColor2"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("DualModeColor2")]
        public string DualModeColor2Text { get { return SettingsXml.ToText(DualModeColor2); } set { DualModeColor2 = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of the Gaming effect.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color GamingColor { get; set; }

        /// <summary>
        /// <see cref="GamingColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("GamingColor")]
        public string GamingColorText { get { return SettingsXml.ToText(GamingColor); } set { GamingColor = SettingsXml.FromText(value); } }
    }
}
