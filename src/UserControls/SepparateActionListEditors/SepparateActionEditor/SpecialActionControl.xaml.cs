using System;
using System.Windows;
using System.Windows.Controls;
using IxreRia.Actions;
using ZEngineLib.CommunicationsManager;
using Utilities;
using Localization;

namespace BrateNix.UserControls.SepparateActionListEditors.SepparateActionEditor
{
    /// <summary>
    /// Interaction logic for SpecialActionControl.xaml
    /// </summary>
    public partial class SpecialActionControl : UserControl, IActionEditor
    {

        #region Fields
        SpecialAction specialAction;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialActionControl"/> class.
        /// </summary>
        public SpecialActionControl()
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
            this.specialAction = (SpecialAction)action;
            this.hidTB.Text = this.specialAction.SpecialHidID.ToString();
            this.aTB.Text = this.specialAction.A.ToString();
            this.bTB.Text = this.specialAction.B.ToString();
        }

        /// <summary>
        /// Call only after IsValid returns true; .Value on a null result throws
        /// InvalidOperationException.
        /// </summary>
        private uint ConvertTBValid(TextBox t)
        {
            return this.ConvertTB(t).Value;
        }

        private uint? ConvertTB(TextBox t)
        {
            try
            {
                // Parses as Int32, so empty text (FormatException) or anything above 2147483647
                // (OverflowException) is caught, logged and returned as null.
                return (uint)System.Convert.ToInt32(t.Text);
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
            // Reads the boxes in the order hid, A, B. The first one that fails to convert throws.
            return new SpecialAction(ConvertTBValid(this.hidTB), ConvertTBValid(this.aTB), ConvertTBValid(this.bTB), false);
        }
        #endregion

        #region IActionEditor Members
        /// <summary>
        /// Determines if the parameters of this instance form a valid action
        /// </summary>
        public bool IsValid()
        {
            // Valid only when all three boxes convert. Because the checks are nested, evaluation
            // stops at the first failing box, so one call writes at most one log entry.
            if (this.ConvertTB(this.hidTB).HasValue)
            {
                if (this.ConvertTB(this.aTB).HasValue)
                {
                    if (this.ConvertTB(this.bTB).HasValue)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public event EventHandler OnChange;


        /// <summary>
        /// Creates this instance
        /// </summary>
        /// <returns>A ready to use action, with empty data.</returns>
        public ActionAbstract Create()
        {
            return new SpecialAction();
        }

        /// <summary>
        /// Gets the name of the action template.
        /// Used when this action is being added to a list, so the user can decide which action to insert
        /// </summary>
        public string GetActionTemplateName()
        {
            return new LString("{428fa2b3-64cd-4008-b223-f26e3845d4b1}", "Special Action").Translated;
        }
        #endregion

        /// <summary>
        /// Handles all three boxes. OnChange fires for every edit, including the three Text
        /// assignments in Load.
        /// </summary>
        private void bTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.OnChange != null)
            {
                this.OnChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the type of the editor.
        /// It's only the type of the editing object, not this control.
        /// </summary>
        public Type GetEditorType()
        {
            return typeof(SpecialAction);
        }
    }
}
