using System.Collections.Generic;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the MSIGEColor keyboard, stored in Profile.Settings: the keyboard region and per layer the lighting effect and the zone colours.
    /// </summary>
    public class MSIGEColorSettings : ThreeZoneSettings<IxreRia.Devices.MSIGEColorLayer>
    {
        /// <summary>
        /// The factory settings ("Restore Defaults"): region 0 (not set: the panel reads it from the keyboard) and four factory layers.
        /// </summary>
        public MSIGEColorSettings()
        {
        }

        /// <summary>
        /// Settings with the given region and layers (the layers are kept, not copied).
        /// </summary>
        public MSIGEColorSettings(byte region, Dictionary<uint, IxreRia.Devices.MSIGEColorLayer> layers) : base(region, layers)
        {
        }
    }
}
