/*
 * Shows a modal message dialog and returns which result it ended with, plus the state of an
 * optional check box. Every shorter Show overload fills in empty details, empty check-box text, OK
 * buttons or no image as needed, then calls the eight-argument Show. That Show builds the window,
 * binds it to a MessageBoxViewModel that also receives the window itself, and shows it modally.
 * Afterwards it reads the Result and CheckBoxResult properties. The shorter overloads route the
 * check-box value into the shared static myCheckBoxResult, so each of their calls overwrites that
 * field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxreRia;
using IxreRia.Utils;

namespace BrateNix
{
    /// <summary>
    /// Interaction logic for WPFMessageBox.xaml
    /// </summary>
    public partial class WPFMessageBox : CustomDialog
    {
        public WPFMessageBox()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Hides the base dialog's member of the same name; Show reads this property, not the base
        /// one.
        /// </summary>
        public new WPFMessageBoxResult Result
        {
            get;
            set;
        }

        public bool CheckBoxResult
        {
            get;
            set;
        }

        #endregion

        #region static methods

        /// <summary>
        /// Example: Show(owner, "Saved") shows the message with no title, no details, an OK button
        /// and no image.
        /// </summary>
        public static WPFMessageBoxResult Show(Window owner, string message)
        {
            return Show(owner, String.Empty, message, String.Empty, String.Empty, WPFMessageBoxButtons.OK,
                WPFMessageBoxImage.None, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message)
        {
            return Show(owner, title, message, String.Empty, String.Empty, WPFMessageBoxButtons.OK,
                WPFMessageBoxImage.None, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message, string details)
        {
            return Show(owner, title, message, details, String.Empty, WPFMessageBoxButtons.OK,
                WPFMessageBoxImage.None, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message,
            WPFMessageBoxButtons buttonOption)
        {
            return Show(owner, title, message, String.Empty, String.Empty, buttonOption,
                WPFMessageBoxImage.None, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message, string details,
            WPFMessageBoxButtons buttonOption)
        {
            return Show(owner, title, message, details, String.Empty, buttonOption,
                WPFMessageBoxImage.None, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message, WPFMessageBoxImage image)
        {
            return Show(owner, title, message, String.Empty, String.Empty, WPFMessageBoxButtons.OK, image, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message, string details,
            WPFMessageBoxImage image)
        {
            return Show(owner, title, message, details, String.Empty, WPFMessageBoxButtons.OK, image, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message,
            WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image)
        {
            return Show(owner, title, message, String.Empty, String.Empty, buttonOption, image, out myCheckBoxResult);
        }

        public static WPFMessageBoxResult Show(Window owner, string title, string message, string details,
            string checkBoxText, WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image, out bool checkBoxResult)
        {
            WPFMessageBox ___MessageBox = new WPFMessageBox();
            // The view model gets the window instance along with the texts, buttons and image.
            ___MessageBox.DataContext =
                new MessageBoxViewModel(___MessageBox, title, message, details, checkBoxText, buttonOption,
                    image);
            ___MessageBox.Owner = owner;
            ___MessageBox.Topmost = true;
            // Result starts as None once the window loads, so if nothing changes it before
            // closing, Show returns None.
            ___MessageBox.Loaded += delegate
            {
                    ___MessageBox.Result = WPFMessageBoxResult.None;   
            };
            // Any exception from ShowDialog is caught and ignored, so the values below are read
            // whatever state the dialog reached.
            try
            {
               ___MessageBox.ShowDialog();
            }
            catch (Exception)
            {
            }
            // The out value is copied from the instance after the modal call returns.
            checkBoxResult = ___MessageBox.CheckBoxResult;
            return ___MessageBox.Result;
        }

        #endregion

        #region  overriden methods

        protected override void OnSourceInitialized(EventArgs e)
        {
            // Runs once the window handle exists, which IconHelper needs in order to change the
            // window's extended style.
            IconHelper.RemoveIcon(this);
        }

        #endregion

        #region fields
        /// <summary>
        /// Serves only as the out target of the shorter overloads and holds the check-box state
        /// from the most recent such call.
        /// </summary>
        public static bool myCheckBoxResult = false;

        #endregion
    }

}
