/*
 * A WPF control that edits a press action list and a release action list through two child
 * editors, pressEditor and releaseEditor. ShowActionList loads both lists into the editors and
 * subscribes to their state-change events. Those events are relayed to OnStateChange subscribers
 * unless loading is in progress. Save reads both lists back from the editors. Sizing and focus
 * calls go to both editors.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxreRia.Actions;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    public partial class FreeEditControl : UserControl, IActionListEditor
    {
        ActionList actionsPress, actionsRelease;
        bool doubleAction;

        static DependencyProperty CountProperty;

        ActionListParser parser = new ActionListParser();

        public FreeEditControl()
        {
            InitializeComponent();
        }


        public bool Standalone
        {
            get;
            set;
        }

        static FreeEditControl()
        {
            CountProperty = DependencyProperty.Register("Standalone", typeof(bool), typeof(FreeEditControl));
        }


        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            // Suppresses relaying editor state changes until both lists are loaded and the
            // handlers attached.
            ignoreTextboxChange = true;

            this.actionsPress = actionsPress;
            this.actionsRelease = actionsRelease;

            this.doubleAction = doubleAction;

            pressEditor.Load(actionsPress);
            releaseEditor.Load(actionsRelease);

            releaseEditor.OnStateChange += new EventHandler(editor_OnStateChange);
            pressEditor.OnStateChange += new EventHandler(editor_OnStateChange);

            ignoreTextboxChange = false;

            UpdateSizes();
        }

        /// <summary>
        /// Relays a child editor's change to this control's subscribers, with this control as
        /// sender; dropped while ignoreTextboxChange is set.
        /// </summary>
        void editor_OnStateChange(object sender, EventArgs e)
        {
            if (ignoreTextboxChange) return;

            if (im != null)
                im(this, EventArgs.Empty);
        }
        

        /// <summary>
        /// Results come from the child editors, not from the fields stored by ShowActionList.
        /// </summary>
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            actionsPress = pressEditor.Save();
            actionsRelease = releaseEditor.Save();
        }

        /// <summary>
        /// Backing delegate for OnStateChange; it stays null with no subscribers, hence the null
        /// check before invoking.
        /// </summary>
        event EventHandler im;
        public event EventHandler OnStateChange
        {
            add
            {
                im += value;
            }
            remove
            {
                im -= value;
            }
        }

        /// <summary>
        /// Saving is allowed only when both the press and release editors report a valid state.
        /// </summary>
        public bool IsValidSaveState()
        {
            return pressEditor.IsValidSaveState && releaseEditor.IsValidSaveState;
        }



        public bool IsDataValidForSwitching()
        {
            return true;
        }

        private void dockPanel1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateSizes();
        }


        /// <summary>
        /// Called after loading, on panel resize and on tab switch, so both editors are always
        /// resized together.
        /// </summary>
        private void UpdateSizes()
        {
            pressEditor.UpdateSize();
            releaseEditor.UpdateSize();
        }

        public void SetInitialFocus()
        {
            pressEditor.SetInitialFocus();
            releaseEditor.SetInitialFocus();
        }

        bool ignoreTextboxChange;
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Background priority defers the resize until pending layout and render work for the
            // newly selected tab has run.
            this.Dispatcher.BeginInvoke((Action)delegate()
            {
                pressEditor.UpdateSize();
                releaseEditor.UpdateSize();
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void tabs_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
