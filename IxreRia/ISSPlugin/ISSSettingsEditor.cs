using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace ISSPlugin
{
    public interface ISSSettingsEditor
    {
        bool IsEdited();

        bool IsValidSaveState();

        void Load(object settings);

        event EventHandler OnStateChange;

        object Save();
    }
}
