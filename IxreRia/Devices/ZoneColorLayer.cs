using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// The colours the colour layers of the zoned keyboards share: zones 2 and 3, the Dual Color effect and the Gaming effect.
    /// </summary>
    public abstract class ZoneColorLayer
    {
        /// <summary>
        /// The factory colours: zones 2 and 3 green and blue, dual colours red and blue, gaming colour red.
        /// </summary>
        protected ZoneColorLayer()
        {
            Z2Color = System.Drawing.Color.FromArgb(0, 255, 0);
            Z3Color = System.Drawing.Color.FromArgb(0, 0, 255);
            DualModeColor1 = System.Drawing.Color.FromArgb(255, 0, 0);
            DualModeColor2 = System.Drawing.Color.FromArgb(0, 0, 255);
            GamingColor = System.Drawing.Color.FromArgb(255, 0, 0);
        }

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
