using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public enum LORVETIAColorModeEnum
    {
        Audio,
        DualColor,
        DualMode2,
        Gaming,
        GamingMode,
        RandomMode
    }
}
