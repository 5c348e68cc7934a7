 /*
  * Flashes device firmware on a background thread behind a modal progress window, in normal or
  * boot mode as chosen at construction. Button_Click starts WorkMethod or WorkMethodBootMode,
  * which hand OnProgress and this window's dispatcher to FlasherUtils and then close the dialog. A
  * failed flash also ends the whole process. Once flashing starts, the button is disabled and
  * removed, and Window_Closing refuses to close while workThread is set, so only CloseDialog,
  * which clears it first, closes the window.
  */
 using System;
using System.Windows;
using System.Threading;
using System.ComponentModel;
using Localization;
using System.Windows.Threading;
namespace IxreRia.DownloaderEngine
{
    /// <summary>
    /// Interaction logic for FlasherNotificationWindow.xaml
    /// </summary>
    public partial class FlasherNotificationWindow : Window
    {
        Thread workThread;
        /// <summary>
        /// Fixed at construction; it decides which FlasherUtils entry point Button_Click starts.
        /// </summary>
        private readonly bool bootMode;
        /// <summary>
        /// Set true on the first click and never cleared in this class, so once flashing runs
        /// OnProgress always returns true and later clicks do nothing.
        /// </summary>
        bool state = false;

        public FlasherNotificationWindow(bool bootMode)
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Loaded += new RoutedEventHandler(UpdateNotificationWindow_Loaded);
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 1;
            this.bootMode = bootMode;
        }

        private void UpdateNotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Uri DefApp = new Uri("/BrateNix;component/Themes/BlackSkin.xaml", UriKind.Relative);
            ResourceDictionary DefAppDictionary = Application.LoadComponent(DefApp) as ResourceDictionary;
            System.Collections.ObjectModel.Collection<ResourceDictionary> MergedDictionaries = Application.Current.Resources.MergedDictionaries;
            if (MergedDictionaries.Count > 0)
            {
                MergedDictionaries.Clear();
            }

            MergedDictionaries.Add(DefAppDictionary);
        }
        /// <summary>
        /// Progress reporting
        /// </summary>
        /// <param name="progress">0..1</param>
        /// <returns>False to cancel the process</returns>
        private bool OnProgress(double progress, FirmwareFlasher.FlasherUtils.Operations operationID, String message)
        {
            // Delegate
            this.Dispatcher.BeginInvoke(
                (Action)
                (() => { progressBar1.Value = progress; noticeLabel.Content = GetNotice(operationID).Translated + " " + message; }),
                new object[0]);
            // The label joins the localized operation text and the message with a space; for
            // example, a Message operation with message X reads, in English, "Error: X".
            return state;
        }

        /// <summary>
        /// Any operation without a case gives LString.Empty, so the label then shows only a leading
        /// space followed by the message.
        /// </summary>
        private LString GetNotice(FirmwareFlasher.FlasherUtils.Operations operationID)
        {
            switch (operationID)
            {
                case FirmwareFlasher.FlasherUtils.Operations.Writing:
                    return new LString("{5b804410-baf3-4454-bf1a-20cb50cb7172}", "Writing firmware");
                case FirmwareFlasher.FlasherUtils.Operations.Verifying:
                    return new LString("{4ce191c7-aed3-4335-a3f1-bbcd1730149b}", "Verifying firmware");
                case FirmwareFlasher.FlasherUtils.Operations.Message:
                    return new LString("{ce82c07a-aba4-4df5-90c3-a7b8fcab6b33}", "Error:");
            }

            return LString.Empty;
        }

        public void WorkMethodBootMode()
        {
            // Invoke blocks the worker until the button is disabled on the UI thread, so the
            // button cannot be pressed again once flashing begins.
            this.Dispatcher.Invoke((Action)(() => { installOrCancelBtn.IsEnabled = false; }), new object[0]);
            ShowMessage(new LString("{569b8d10-9695-4535-8a66-ee1770101a40}", "Please DO NOT disconnect the device during this firmware update process").Translated);
            if (!FirmwareFlasher.FlasherUtils.FlashFirmwareBootMode(new FirmwareFlasher.FlasherUtils.OnProgress(this.OnProgress), this.Dispatcher))
            {
                ShowMessage(new LString("{14411725-1df8-41ef-9b7a-899bb380bbb8}", "Failed to update").Translated);
                // CloseDialog only queues the close, and CloseApplication then ends the process at
                // once with Environment.Exit. The caller of ShowDialog therefore gets no result
                // after a failed flash.
                CloseDialog(false);
                CloseApplication();
            }
            else
            {
                CloseDialog(true);
            }
        }
        
        /// <summary>
        /// This follows the same sequence as WorkMethodBootMode but calls FlashFirmware instead of
        /// FlashFirmwareBootMode.
        /// </summary>
        public void WorkMethod()
        {
            this.Dispatcher.Invoke((Action)(() => { installOrCancelBtn.IsEnabled = false; }), new object[0]);
            ShowMessage(new LString("{569b8d10-9695-4535-8a66-ee1770101a40}", "Please DO NOT disconnect the device during this firmware update process").Translated);
            if (!FirmwareFlasher.FlasherUtils.FlashFirmware(new FirmwareFlasher.FlasherUtils.OnProgress(this.OnProgress), this.Dispatcher))
            {
                ShowMessage(new LString("{14411725-1df8-41ef-9b7a-899bb380bbb8}", "Failed to update").Translated);
                CloseDialog(false);
                CloseApplication();
            }
            else
            {
                CloseDialog(true);
            }
        }

        private void ShowMessage(String p)
        {
            this.Dispatcher.Invoke((Action)(() => { }));
        }

        private void CloseApplication()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// rez becomes the DialogResult that ShowDialog returns. workThread is cleared inside the
        /// queued call, before Close, so that Window_Closing lets this close through.
        /// </summary>
        private void CloseDialog(bool? rez)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.workThread = null;
                this.DialogResult = rez;
                this.Close();
            }), new object[0]);
        }

        /// <summary>
        /// Only the first click acts: it starts the worker for the chosen mode, shows the progress
        /// bar, and removes the button from mainPanel, so the window offers no way to cancel.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (state == false)
            {
                state = true;
                if (bootMode)
                    workThread = new Thread(WorkMethodBootMode);
                else
                    workThread = new Thread(WorkMethod);
                // A background thread does not keep the process alive when the application shuts
                // down.
                workThread.IsBackground = true;
                workThread.Start();
                installOrCancelBtn.Visibility = System.Windows.Visibility.Hidden;
                noticeLabel.Content = new LString("{370A0074-CD5A-4345-A35A-EE5D9A3B95D3}", "Initializing").Translated;
                installOrCancelBtn.Content = new LString("{2B8C83D9-4085-4eac-810B-E6EE65693637}", "Installing").Translated;
                progressBar1.Visibility = System.Windows.Visibility.Visible;
                mainPanel.Children.Remove(installOrCancelBtn);
            }
        }

        /// <summary>
        /// Refuses every close, including the title bar button, while a flash worker is recorded.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.workThread != null)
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
