/*
 * Editor for disabling a key, with no inputs: it shows nothing, saves empty press and release
 * lists, always reports a valid save state, and never reports its data as valid for switching.
 */
using System;
using IxreRia.Actions;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    public partial class DisableKeyControl : IActionListEditor
    {
        public DisableKeyControl()
        {
            InitializeComponent();
        }

        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
        }

        public void Update()
        {
        }

        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            // Empty lists are the whole saved result.
            actionsPress = new ActionList();
            actionsRelease = new ActionList();
        }

        public event EventHandler OnStateChange;

        public bool IsValidSaveState()
        {
            return true;
        }

        public bool IsDataValidForSwitching()
        {
            return false;
        }

        public void SetInitialFocus()
        {
        }
    }
}
