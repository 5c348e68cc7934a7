using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.DownloaderEngine
{
    public static class UpdateClient
    {
        public enum Operations { Applying, Downloading, Extracting }

        public static bool? NewUpdateAvailable(bool manual)
        {
            throw new NotImplementedException();
        }
    }
}
