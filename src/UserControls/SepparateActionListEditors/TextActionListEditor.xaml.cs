/*
 * Edits an action list as JSON text, converting with ActionListParser in both directions. Load
 * writes the serialized list, and Save parses the current text again. Each text change re-parses
 * as a validity test, updates IsValidSaveState and the notification bar, raises OnStateChange, and
 * then resizes the text box to fit beside the bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxreRia.Actions;
using Utilities;
using Localization;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for TextActionListEditor.xaml
    /// </summary>
    public partial class TextActionListEditor : UserControl
    {
        public TextActionListEditor()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Loads the actions into an instance of this control.
        /// </summary>
        public void Load(ActionList actions)
        {
            scriptWriterTextBox.Text = ActionListParser.JSONFromData(actions);
            // Validation runs before resizing so UpdateSize reads the notification bar after it
            // has been shown or hidden.
            CheckIsValid();
            UpdateSize();
        }
        event EventHandler stateChanged;
        public event EventHandler OnStateChange
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }
        /// <summary>
        /// Returns the loaded actions
        /// </summary>
        public ActionList Save()
        {
            // Not cached; CheckIsValid catches exceptions from this same call, so this can throw
            // while IsValidSaveState is false.
            return ActionListParser.DataFromJSON(scriptWriterTextBox.Text);
        }
        /// <summary>
        /// Written only by CheckIsValid; false until the first check.
        /// </summary>
        bool isValidSaveState;
        public bool IsValidSaveState
        {
            get { return isValidSaveState; }
        }
        private void scriptWriterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckIsValid();
            UpdateSize();
        }

        private void CheckIsValid()
        {
            bool valid = true;
            string exmessage = "";
            try
            {
                // The parsed result is discarded; the call only tests whether the text parses.
                ActionListParser.DataFromJSON(scriptWriterTextBox.Text);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only the shortened
                // message.
                LogWriter.LogSystem(ex.ToString());
                exmessage = ex.Message;
                // The localized generic deserialization prefix is removed so the bar shows only
                // the specific error detail.
                exmessage = exmessage.Replace(new Localization.LString("{6b185f60-ed7a-4fe0-bdb5-2ee46c3286ab}","There was an error deserializing the object of type BrateNix.UserControls.ActionList.").Translated, "");
                valid = false;
            }
            if (valid)
            {
                notificationBar.Hide();
                isValidSaveState = true;
            }
            else
            {
                notificationBar.ShowText("Error parsing data " + exmessage);
                isValidSaveState = false;
            }
            // Raised on both outcomes so listeners can re-read IsValidSaveState.
            if (stateChanged != null) { stateChanged(this, EventArgs.Empty); }
        }
        /// <summary>
        /// This function wll adjust the control size to maximum height.
        /// It is used if the notification bar has appeared and it has distorted the layout.
        /// </summary>
        public void UpdateSize()
        {
            double nbHeight = this.notificationBar.ActualHeight;
            if (this.notificationBar.Visibility != Visibility.Visible) nbHeight = 0;
            // Min and max are set to the same value to pin the height, e.g. a 300-high control
            // with a visible 40-high bar gives 260; the clamp keeps it at 0 when ActualHeight is
            // smaller than the bar.
            scriptWriterTextBox.MaxHeight = Math.Max(this.ActualHeight - nbHeight, 0);
            scriptWriterTextBox.MinHeight = Math.Max(this.ActualHeight - nbHeight, 0);
        }
        internal void SetInitialFocus()
        {
            this.scriptWriterTextBox.Focus();
        }
    }
}
