using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class ApexLayer
    {
        public System.Drawing.Color Z1Color { get; set; }

        public System.Drawing.Color Z1DisplayColor { get; set; }

        public System.Drawing.Color Z2Color { get; set; }

        public System.Drawing.Color Z2DisplayColor { get; set; }

        public System.Drawing.Color Z3Color { get; set; }

        public System.Drawing.Color Z3DisplayColor { get; set; }

        public System.Drawing.Color Z4Color { get; set; }

        public System.Drawing.Color Z4DisplayColor { get; set; }

        public System.Drawing.Color Z5Color { get; set; }

        public System.Drawing.Color Z5DisplayColor { get; set; }
    }
}
