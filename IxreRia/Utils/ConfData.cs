using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public class ConfData
    {
        public int GuiState { get; set; }
    }
}
