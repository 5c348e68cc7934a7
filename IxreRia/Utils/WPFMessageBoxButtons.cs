using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public enum WPFMessageBoxButtons
    {
        Ok,
        OK,
        OkCancel,
        YesNo
    }
}
