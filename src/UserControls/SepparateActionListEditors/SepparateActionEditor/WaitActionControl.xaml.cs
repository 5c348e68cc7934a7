using System;
using System.Windows.Controls;
using Localization;
using IxreRia.Actions;
using Utilities;

namespace BrateNix.UserControls.SepparateActionListEditors.SepparateActionEditor
{
    /// <summary>
    /// Interaction logic for WaitActionControl.xaml
    /// </summary>
    public partial class WaitActionControl : UserControl, IActionEditor
    {
        #region Fields
        DelayAction delayAction;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitActionControl"/> class.
        /// </summary>
        public WaitActionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Load(ActionAbstract action)
        {
            this.delayAction = (DelayAction)action;
            this.delayTextBox.Text = this.delayAction.Miliseconds.ToString();
        }

        private uint? TryConvertMS()
        {
            try
            {
                // Parsed as Int32 before the uint cast, so "" or text above 2147483647 lands in
                // the catch and returns null.
                return (uint)System.Convert.ToInt32(this.delayTextBox.Text);

            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Saves this instance
        /// </summary>
        /// <returns></returns>
        public ActionAbstract Save()
        {
            // Call only after IsValid returns true; .Value on null throws
            // InvalidOperationException.
            return new DelayAction(TryConvertMS().Value);
        }
        #endregion

        #region IActionEditor Members
        /// <summary>
        /// Determines if the parameters of this instance form a valid action
        /// </summary>
        public bool IsValid()
        {
            uint? val = TryConvertMS();
            if (!val.HasValue)
            {
                return false;
            }
            // The accepted range is 1 to 32767 (short.MaxValue); 0 is rejected.
            if (val <= 0)
            {
                return false;
            }
            if (val > short.MaxValue)
            {
                return false;
            }
            return true;
        }

        public event EventHandler OnChange;

        #endregion
        private void delayTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int t;
            // Any text that is not an Int32 undoes the characters just inserted; for example,
            // typing "a" into "12" restores "12". Empty text also fails, but a deletion adds
            // nothing, so the box can be left empty.
            if (!int.TryParse(this.delayTextBox.Text, out t))
            {
                // remove the letter that was added.
                int textBoxIndex = this.delayTextBox.CaretIndex;
                foreach (TextChange c in e.Changes)
                {
                    if (c.AddedLength > 0)
                    {
                        // Assigning Text inside TextChanged raises the event again for the
                        // removal, so OnChange can fire twice for one rejected keystroke.
                        this.delayTextBox.Text = this.delayTextBox.Text.Remove(c.Offset, c.AddedLength);
                    }
                }
                // The saved caret is already past the rejected character. It is clamped to the
                // shortened text, otherwise moved back one, and never goes below 0. Example: "1a2"
                // with the caret at 2 after typing "a" becomes "12" with the caret at 1.
                this.delayTextBox.CaretIndex = textBoxIndex > this.delayTextBox.Text.Length ? this.delayTextBox.Text.Length : textBoxIndex > 0 ? textBoxIndex - 1 : 0;
            }
            if (this.OnChange != null)
            {
                this.OnChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates this instance
        /// </summary>
        /// <returns>A ready to use action, with empty data.</returns>
        public ActionAbstract Create()
        {
            return new DelayAction();

        }

        /// <summary>
        /// Gets the name of the action template.
        /// Used when this action is being added to a list, so the user can decide which action to insert
        /// </summary>
        public string GetActionTemplateName()
        {
            return new LString("{3d09bc6a-1750-44d9-8800-7afc0a2478c2}", "Delay Action").Translated;
        }

        /// <summary>
        /// Gets the type of the editor.
        /// It's only the type of the editing object, not this control.
        /// </summary>
        public Type GetEditorType()
        {
            return typeof(DelayAction);
        }
    }
}
