using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace ISSPlugin
{
    public interface ISSDevicePlugin
    {
        ISSPlugin.ISSEditor GetEditor();

        ISSPlugin.ISSSettingsEditor GetSettingsEditor();
    }
}
