using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.UserControls
{
    public enum D3Class
    {
        Barbarian,
        DemonHunter,
        Monk,
        WitchDoctor,
        Wizard
    }
}
