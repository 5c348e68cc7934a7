/*
 * Hosts a recorder editor and a drag-and-drop editor that show the same press and release lists
 * and keeps them in sync. A state change in either one copies its saved lists into the other
 * through TransferData, then re-raises OnStateChange. Save reads only from the drag-and-drop
 * editor, and both validity checks require both editors to pass. ShowActionList stores
 * doubleAction so every transfer passes the same flag.
 */
using IxreRia.Actions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for WYSWYGRecorderEditorControl.xaml
    /// </summary>
    public partial class WYSWYGRecorderEditorControl : UserControl, IActionListEditor
    {
        public WYSWYGRecorderEditorControl()
        {
            InitializeComponent();
            // The handler named freeEditControl1_OnStateChange is the one that receives the
            // recorder editor's events.
            recorderEditControl1.OnStateChange += new EventHandler(freeEditControl1_OnStateChange);
            dragAndDropActionControl1.OnStateChange += new EventHandler(dragAndDropActionControl1_OnStateChange);
        }
        void dragAndDropActionControl1_OnStateChange(object sender, EventArgs e)
        {
            TransferData(dragAndDropActionControl1, recorderEditControl1);
            FireStateChange();
            FixFreeEditBottom();
        }
        private void FireStateChange()
        {
            if (stateChanged != null) { stateChanged(this, EventArgs.Empty); }
        }

        void freeEditControl1_OnStateChange(object sender, EventArgs e)
        {
            // Copies the recorder editor's lists into the drag-and-drop editor.
            TransferData(recorderEditControl1, dragAndDropActionControl1);
            FireStateChange();
            FixFreeEditBottom();
        }
        private void UpdateStatus()
        {
            // Shows the text unconditionally; neither state-change handler here calls this method.
            this.notificationBarWYSYGW.ShowText("Error parsing data ");
        }
        bool doubleAction;
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            // Kept so TransferData can pass the same flag to the target editor.
            this.doubleAction = doubleAction;
            recorderEditControl1.ShowActionList(actionsPress, actionsRelease, doubleAction);
            dragAndDropActionControl1.ShowActionList(actionsPress, actionsRelease, doubleAction);

        }
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            // Saved data comes only from the drag-and-drop editor; recorder changes reach it only
            // through TransferData.
            dragAndDropActionControl1.Save(out actionsPress, out actionsRelease);
        }
        event EventHandler stateChanged;
        public event EventHandler OnStateChange
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }
        public bool IsValidSaveState()
        {
            return recorderEditControl1.IsValidSaveState() && dragAndDropActionControl1.IsValidSaveState();
        }
        public bool IsDataValidForSwitching()
        {
            return recorderEditControl1.IsDataValidForSwitching() && dragAndDropActionControl1.IsDataValidForSwitching();
        }
        private void dragAndDropActionControl1_OnStateChange_1(object sender, EventArgs e)
        {
            // Same transfer and event as dragAndDropActionControl1_OnStateChange, but without
            // calling FixFreeEditBottom.
            TransferData(dragAndDropActionControl1, recorderEditControl1);
            FireStateChange();
        }
        void TransferData(IActionListEditor from, IActionListEditor to)
        {
            // An invalid or non-switchable source copies nothing, leaving the target showing the
            // last lists it received.
            if (from.IsValidSaveState() && from.IsDataValidForSwitching())
            {
                ActionList act, release;
                from.Save(out act, out release);
                to.ShowActionList(act, release, doubleAction);
            }
        }

        public void SetInitialFocus()
        {
        }

        private void dockPanelReducingSize_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void FixFreeEditBottom()
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void DockPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Setting both limits to the dock panel's height pins the drag-and-drop editor to it.
            dragAndDropActionControl1.MinHeight = dockPanelDragDrop.ActualHeight;
            dragAndDropActionControl1.MaxHeight = dockPanelDragDrop.ActualHeight;
        }
    }
}
