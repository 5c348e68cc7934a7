/*
 * A modal dialog around the wysygEditor control for editing a press and a release action list.
 * Loading, saving and validation are passed through to the inner editor, and the editor's state
 * changes are raised again as this dialog's OnStateChange. A caller calls ShowActionList before
 * ShowDialog and reads Save once the dialog returns true.
 */
using System;
using System.Windows;
using IxreRia.Actions;
using Localization;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for AdvancedWYSWYGDialog.xaml
    /// </summary>
    public partial class AdvancedWYSWYGDialog : CustomDialog, IActionListEditor
    {
        public AdvancedWYSWYGDialog()
        {
            InitializeComponent();
            // LString supplies the translated title, with the English text as its fallback.
            this.Title = new LString("7a579df7-a5a1-48f1-9861-a1f645e8e666",
                "Advanced Macro Editor").Translated;
        }

        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            this.wysygEditor.ShowActionList(actionsPress, actionsRelease, doubleAction);
            // The handler is attached after the lists are loaded, so OnStateChange is forwarded
            // for changes made after ShowActionList.
            this.wysygEditor.OnStateChange += new EventHandler(wysygEditor_OnStateChange);
        }

        void wysygEditor_OnStateChange(object sender, EventArgs e)
        {
            this.FireStateChange();
        }

        private void FireStateChange()
        {
            if (OnStateChange != null)
            {
                OnStateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The caller should read this only after ShowDialog returns true; the lists come straight
        /// from the inner editor.
        /// </summary>
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            this.wysygEditor.Save(out actionsPress, out actionsRelease);
        }

        public bool IsValidSaveState()
        {
            return this.wysygEditor.IsValidSaveState();
        }

        public bool IsDataValidForSwitching()
        {
            return this.wysygEditor.IsDataValidForSwitching();
        }

        public event EventHandler OnStateChange;

        private void wysygEditor_OnStateChange_1(object sender, EventArgs e)
        {
            // OK is enabled only while the inner editor reports a state that can be saved.
            this.okBtn.IsEnabled = this.wysygEditor.IsValidSaveState();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells the caller, such as CombinedActionEditorControl.editBtn_Click,
            // to call Save.
            this.DialogResult = true;
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }


        public void SetInitialFocus()
        {
            
        }
    }
}
