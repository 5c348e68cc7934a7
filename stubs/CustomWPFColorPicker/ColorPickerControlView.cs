using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace CustomWPFColorPicker
{
    public class ColorPickerControlView : System.Windows.Controls.UserControl
    {
        public event EventHandler ColorChange;

        public SolidColorBrush CurrentColor { get; set; }
    }
}
