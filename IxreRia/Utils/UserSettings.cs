using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public static class UserSettings
    {
        public static Guid LastSelectedDevice { get; set; }

        public static Guid LastSelectedProfile { get; set; }
    }
}
