/*
 * Edits one CustomTrigger by switching a single view area between a trigger editor supplied by the
 * caller and the action list editor declared in the markup, and it reports edits and button clicks
 * to the host through events. StartEdit loads the mapping's trigger data, name and actions into
 * the two editors. While that loading runs, ignoreEvents keeps the editors' change notifications
 * from counting as edits. Later changes in either editor or in the name box set IsEdited and raise
 * OnEdit. Apply checks both editors and writes their results back into the same CustomTrigger
 * object through SaveData. It then reloads the editors from that object, so IsEdited starts over
 * as false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using FontDialogWPF;
using ISSPlugin;
using Microsoft.Samples.CustomControls;
using IxreRia.Actions;
using IxreRia.BLManager.Entities;
using BrateNix.UserControls.SepparateActionListEditors;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;


namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for CustomTriggerActionCombinedEditorControl.xaml
    /// </summary>
    public partial class CustomTriggerActionCombinedEditorControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Supplied by each StartEdit call and null until then, which makes IsValidSaveState return
        /// false before the first edit starts.
        /// </summary>
        ISSEditor triggerEditor;
        /// <summary>
        /// Always the action editor from the markup; it is set in the constructor and again on
        /// every load.
        /// </summary>
        IActionListEditor actionsEditor;

        public event EventHandler OnClose;
        public event EventHandler OnDefault;
        public event EventHandler OnReset;
        public event EventHandler OnApply;
        public event EventHandler OnDelete;
        public event EventHandler OnEdit;

        /// <summary>
        /// The object being edited; SaveData writes into it in place and GetResult hands back the
        /// same instance.
        /// </summary>
        private CustomTrigger mapping;
        private object trigger;
        private ActionList actions;

        /// <summary>
        /// Set while the editors are being loaded so that their state-change events do not mark the
        /// control as edited.
        /// </summary>
        bool ignoreEvents;
        /// <summary>
        /// While set, edits still set IsEdited, but OnEdit is not raised.
        /// </summary>
        bool ignoreFireOnEdit;

        public bool IsEdited = false;

        public CustomTriggerActionCombinedEditorControl()
        {



            InitializeComponent();
            // Assigned here so the action editor is known before StartEdit supplies the trigger
            // editor.
            actionsEditor = combinedActionEditorControl1;

        }



        public CustomTrigger GetResult()
        {
            return mapping;
        }
        public void StartEdit(CustomTrigger mapping , ISSEditor triggerEditor)
        {
            ignoreFireOnEdit = true;
            // Clearing the view area drops the previously shown trigger editor, which may be a
            // different control from the one passed now.
            mainViewBox.Children.Clear();
            this.triggerEditor = triggerEditor;
            // Enabling prev and disabling next is the state GetState reads as true, so the action
            // editor is the one shown first.
            prevButton.IsEnabled = true;
            nextButton.IsEnabled = false;
            StartEditInternal(mapping);
            ignoreFireOnEdit = false;

        }

        public void StartEditInternal(CustomTrigger mapping)
        {
            ignoreEvents = true;
            this.mapping = mapping;
            trigger = mapping.TriggerData;
            actions = mapping.Action;

            triggerName.Text = mapping.Name;
            buttonPanel2.Visibility = Visibility.Visible;

            actionsEditor = combinedActionEditorControl1;
            triggerEditor.Load(trigger);
            // The action editor gets the mapping's list plus a fresh empty second list; SaveData
            // later joins the two lists it hands back.
            actionsEditor.ShowActionList(actions, new ActionList(), false);

            // Removing before adding keeps a single handler per editor when the same editor is
            // loaded again, as Apply does.
            triggerEditor.OnStateChange -= triggerEditor_OnStateChange;
            triggerEditor.OnStateChange += triggerEditor_OnStateChange;

            actionsEditor.OnStateChange -= actionsEditor_OnStateChange;
            actionsEditor.OnStateChange += actionsEditor_OnStateChange;

            ShowCurrentState();
            RefreshSaveCloseButtons();
            // Reset after the refresh steps so that a freshly loaded mapping never starts out as
            // edited.
            IsEdited = false;
            ignoreEvents = false;
        }

        void ShowCurrentState()
        {
            bool currentState = GetState();
            if (currentState)
                ShowControl((UIElement)actionsEditor);
            else
                ShowControl((UIElement)triggerEditor);
        }

        /// <summary>
        /// The prev button doubles as the view flag: enabled means the action editor is showing,
        /// and disabled means the trigger editor is showing.
        /// </summary>
        bool GetState()
        {
            return prevButton.IsEnabled;
        }



        void triggerEditor_OnStateChange(object sender, EventArgs e)
        {
            RefreshSaveCloseButtons();
        }

        void actionsEditor_OnStateChange(object sender, EventArgs e)
        {
            RefreshSaveCloseButtons();
        }

        void RefreshSaveCloseButtons()
        {
            if (ignoreEvents)
                return;
            if (triggerEditor.IsValidSaveState())
                actionsEditor.IsValidSaveState();

            // Any change notification outside loading counts as an edit, whether or not the
            // editors are in a valid state.
            IsEdited = true;

            if (!ignoreFireOnEdit)
                FireOnEdited();

        }

        void FireOnEdited()
        {
            if (OnEdit != null)
                OnEdit(this, EventArgs.Empty);
        }

        /// <summary>
        /// True only when both editors exist and each one reports a valid state; otherwise Apply
        /// does nothing.
        /// </summary>
        public bool IsValidSaveState()
        {
            if (triggerEditor == null)
                return false;
            if (actionsEditor == null)
                return false;
            if (!triggerEditor.IsValidSaveState())
                return false;
            if (!actionsEditor.IsValidSaveState())
                return false;
            return true;
        }

        #region Events

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnClose != null)
                OnClose(this, EventArgs.Empty);
        }

        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnReset != null)
                OnReset(this, EventArgs.Empty);
        }



        private void applyBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValidSaveState())
            {
                return;
            }
            SaveData();

            // Reloading from the saved mapping rebinds the editors to the stored data and clears
            // IsEdited before the host receives OnApply.
            StartEditInternal(mapping);

            if (OnApply != null)
                OnApply(this, EventArgs.Empty);

        }

        /// <summary>
        /// The two lists returned by actionsEditor.Save are joined into the mapping's single list,
        /// so a recorded macro keeps the releases that follow its last key press.
        /// </summary>
        public void SaveData()
        {
            ActionList irl1, irl2;

            actionsEditor.Save(out irl1, out irl2);
            mapping.Action = ActionList.Combine(irl1, irl2);
            mapping.TriggerData = triggerEditor.Save();
            mapping.Name = triggerName.Text;

            actions = actions.Clone();
            // Keeps the cached trigger in step with the data just stored in the mapping.
            trigger = mapping.TriggerData;
            IsEdited = false;
        }

        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnDelete != null)
                OnDelete(this, EventArgs.Empty);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            ShowAction();
        }

        private void ShowAction()
        {
            nextButton.IsEnabled = false;
            prevButton.IsEnabled = true;
            ShowCurrentState();
        }


        void ShowControl(UIElement userControl)
        {
            (triggerEditor as UIElement).Visibility = Visibility.Collapsed;
            (actionsEditor as UIElement).Visibility = Visibility.Collapsed;

            // Removing first means a control already in the view area is moved to the end rather
            // than added twice, which WPF does not allow for one element.
            mainViewBox.Children.Remove(userControl);
            mainViewBox.Children.Add(userControl);
            userControl.Visibility = Visibility.Visible;
        }

        private void prevButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the trigger editor, because disabling prev makes GetState return false.
            nextButton.IsEnabled = true;
            prevButton.IsEnabled = false;
            ShowCurrentState();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog cp = new ColorPickerDialog();

            var dialogResult = cp.ShowDialog();

            if (dialogResult.HasValue) //true if use clicks open, false if user hits cancel or closes
            {
                if (dialogResult.Value)
                {

                }
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            FontChooser f = new FontChooser();
            f.Show();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog cp = new ColorPickerDialog();

            var dialogResult = cp.ShowDialog();

            if (dialogResult.HasValue) //true if use clicks open, false if user hits cancel or closes
            {
                if (dialogResult.Value)
                {

                }
            }
        }

        /// <summary>
        /// Renaming counts as an edit, the same as any change inside the editors.
        /// </summary>
        private void triggerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshSaveCloseButtons();
        }
        #endregion

        private object FindFocused(UIElement element)
        {
            return KeyboardTriggerActionCombinedEditorControl.FindFocused(element);
        }

        /// <summary>
        /// Turns off focus requests in the action editor and queues their return through two nested
        /// SystemIdle callbacks. Requests come back only after the dispatcher has gone idle twice,
        /// so work queued at higher priority in between runs while requests are still ignored.
        /// </summary>
        internal void Deactivate()
        {
            if (actionsEditor is CombinedActionEditorControl)
            {
                CombinedActionEditorControl cace = actionsEditor as CombinedActionEditorControl;
                cace.SetIgnoreFocusRequest(true);
                
                
                Dispatcher.BeginInvoke((System.Action)(() =>
                {
                     
                    Dispatcher.BeginInvoke((System.Action)(() => { cace.SetIgnoreFocusRequest(false); }), DispatcherPriority.SystemIdle);
                }), DispatcherPriority.SystemIdle);
            }
        }

        private void defaultBtn_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
