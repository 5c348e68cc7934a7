using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix
{
    public class MessageBoxViewModel
    {
        public MessageBoxViewModel(BrateNix.WPFMessageBox owner, string title, string message, string details, string checkBoxText, IxreRia.Utils.WPFMessageBoxButtons buttonOption, IxreRia.Utils.WPFMessageBoxImage image) { }
    }
}
