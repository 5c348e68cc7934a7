using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.Apex
{
    public class ColorZoneSliders : System.Windows.Controls.UserControl
    {
        public BrateNix.Apex.ApexSettingsPanel parent;
    }
}
