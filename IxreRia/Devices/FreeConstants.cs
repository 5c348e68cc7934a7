using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public static class FreeConstants
    {
        public enum DirectionalAdjustmentModeEnum { Both, EightDir, EightWay, EightWayDirectional, FourDir, FourWay, FourWayDirectional, Mouse }

        public enum MouseAccelerationMode { EaseIn, EaseOut, Instant, Linear, Slow, Undefined }
    }
}
