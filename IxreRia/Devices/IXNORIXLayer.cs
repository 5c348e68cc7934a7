using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class IXNORIXLayer
    {
        public IxreRia.Devices.IXNORIXColorModeEnum ColorMode { get; set; }

        public System.Drawing.Color DualModeColor1 { get; set; }

        public System.Drawing.Color DualModeColor2 { get; set; }

        public System.Drawing.Color GamingColor { get; set; }

        public System.Drawing.Color Z1And4Color { get; set; }

        public System.Drawing.Color Z2Color { get; set; }

        public System.Drawing.Color Z3Color { get; set; }

        public System.Drawing.Color Z5And6Color { get; set; }

        public System.Drawing.Color Z7Color { get; set; }
    }
}
