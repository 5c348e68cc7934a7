/*
 * Runs a firmware flash in a modal window. Clicking the button sets state and starts a background
 * thread running WorkMethod. WorkMethod calls RomFlasherUtils.FlashFirmware with OnProgress as its
 * callback, and OnProgress posts progress-bar and label updates to the UI thread. On success the
 * dialog closes with true. On failure it closes with false and the process exits. While workThread
 * is set, Window_Closing refuses to close, and CloseDialog clears workThread just before calling
 * Close.
 */
namespace IxreRia.CoverFlasher
{
    using System;
    using System.Threading;
    using System.Windows;
    using Localization;

    public partial class CoverFlasherNotificationWindow : Window
    {
        /// <summary>
        /// False until the button is clicked. Button_Click sets it true once, nothing here resets
        /// it, and every OnProgress call returns it.
        /// </summary>
        private bool state;
        /// <summary>
        /// Non-null while a flash runs. Window_Closing cancels every close until CloseDialog clears
        /// it.
        /// </summary>
        private Thread workThread;

        public CoverFlasherNotificationWindow()
        {
            this.InitializeComponent();
            this.Loaded += this.UpdateNotificationWindow_Loaded;
            // The bar spans 0 to 1, so progress is a fraction; for example, 0.5 fills half the
            // bar.
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 1;
        }

        private void UpdateNotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces every merged dictionary of the whole application with the BlackSkin theme,
            // which affects all windows, not just this one.
            ResourceDictionary dictionary = Application.LoadComponent(new Uri("/BrateNix;component/Themes/BlackSkin.xaml", UriKind.Relative)) as ResourceDictionary;
            var w = Application.Current.Resources.MergedDictionaries;
            if (w.Count > 0)
            {
                w.Clear();
            }
            w.Add(dictionary);
        }

        private bool OnProgress(double progress, RomFlasherUtils.Operations operationID, string message)
        {
            // OnProgress is called from the worker thread. The UI update is therefore posted
            // asynchronously, and state is returned without waiting for it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                progressBar1.Value = progress;
                // The label shows the translated operation name, a space and the message.
                // Operations other than Writing, Verify and Error use LString.Empty as the prefix.
                noticeLabel.Content = this.GetNotice(operationID).Translated + " " + message;
            }));
            return state;
        }

        private LString GetNotice(RomFlasherUtils.Operations operationID)
        {
            switch (operationID)
            {
                case RomFlasherUtils.Operations.Writing:
                    return new LString("{5b804410-baf3-4454-bf1a-20cb50cb7172}", "Writing firmware");

                case RomFlasherUtils.Operations.Verify:
                    return new LString("{4ce191c7-aed3-4335-a3f1-bbcd1730149b}", "Verifying firmware");

                case RomFlasherUtils.Operations.Error:
                    return new LString("{ce82c07a-aba4-4df5-90c3-a7b8fcab6b33}", "Error:");
            }
            return LString.Empty;
        }

        public void WorkMethod()
        {
            // Invoke blocks this worker until the button has been disabled on the UI thread.
            this.Dispatcher.Invoke(new Action(() => installOrCancelBtn.IsEnabled = false));
            this.ShowMessage(new LString("{569b8d10-9695-4535-8a66-ee1770101a40}", "Please DO NOT disconnect the device during this firmware update process").Translated);
            // FlashFirmware runs synchronously on this background thread and reports through
            // OnProgress. Its result decides how the dialog closes.
            if (!RomFlasherUtils.FlashFirmware(new RomFlasherUtils.OnProgress(this.OnProgress), this.Dispatcher))
            {
                this.ShowMessage(new LString("{14411725-1df8-41ef-9b7a-899bb380bbb8}", "Failed to update").Translated);
                this.CloseDialog(false);
                // Environment.Exit ends the whole process with exit code 0, so after a failed
                // flash the caller of ShowDialog never regains control.
                this.CloseApplication();
            }
            else
            {
                this.CloseDialog(true);
            }
        }

        private void ShowMessage(string p)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
            }));
        }

        private void CloseApplication()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Clears workThread on the UI thread before Close, so Window_Closing lets this close go
        /// through.
        /// </summary>
        private void CloseDialog(bool? rez)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.workThread = null;
                this.DialogResult = rez;
                this.Close();
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Checking state means a click starts at most one flash. The button is then hidden and
            // removed from the panel.
            if (!state)
            {
                state = true;
                this.workThread = new Thread(WorkMethod);
                // A background thread does not keep the process alive once the application exits.
                this.workThread.IsBackground = true;
                this.workThread.Start();
                installOrCancelBtn.Visibility = Visibility.Hidden;
                noticeLabel.Content = new LString("{370A0074-CD5A-4345-A35A-EE5D9A3B95D3}", "Initializing").Translated;
                installOrCancelBtn.Content = new LString("{2B8C83D9-4085-4eac-810B-E6EE65693637}", "Installing").Translated;
                progressBar1.Visibility = Visibility.Visible;
                mainPanel.Children.Remove(installOrCancelBtn);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While a flash runs, every close attempt, such as the title-bar button, is cancelled.
            // Closes made before installing, or through CloseDialog, go through.
            if (workThread != null)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }
    }
}
