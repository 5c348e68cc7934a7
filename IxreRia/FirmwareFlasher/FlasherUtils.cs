using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.FirmwareFlasher
{
    public static class FlasherUtils
    {
        public delegate bool OnProgress(double progress, Operations operationID, string message);

        public enum Operations { Message, Verifying, Writing }

        public static bool FlashFirmware(IxreRia.FirmwareFlasher.FlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            throw new NotImplementedException();
        }

        public static bool FlashFirmwareBootMode(IxreRia.FirmwareFlasher.FlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            throw new NotImplementedException();
        }

        public static event EventHandler OnCheckFirmware;
    }
}
