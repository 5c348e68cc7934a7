using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace FontDialogWPF
{
    public class FontChooser : Window
    {
        public System.Windows.Media.FontFamily SelectedFontFamily { get; set; }

        public double SelectedFontSize { get; set; }

        public FontStyle SelectedFontStyle { get; set; }

        public FontWeight SelectedFontWeight { get; set; }
    }
}
