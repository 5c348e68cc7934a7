using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class MSIGEMonoLayer
    {
        public System.Drawing.Color Z1DisplayColor { get; set; }

        public byte Z1Intensity { get; set; }

        public System.Drawing.Color Z2DisplayColor { get; set; }

        public byte Z2Intensity { get; set; }
    }
}
