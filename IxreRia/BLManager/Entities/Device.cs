using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Device
    {
        public Device() { }

        public Device(Guid id) { }

        public IxreRia.BLManager.Entities.DevicePicture DevicePicture { get; set; }

        public IxreRia.BLManager.Entities.DeviceType DeviceType { get; set; }

        public object GetCustomDeviceData(IxreRia.BLManager.Entities.CustomDeviceDataTypeEnum type)
        {
            throw new NotImplementedException();
        }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public string PhysicalID { get; set; }
    }
}
