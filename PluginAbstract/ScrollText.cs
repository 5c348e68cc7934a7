using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace PluginAbstract
{
    public class ScrollText : System.Windows.Controls.UserControl
    {
        public event RoutedEventHandler OnChange;

        public uint Rez { get; set; }

        public void SetValueNames(Dictionary<uint, string> names)
        {
            throw new NotImplementedException();
        }
    }
}
