/*
 * Hosts a free-edit editor and a drag-and-drop editor that show the same press and release lists
 * and keeps them in sync. A state change in either one copies its saved lists into the other
 * through TransferData and then re-raises OnStateChange to this control's listeners. Save reads
 * only from the drag-and-drop editor, while both validity checks require both editors to pass. The
 * doubleAction flag stored by ShowActionList is passed along on every transfer.
 */
using IxreRia.Actions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for WYSWYGEditorControl.xaml
    /// </summary>
    public partial class WYSWYGEditorControl : UserControl, IActionListEditor
    {
        public WYSWYGEditorControl()
        {
            InitializeComponent();
            this.freeEditControl1.Standalone = false;
            // Handlers are attached after InitializeComponent because the child editors exist only
            // from then on.
            freeEditControl1.OnStateChange += new EventHandler(freeEditControl1_OnStateChange);
            dragAndDropActionControl1.OnStateChange += new EventHandler(dragAndDropActionControl1_OnStateChange);
        }
        void dragAndDropActionControl1_OnStateChange(object sender, EventArgs e)
        {
            TransferData(dragAndDropActionControl1, freeEditControl1);
            FireStateChange();
            FixFreeEditBottom();
        }
        private void FireStateChange()
        {
            if (stateChanged != null) { stateChanged(this, EventArgs.Empty); }
        }

        void freeEditControl1_OnStateChange(object sender, EventArgs e)
        {
            TransferData(freeEditControl1, dragAndDropActionControl1);
            FireStateChange();
            FixFreeEditBottom();
            // Only changes from the free editor update the error notification.
            UpdateStatus();
        }
        private void UpdateStatus()
        {
            if (!freeEditControl1.IsValidSaveState() || !freeEditControl1.IsDataValidForSwitching())
                this.notificationBarWYSYGW.ShowText("Error parsing data ");
        }
        bool doubleAction;
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            // Kept so TransferData can pass the same flag to the target editor.
            this.doubleAction = doubleAction;
            freeEditControl1.ShowActionList(actionsPress, actionsRelease, doubleAction);
            dragAndDropActionControl1.ShowActionList(actionsPress, actionsRelease, doubleAction);
 
        }
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            // The drag-and-drop editor is the source of saved data; free-edit changes reach it
            // only through TransferData.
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
            return freeEditControl1.IsValidSaveState() && dragAndDropActionControl1.IsValidSaveState();
        }
        public bool IsDataValidForSwitching()
        {
            return freeEditControl1.IsDataValidForSwitching() && dragAndDropActionControl1.IsDataValidForSwitching();
        }
        private void dragAndDropActionControl1_OnStateChange_1(object sender, EventArgs e)
        {
            // Same transfer and event as dragAndDropActionControl1_OnStateChange, but without
            // calling FixFreeEditBottom.
            TransferData(dragAndDropActionControl1, freeEditControl1);
            FireStateChange();
        }
        void TransferData(IActionListEditor from, IActionListEditor to)
        {
            // If the source is invalid or not switchable, nothing is copied, so the target keeps
            // showing the last lists it received.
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
