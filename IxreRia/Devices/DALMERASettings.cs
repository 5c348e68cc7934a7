using System.Collections.Generic;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the DALMERA keyboard (GS key colours), stored in Profile.Settings: the keyboard region and per layer the lighting effect and the zone colours.
    /// </summary>
    public class DALMERASettings : ThreeZoneSettings<IxreRia.Devices.DALMERALayer>
    {
        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        public DALMERASettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public DALMERASettings(byte region, Dictionary<uint, IxreRia.Devices.DALMERALayer> layers) : base(region, layers)
        {
        }
    }
}
