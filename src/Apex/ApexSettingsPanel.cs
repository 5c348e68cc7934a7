using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.Apex
{
    public class ApexSettingsPanel : System.Windows.Controls.UserControl, ISSPlugin.ISSSettingsEditor
    {
        public ApexSettingsPanel(BrateNix.MainGuiWindow parent) { }

        public System.Drawing.Color copiedColor;

        public bool isCanPaste;

        public bool IsEdited()
        {
            throw new NotImplementedException();
        }

        public bool IsValidSaveState()
        {
            throw new NotImplementedException();
        }

        public void Load(object settings)
        {
            throw new NotImplementedException();
        }

        public event EventHandler OnStateChange;

        public object Save()
        {
            throw new NotImplementedException();
        }

        public void SetActiveLayer(uint layer)
        {
            throw new NotImplementedException();
        }
    }
}
