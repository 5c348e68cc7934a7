using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public enum IXNORIXColorModeEnum
    {
        Attract,
        Custom,
        Dual_Color,
        Full_Color_Intro,
        Gaming,
        Gaming2,
        Gaming3,
        Graph_Freespin,
        Local_Progressive
    }
}
