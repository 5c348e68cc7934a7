using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class MSIGEMonoSettings
    {
        public MSIGEMonoSettings() { }

        public MSIGEMonoSettings(byte region, Dictionary<uint, IxreRia.Devices.MSIGEMonoLayer> layers) { }

        public static List<List<Point>> LargeZones { get; set; }

        public Dictionary<uint, IxreRia.Devices.MSIGEMonoLayer> Layers { get; set; }

        public byte Region { get; set; }
    }
}
