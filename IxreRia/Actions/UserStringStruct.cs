using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public struct UserStringStruct
    {
        public List<int> ColorIndex { get; set; }

        public string UserString { get; set; }
    }
}
