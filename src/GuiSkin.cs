using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix
{
    public enum GuiSkin
    {
        Black,
        Diablo3,
        SteelSkin,
        WOW
    }
}
