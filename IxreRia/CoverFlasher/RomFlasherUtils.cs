using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.CoverFlasher
{
    public static class RomFlasherUtils
    {
        public delegate bool OnProgress(double progress, Operations operationID, string message);

        public enum Operations { Error, Verify, Writing }

        public static bool FlashFirmware(IxreRia.CoverFlasher.RomFlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            throw new NotImplementedException();
        }

        public static event EventHandler OnCheckFirmware;
    }
}
