using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace CustomWPFColorPicker
{
    public class DialogEventArgs : EventArgs
    {
        public CustomWPFColorPicker.DialogResult DialogResult { get; set; }

        public SolidColorBrush SelectedColor { get; set; }
    }
}
