using System;
using System.Windows;
using System.Windows.Controls;
using IxreRia.Actions;
using ZEngineLib.CommunicationsManager;
using Microsoft.Win32;
using IxreRia.BLManager;
using Localization;
using IxreRia;

namespace BrateNix.UserControls.SepparateActionListEditors.SepparateActionEditor
{
    /// <summary>
    /// Interaction logic for ExternalActionControl.xaml
    /// </summary>
    public partial class ExternalActionControl : UserControl, IActionEditor
    {
        #region Fields
        ExternalAction extAction;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalActionControl"/> class.
        /// </summary>
        public ExternalActionControl()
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
            // The cast throws InvalidCastException for any other action type; GetEditorType names
            // the only type this editor accepts.
            this.extAction = (ExternalAction)action;
            // Assigning Text raises appPath_TextChanged, so OnChange fires during Load if a
            // handler is already attached.
            this.appPath.Text = this.extAction.Command;
        }

        /// <summary>
        /// Saves this instance
        /// </summary>
        /// <returns></returns>
        public ActionAbstract Save()
        {
            // Builds a new action from the text box each time instead of updating the loaded one.
            return new ExternalAction(this.appPath.Text, false);
        }
        #endregion

        #region IActionEditor Members
        /// <summary>
        /// Determines if the parameters of this instance form a valid action
        /// </summary>
        public bool IsValid()
        {
            // Only an empty path is rejected. Whitespace or a path to a file that does not exist
            // still counts as valid.
            return this.appPath.Text != "";
        }

        public event EventHandler OnChange;


        /// <summary>
        /// Creates this instance
        /// </summary>
        /// <returns>A ready to use action, with empty data.</returns>
        public ActionAbstract Create()
        {
            return (new ExternalAction());
        }

        /// <summary>
        /// Gets the name of the action template.
        /// Used when this action is being added to a list, so the user can decide which action to insert
        /// </summary>
        public string GetActionTemplateName()
        {
            return new LString("{6b077b00-1ce6-4b47-ab33-2fe1e33011a2}", "External Action").Translated;
        }
        #endregion

        private void appPath_TextChanged(object sender, TextChangedEventArgs e)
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
            return typeof(ExternalAction);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new OpenFileDialog();
            // FileDialog.Filter needs "label|pattern" pairs; a translation without the pipe makes
            // this assignment throw ArgumentException.
            dialog.Filter = new LString("{61038601-1b9b-43f4-96fc-296b835a6d12}", "Application|*.exe").Translated;
            dialog.Multiselect = false;
            // ShowDialog returns bool?, so a cancelled dialog (false) leaves the current path
            // alone. Setting the text below raises OnChange through TextChanged.
            if (dialog.ShowDialog() == true)
            {
                this.appPath.Text = dialog.FileName;
            }


        }

    }
}
