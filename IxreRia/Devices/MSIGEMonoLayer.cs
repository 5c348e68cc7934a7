using System;
using System.Xml.Serialization;

namespace IxreRia.Devices
{
    /// <summary>
    /// One layer of an MSIGEMono keyboard (single-colour, red backlight): the brightness of its two zones.
    /// </summary>
    public class MSIGEMonoLayer
    {
        /// <summary>
        /// Highest brightness (the panel's sliders run from 0 to 100).
        /// </summary>
        public const byte MaxIntensity = 100;

        /// <summary>
        /// The factory layer: both zones at full brightness.
        /// </summary>
        public MSIGEMonoLayer()
        {
            Z1Intensity = MaxIntensity;
            Z2Intensity = MaxIntensity;
        }

        /// <summary>
        /// Brightness of zone 1 (left part of the keyboard), 0..100.
        /// </summary>
        public byte Z1Intensity { get; set; }

        /// <summary>
        /// Brightness of zone 2 (right part of the keyboard), 0..100.
        /// </summary>
        public byte Z2Intensity { get; set; }

        /// <summary>
        /// Zone 1 as shown on the key picture: the backlight red at its brightness. Setting it sets the brightness from the
        /// colour's brightest channel.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z1DisplayColor
        {
            get { return ToDisplayColor(Z1Intensity); }
            set { Z1Intensity = ToIntensity(value); }
        }

        /// <summary>
        /// Zone 2 as shown on the key picture (see <see cref="Z1DisplayColor"/>).
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Z2DisplayColor
        {
            get { return ToDisplayColor(Z2Intensity); }
            set { Z2Intensity = ToIntensity(value); }
        }

        private static System.Drawing.Color ToDisplayColor(byte intensity)
        {
            return System.Drawing.Color.FromArgb(255, Math.Min((int)intensity, MaxIntensity) * 255 / MaxIntensity, 0, 0);
        }

        private static byte ToIntensity(System.Drawing.Color color)
        {
            return (byte)(Math.Max(color.R, Math.Max(color.G, color.B)) * MaxIntensity / 255);
        }
    }
}
