using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// A colour layer of the three-zone keyboards (DALMERA, LORVETIA, MSIGEColor): the shared colours and zone 1.
    /// </summary>
    public abstract class ThreeZoneColorLayer : ZoneColorLayer
    {
        /// <summary>
        /// The factory colours: zones red, green and blue, dual colours red and blue, gaming colour red.
        /// </summary>
        protected ThreeZoneColorLayer()
        {
            Z1Color = System.Drawing.Color.FromArgb(255, 0, 0);
        }

        /// <summary>
        /// Colour of zone 1 (left part of the keyboard).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z1Color { get; set; }

        /// <summary>
        /// <see cref="Z1Color"/> as stored in a profile ("AARRGGBB").
        /// </summary>
        [XmlElement("Z1Color")]
        public string Z1ColorText { get { return SettingsXml.ToText(Z1Color); } set { Z1Color = SettingsXml.FromText(value); } }
    }
}
