using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class GW2KBSettings
    {
        public GW2KBSettings() { }

        public GW2KBSettings(int illuminationIntensity, int pollingRate) { }

        public int IlluminationIntensity { get; set; }

        public int PollingRate { get; set; }
    }
}
