using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public interface IActionEditor
    {
        IxreRia.Actions.ActionAbstract Create();

        string GetActionTemplateName();

        Type GetEditorType();

        bool IsValid();

        void Load(IxreRia.Actions.ActionAbstract action);

        event EventHandler OnChange;

        IxreRia.Actions.ActionAbstract Save();
    }
}
