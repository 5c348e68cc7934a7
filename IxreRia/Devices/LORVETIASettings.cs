using System.Collections.Generic;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the LORVETIA keyboard (GT70 key colours), stored in Profile.Settings: the keyboard region and per layer the lighting effect and the zone colours.
    /// </summary>
    public class LORVETIASettings : ThreeZoneSettings<IxreRia.Devices.LORVETIALayer>
    {
        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        public LORVETIASettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public LORVETIASettings(byte region, Dictionary<uint, IxreRia.Devices.LORVETIALayer> layers) : base(region, layers)
        {
        }
    }
}
