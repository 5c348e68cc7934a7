using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public static class FREEPresets
    {
        public static void RemapByPreset(IxreRia.BLManager.Entities.Profile profile, int preset)
        {
            throw new NotImplementedException();
        }
    }
}
