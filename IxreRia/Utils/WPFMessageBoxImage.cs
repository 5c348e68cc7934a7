using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public enum WPFMessageBoxImage
    {
        Error,
        Exclamation,
        Information,
        None,
        Question,
        Stop,
        Time,
        Warning
    }
}
