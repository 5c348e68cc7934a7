using System;

namespace IxreRia.BLManager
{
    /// <summary>
    /// Descriptor of a connected device: its definition (ID, type) and the PhysicalID it reports.
    /// </summary>
    public struct DeviceInfoStruct
    {
        /// <summary>
        /// Type of the device, from its definition.
        /// </summary>
        public IxreRia.BLManager.Entities.DeviceType DeviceType { get; set; }

        /// <summary>
        /// ID of the device definition (Device.ID).
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// PhysicalID the device reports, e.g. "VID_1038&amp;PID_1200".
        /// </summary>
        public string PhysicalID { get; set; }
    }
}
