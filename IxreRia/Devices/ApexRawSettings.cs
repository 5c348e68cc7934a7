using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class ApexRawSettings
    {
        public ApexRawSettings() { }

        public ApexRawSettings(int illuminationIntensity, int pollingRate, byte region) { }

        public int IlluminationIntensity { get; set; }

        public int PollingRate { get; set; }

        public byte Region { get; set; }
    }
}
