/*
 * Edits one activation application entry: a text box holding a program name, a browse button and a
 * toggle that marks the entry as deleted. Editing the text and toggling the deleted state both
 * raise OnActivationAppChange with this control as sender, so a container listening to several
 * instances can tell which one changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;

using Localization;

namespace BrateNix.UserControls
{
    public partial class ActivationApp : UserControl
    {
        public event EventHandler OnActivationAppChange;
        private bool isDeleted;

        /// <summary>
        /// Not read or written inside this control.
        /// </summary>
        public int CountInd { get; set; }

        public bool IsDeleted
        {
            get { return isDeleted; }
        }

        public string AppPath
        {
            get { return txtMPActApp.Text; }
            set { txtMPActApp.Text = value; }
        }

        public void SetFocus()
        {
            txtMPActApp.Focus();
        }

        public ActivationApp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires for typing, for AppPath assignments and for the browse result, so a listener sees
        /// every change of the text.
        /// </summary>
        private void txtMPActApp_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (OnActivationAppChange != null)
                OnActivationAppChange(this, null);
        }

        /// <summary>
        /// Each click flips the state, so a second click restores the entry. The label, text box
        /// and browse button stay disabled while the entry is marked deleted.
        /// </summary>
        private void Button_ClickX(object sender, RoutedEventArgs e)
        {
            isDeleted = !isDeleted;
            lblMPActApp.IsEnabled = !isDeleted;
            txtMPActApp.IsEnabled = !isDeleted;
            btnActApp.IsEnabled = !isDeleted;
            if (OnActivationAppChange != null)
                OnActivationAppChange(this, null);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            // Set filter for file extension and default file extension 
            ofd.DefaultExt = ".exe";
            ofd.Filter = new LString("{224c3685-f42d-489b-99bc-1c3caaa08e95}", "Applications (.exe)|*.exe").Translated;
            // The translated text must itself be a description|pattern pair, because the second
            // pair is joined to it with a bar.
            ofd.Filter += @"|All files (*.*)|*.*";

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = ofd.ShowDialog();

            // Get the selected file name and display in a TextBox 
            if (result == true)
            {
                // Only the file name is kept, without its folder, so C:\Tools\app.exe ends up as
                // app.exe.
                string filename = Path.GetFileName(ofd.FileName);
                txtMPActApp.Text = filename;
            }
        }
    }
}
