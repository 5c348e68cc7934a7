using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.UserControls
{
    public class EditBox : System.Windows.Controls.TextBox
    {
        public object NewText { get; set; }

        public static readonly DependencyProperty NewTextProperty;

        public void StartEdit()
        {
            throw new NotImplementedException();
        }
    }
}
