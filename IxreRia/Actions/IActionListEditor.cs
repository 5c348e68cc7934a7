using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public interface IActionListEditor
    {
        bool IsDataValidForSwitching();

        bool IsValidSaveState();

        event EventHandler OnStateChange;

        void Save(out IxreRia.Actions.ActionList actionsPress, out IxreRia.Actions.ActionList actionsRelease);

        void SetInitialFocus();

        void ShowActionList(IxreRia.Actions.ActionList actionsPress, IxreRia.Actions.ActionList actionsRelease, bool doubleAction);
    }
}
