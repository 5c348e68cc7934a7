using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxreRia.Actions;
using ZEngineLib.CommunicationsManager;
using Localization;

namespace BrateNix.UserControls.SepparateActionListEditors.SepparateActionEditor
{
    /// <summary>
    /// Interaction logic for MouseMoveActionControl.xaml
    /// </summary>
    public partial class MouseMoveActionControl : UserControl, IActionEditor
    {
        #region Fields
        MouseMoveAction mouseMoveAction;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MouseMoveActionControl"/> class.
        /// </summary>
        public MouseMoveActionControl()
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
            this.mouseMoveAction = (MouseMoveAction)action;
            this.xEdit.Text = this.mouseMoveAction.X.ToString();
            this.yEdit.Text = this.mouseMoveAction.Y.ToString();
        }

        /// <summary>
        /// Creates this instance
        /// </summary>
        /// <returns>A ready to use action, with empty data.</returns>
        public ActionAbstract Create()
        {
            return new MouseMoveAction(0,0);
        }

        /// <summary>
        /// Saves this instance
        /// </summary>
        /// <returns></returns>
        public ActionAbstract Save()
        {
            return MakeAction();
        }

        /// <summary>
        /// Shared by Save and IsValid, so Save returns null exactly when IsValid is false.
        /// </summary>
        private ActionAbstract MakeAction()
        {
            // Both fields must parse. If either fails, the result is null.
            double x = TryGetValue(xEdit.Text);
            double y = TryGetValue(yEdit.Text);
            if (double.IsNaN(x))
            {
                return null;
            }
            if (double.IsNaN(y))
            {
                return null;
            }

            return new MouseMoveAction(x,y);
        }

        /// <summary>
        /// Returns NaN to mark failure. TryParse sets its out value to 0 when it fails, so the
        /// explicit NaN return is what tells "abc" apart from "0". Parsing uses the current
        /// culture, so whether "1.5" or "1,5" is accepted depends on the locale. Text that parses
        /// to NaN itself is also rejected by MakeAction.
        /// </summary>
        private double TryGetValue(string p)
        {
            double val = double.NaN;
            if (!double.TryParse(p, out val))
            {
                return double.NaN;
            }
            return val;
        }
        #endregion

        #region IActionEditor Members
        /// <summary>
        /// Determines if the parameters of this instance form a valid action
        /// </summary>
        public bool IsValid()
        {
            return MakeAction() != null;
        }

        public event EventHandler OnChange;


        /// <summary>
        /// Gets the name of the action template.
        /// Used when this action is being added to a list, so the user can decide which action to insert
        /// </summary>
        public string GetActionTemplateName()
        {
            return new LString("{7c2f8f15-9fd3-45eb-b59a-e227958c9cab}", "Mouse Move Action").Translated;
        }

        /// <summary>
        /// Gets the type of the editor.
        /// It's only the type of the editing object, not this control.
        /// </summary>
        public Type GetEditorType()
        {
            return typeof(MouseMoveAction);
        }
        #endregion

        /// <summary>
        /// Shared by the X and Y boxes; raises OnChange without validating.
        /// </summary>
        private void delayTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.OnChange != null)
            {
                this.OnChange(this, EventArgs.Empty);
            }
        }
    }
}
