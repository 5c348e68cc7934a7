using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class IXNORIXSettings
    {
        public IXNORIXSettings() { }

        public IXNORIXSettings(byte region, Dictionary<uint, IxreRia.Devices.IXNORIXLayer> layers, IxreRia.Devices.IXNORIXLayer sleepLayer) { }

        public static List<List<Point>> LargeZones { get; set; }

        public Dictionary<uint, IxreRia.Devices.IXNORIXLayer> Layers { get; set; }

        public byte Region { get; set; }

        public IxreRia.Devices.IXNORIXLayer SleepLayer { get; set; }

        public static List<List<Point>> SmallDualZones { get; set; }

        public static List<List<Point>> SmallZones { get; set; }
    }
}
