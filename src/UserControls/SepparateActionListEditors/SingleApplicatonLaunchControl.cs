/*
 * Edits an action list made of one external launch action through a path text box. ShowActionList
 * keeps a clone of the press list and shows the command of its single ExternalAction, or of a new
 * empty ExternalAction if the list holds anything else. Save ignores that stored action and builds
 * a new one from the current text. Every text change raises OnStateChange.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using IxreRia.Actions;
using Utilities;
using IxreRia;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for SingleApplicatonLaunchControl.xaml
    /// </summary>
    public partial class SingleApplicatonLaunchControl : UserControl, IActionListEditor
    {
        /// <summary>
        /// Set by ShowActionList and read by IsDataValidForSwitching to decide whether this control
        /// can represent the loaded list.
        /// </summary>
        ActionList actions;
        ExternalAction launchAction;
        public SingleApplicatonLaunchControl()
        {
            InitializeComponent();
        }
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            if (actionsPress == null) actionsPress = new ActionList();
            if (actionsRelease == null) actionsRelease = new ActionList();
            actions = actionsPress.Clone();
            launchAction = ExtractActionIfAvailble(actions);//If single action, the control is fit for the extraction of the value. 
            // If the press list was empty or not extractable, this shows the Command of a freshly
            // constructed ExternalAction.
            applicationPathTb.Text = launchAction.Command;
        }
        bool IsAvailableForExtraction(ActionList actions)
        {
            // Needs exactly one action, and it must be an ExternalAction; a list of two
            // ExternalActions is rejected.
            if (actions.Count == 1)
            {
                var act = actions[0];
                if (act is ExternalAction) return true;
            }
            return false;
        }
        ExternalAction ExtractActionIfAvailble(ActionList actions)
        {
            if (IsAvailableForExtraction(actions))
            {
                return actions[0] as ExternalAction;
            }
            // A new action is returned as a fallback, so ShowActionList always gets a non-null
            // result.
            return new ExternalAction();

        }
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            // The action is rebuilt from the text box alone, so any other settings of the loaded
            // action are not carried into the saved list.
            ExternalAction action= new ExternalAction(applicationPathTb.Text, false);
            actionsPress = new ActionList { action };
            // The release list is always saved empty.
            actionsRelease = new ActionList();
        }
        event EventHandler stateChanged;
        public event EventHandler OnStateChange
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }
        public bool IsValidSaveState()
        {
            // Only the empty string fails; a path of spaces passes.
            return applicationPathTb.Text!="";
        }
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = new Localization.LString("{61038601-1b9b-43f4-96fc-296b835a6d12}","Application|*.exe").Translated;
            dialog.Multiselect = false;
            if (dialog.ShowDialog() == true)
            {
                string pth = dialog.FileName;
                // A path with a space is wrapped in quotes, e.g. C:\Program Files\a.exe becomes
                // "C:\Program Files\a.exe".
                if (pth.Contains(" "))
                {
                    pth = string.Format("\"{0}\"", pth);
                }
                applicationPathTb.Text = pth;
            }
        }
        private void applicationPathTb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs for every text change, including those made by ShowActionList and Browse_Click.
            if (stateChanged != null) stateChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// True for an empty list or a single ExternalAction, which are the lists ShowActionList
        /// can show without replacing them with a new action.
        /// </summary>
        public bool IsDataValidForSwitching() { return actions.Count <= 0 || IsAvailableForExtraction(actions); }
        public void SetInitialFocus()
        {
            this.applicationPathTb.Focus();
        }
    }
}
