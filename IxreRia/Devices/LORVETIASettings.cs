using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class LORVETIASettings
    {
        public LORVETIASettings() { }

        public LORVETIASettings(byte region, Dictionary<uint, IxreRia.Devices.LORVETIALayer> layers) { }

        public static List<List<Point>> LargeZones { get; set; }

        public Dictionary<uint, IxreRia.Devices.LORVETIALayer> Layers { get; set; }

        public byte Region { get; set; }

        public static List<List<Point>> SmallDualZones { get; set; }

        public static List<List<Point>> SmallZones { get; set; }
    }
}
