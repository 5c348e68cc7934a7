using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class ApexSettings
    {
        public ApexSettings() { }

        public static List<List<Point>> LargeZones { get; set; }

        public Dictionary<uint, IxreRia.Devices.ApexLayer> Layers { get; set; }

        public int Region { get; set; }

        public static List<List<Point>> SmallZones { get; set; }
    }
}
