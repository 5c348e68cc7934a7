using System.Collections.Generic;
using System.Drawing;

namespace IxreRia.Devices
{
    /// <summary>
    /// The built-in colour presets of the Apex keyboard (offered by the presets dialog; a preset index is the index in
    /// <see cref="GetPresets"/>).
    /// </summary>
    public static class ApexPresets
    {
        /// <summary>
        /// The presets, as new layers (the caller may change them): zones 1-5, shown as sent.
        /// </summary>
        public static List<IxreRia.Devices.ApexLayer> GetPresets()
        {
            return new List<ApexLayer>
            {
                Preset(Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255)),
                Preset(Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 0)),
                Preset(Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0)),
                Preset(Color.FromArgb(255, 255, 255), Color.FromArgb(255, 255, 255), Color.FromArgb(255, 255, 255), Color.FromArgb(255, 255, 255), Color.FromArgb(255, 255, 255)),
                Preset(Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255), Color.FromArgb(255, 0, 255)),
                Preset(Color.FromArgb(255, 0, 0), Color.FromArgb(255, 128, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 128, 0), Color.FromArgb(255, 0, 0)),
                Preset(Color.FromArgb(0, 255, 255), Color.FromArgb(0, 128, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(128, 0, 255), Color.FromArgb(0, 255, 255))
            };
        }

        private static ApexLayer Preset(Color z1, Color z2, Color z3, Color z4, Color z5)
        {
            return new ApexLayer
            {
                Z1Color = z1, Z1DisplayColor = z1, Z2Color = z2, Z2DisplayColor = z2, Z3Color = z3, Z3DisplayColor = z3,
                Z4Color = z4, Z4DisplayColor = z4, Z5Color = z5, Z5DisplayColor = z5
            };
        }
    }
}
