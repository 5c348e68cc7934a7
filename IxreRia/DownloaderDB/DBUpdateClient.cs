using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.DownloaderDB
{
    public static class DBUpdateClient
    {
        public delegate bool OnProgress(double progress, Operations operationID);

        public enum Operations { Applying, Downloading, Extracting, ReadingDBfile, WritingDBfile }

        public static bool DownloadUpdate(IxreRia.DownloaderDB.DBUpdateClient.OnProgress onProgress)
        {
            throw new NotImplementedException();
        }

        public static bool? NewUpdateAvailable(bool manual)
        {
            throw new NotImplementedException();
        }

        public static void Reboot()
        {
            throw new NotImplementedException();
        }
    }
}
