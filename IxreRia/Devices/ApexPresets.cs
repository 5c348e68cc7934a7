using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public static class ApexPresets
    {
        public static List<IxreRia.Devices.ApexLayer> GetPresets()
        {
            throw new NotImplementedException();
        }
    }
}
