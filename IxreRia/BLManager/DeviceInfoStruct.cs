using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager
{
    public struct DeviceInfoStruct
    {
        public IxreRia.BLManager.Entities.DeviceType DeviceType { get; set; }

        public Guid ID { get; set; }

        public string PhysicalID { get; set; }
    }
}
