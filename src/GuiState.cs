using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix
{
    public enum GuiState
    {
        ACTIONS,
        Buttons,
        Colors,
        CustomTriggers,
        NoDevice,
        OnBoardProfiles,
        Properties,
        Settings,
        SplashScreen,
        Statistics
    }
}
