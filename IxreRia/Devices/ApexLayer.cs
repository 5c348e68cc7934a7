using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One colour layer of an Apex keyboard (also a colour preset): the colours of its five zones, as sent to the keyboard and as shown on screen.
    /// </summary>
    public class ApexLayer
    {
        /// <summary>
        /// A layer with every zone black (off); ApexSettings and ApexPresets give the factory colours.
        /// </summary>
        public ApexLayer()
        {
        }

        /// <summary>
        /// Colour of zone 1 (left keys) as sent to the keyboard.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z1Color { get; set; }

        /// <summary>
        /// <see cref="Z1Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z1Color")]
        public string Z1ColorText { get { return SettingsXml.ToText(Z1Color); } set { Z1Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 1 (left keys) as shown on screen.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z1DisplayColor { get; set; }

        /// <summary>
        /// <see cref="Z1DisplayColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z1DisplayColor")]
        public string Z1DisplayColorText { get { return SettingsXml.ToText(Z1DisplayColor); } set { Z1DisplayColor = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 2 as sent to the keyboard.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z2Color { get; set; }

        /// <summary>
        /// <see cref="Z2Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z2Color")]
        public string Z2ColorText { get { return SettingsXml.ToText(Z2Color); } set { Z2Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 2 as shown on screen.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z2DisplayColor { get; set; }

        /// <summary>
        /// <see cref="Z2DisplayColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z2DisplayColor")]
        public string Z2DisplayColorText { get { return SettingsXml.ToText(Z2DisplayColor); } set { Z2DisplayColor = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 3 as sent to the keyboard.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z3Color { get; set; }

        /// <summary>
        /// <see cref="Z3Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z3Color")]
        public string Z3ColorText { get { return SettingsXml.ToText(Z3Color); } set { Z3Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 3 as shown on screen.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z3DisplayColor { get; set; }

        /// <summary>
        /// <see cref="Z3DisplayColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z3DisplayColor")]
        public string Z3DisplayColorText { get { return SettingsXml.ToText(Z3DisplayColor); } set { Z3DisplayColor = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 4 (right keys) as sent to the keyboard.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z4Color { get; set; }

        /// <summary>
        /// <see cref="Z4Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z4Color")]
        public string Z4ColorText { get { return SettingsXml.ToText(Z4Color); } set { Z4Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 4 (right keys) as shown on screen.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z4DisplayColor { get; set; }

        /// <summary>
        /// <see cref="Z4DisplayColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z4DisplayColor")]
        public string Z4DisplayColorText { get { return SettingsXml.ToText(Z4DisplayColor); } set { Z4DisplayColor = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 5 (modifier keys and logo) as sent to the keyboard.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z5Color { get; set; }

        /// <summary>
        /// <see cref="Z5Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z5Color")]
        public string Z5ColorText { get { return SettingsXml.ToText(Z5Color); } set { Z5Color = SettingsXml.FromText(value); } }

        /// <summary>
        /// Colour of zone 5 (modifier keys and logo) as shown on screen.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z5DisplayColor { get; set; }

        /// <summary>
        /// <see cref="Z5DisplayColor"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z5DisplayColor")]
        public string Z5DisplayColorText { get { return SettingsXml.ToText(Z5DisplayColor); } set { Z5DisplayColor = SettingsXml.FromText(value); } }
    }
}
