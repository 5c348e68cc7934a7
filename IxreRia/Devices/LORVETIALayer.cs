using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class LORVETIALayer
    {
        public IxreRia.Devices.LORVETIAColorModeEnum ColorMode { get; set; }

        public System.Drawing.Color DualModeColor1 { get; set; }

        public System.Drawing.Color DualModeColor2 { get; set; }

        public System.Drawing.Color GamingColor { get; set; }

        public System.Drawing.Color Z1Color { get; set; }

        public System.Drawing.Color Z2Color { get; set; }

        public System.Drawing.Color Z3Color { get; set; }
    }
}
