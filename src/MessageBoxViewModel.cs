/*
 * Builds the view state of a message box from constructor arguments that never change afterwards.
 * Null texts become empty strings, and each visibility property shows or collapses its part based
 * on whether a text is non-empty, which button option was given and whether the image option maps
 * to a system icon. The four button commands are ResultCommand instances, each fixed to one
 * result; running one writes that result to the owner and closes it. The check box has no state of
 * its own and reads and writes the owner's CheckBoxResult.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxreRia.Utils;

namespace BrateNix
{
    /// <summary>
    /// DataContext of WPFMessageBox: the texts, the image and the buttons to show. A button
    /// stores its result in the owner's Result and closes it; the check box writes the owner's
    /// CheckBoxResult.
    /// </summary>
    public class MessageBoxViewModel
    {
        #region Fields

        private readonly WPFMessageBox owner;
        private readonly WPFMessageBoxButtons buttonOption;
        private readonly WPFMessageBoxImage image;

        #endregion

        #region Constructors

        public MessageBoxViewModel(WPFMessageBox owner, string title, string message, string details, string checkBoxText, WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image)
        {
            this.owner = owner;
            this.buttonOption = buttonOption;
            this.image = image;
            // Null becomes empty so the visibility getters can test Length without a null check; a
            // null or empty details or check box text collapses that part.
            Title = title ?? string.Empty;
            Message = message ?? string.Empty;
            Details = details ?? string.Empty;
            CheckBoxText = checkBoxText ?? string.Empty;

            // One command per button, each fixed to its own result at construction.
            OkCommand = new ResultCommand(this, WPFMessageBoxResult.OK);
            CancelCommand = new ResultCommand(this, WPFMessageBoxResult.Cancel);
            YesCommand = new ResultCommand(this, WPFMessageBoxResult.Yes);
            // The result enum has no No: a No answer returns None, like closing the box.
            NoCommand = new ResultCommand(this, WPFMessageBoxResult.None);
        }

        #endregion

        #region Properties

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string Details { get; private set; }

        public string CheckBoxText { get; private set; }

        /// <summary>
        /// State of the check box, kept in the owner's CheckBoxResult.
        /// </summary>
        public bool IsChecked
        {
            get { return owner.CheckBoxResult; }
            set { owner.CheckBoxResult = value; }
        }

        public Visibility DetailsVisibility
        {
            // Example: details "" gives Length 0, so Collapsed; "x" gives Visible.
            get { return ToVisibility(Details.Length != 0); }
        }

        public Visibility CheckBoxVisibility
        {
            get { return ToVisibility(CheckBoxText.Length != 0); }
        }

        /// <summary>
        /// The system icon matching the image option; null for None.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                // The icon is looked up on every read, not cached; ImageVisibility uses the same
                // lookup, so a missing icon both hides the image and makes this null.
                System.Drawing.Icon icon = GetIcon(image);
                if (icon == null)
                    return null;
                // Int32Rect.Empty takes the whole icon as the source area.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }

        public Visibility ImageVisibility
        {
            get { return ToVisibility(GetIcon(image) != null); }
        }

        public Visibility OkVisibility
        {
            // Example: OkCancel shows Ok and Cancel, YesNo shows only Yes and No, and any other
            // option shows only Ok.
            get { return ToVisibility(buttonOption != WPFMessageBoxButtons.YesNo); }
        }

        public Visibility CancelVisibility
        {
            get { return ToVisibility(buttonOption == WPFMessageBoxButtons.OkCancel); }
        }

        public Visibility YesNoVisibility
        {
            get { return ToVisibility(buttonOption == WPFMessageBoxButtons.YesNo); }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand YesCommand { get; private set; }

        public ICommand NoCommand { get; private set; }

        #endregion

        #region Private Methods

        private static Visibility ToVisibility(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private static System.Drawing.Icon GetIcon(WPFMessageBoxImage image)
        {
            // Paired image values share one system icon; any value not listed here, None included,
            // gives null.
            switch (image)
            {
                case WPFMessageBoxImage.Error:
                case WPFMessageBoxImage.Stop:
                    return System.Drawing.SystemIcons.Error;
                case WPFMessageBoxImage.Exclamation:
                case WPFMessageBoxImage.Warning:
                    return System.Drawing.SystemIcons.Warning;
                case WPFMessageBoxImage.Question:
                    return System.Drawing.SystemIcons.Question;
                case WPFMessageBoxImage.Information:
                case WPFMessageBoxImage.Time:
                    return System.Drawing.SystemIcons.Information;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Result is written before Close, so it is already set by the time the box closes.
        /// </summary>
        private void Choose(WPFMessageBoxResult result)
        {
            owner.Result = result;
            owner.Close();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Command of one button: closes the box with its result.
        /// </summary>
        private class ResultCommand : ICommand
        {
            private readonly MessageBoxViewModel model;
            private readonly WPFMessageBoxResult result;

            public ResultCommand(MessageBoxViewModel model, WPFMessageBoxResult result)
            {
                this.model = model;
                this.result = result;
            }

            /// <summary>
            /// The accessors drop every handler: CanExecute is always true, so there is never a
            /// change to report.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // The command parameter is ignored; the result was fixed when the command was
                // created.
                model.Choose(result);
            }
        }

        #endregion
    }
}
