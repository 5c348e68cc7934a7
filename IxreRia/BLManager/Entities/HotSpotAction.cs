using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class HotSpotAction : DependencyObject
    {
        public System.Drawing.Color BackgroundColor { get; set; }

        public string Caption { get; set; }

        public System.Drawing.Color ForegroundColor { get; set; }

        public System.Windows.Media.FontFamily MyFontFamily { get; set; }

        public double MyFontSize { get; set; }

        public FontStyle MyFontStyle { get; set; }

        public FontWeight MyFontWeight { get; set; }

        public string MyTooltip { get; set; }
    }
}
