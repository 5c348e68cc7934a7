using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class DevicePicture
    {
        public IxreRia.BLManager.Entities.HotspotCollection Hotspots { get; set; }

        public List<ImageSource> Images { get; set; }
    }
}
