using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public static class ConfigClass
    {
        public static IxreRia.Utils.ConfData ConfData { get; set; }

        public static void SaveConf()
        {
            throw new NotImplementedException();
        }
    }
}
