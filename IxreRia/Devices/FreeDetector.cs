using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public static class FreeDetector
    {
        public static event Action<uint, int, int, int, int> FreeJoystickMoved;

        public static void SetMesureMode(bool on)
        {
            throw new NotImplementedException();
        }
    }
}
