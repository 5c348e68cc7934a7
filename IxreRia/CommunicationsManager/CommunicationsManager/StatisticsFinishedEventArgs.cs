using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.CommunicationsManager.CommunicationsManager
{
    public class StatisticsFinishedEventArgs : EventArgs
    {
        public object StatisticsData { get; set; }
    }
}
