 /*
  * A progress window for an application update. OnProgress matches UpdateClient's progress
  * callback; it moves each report onto the UI thread and returns the state flag as the continue
  * signal. Closing goes through CloseDialog, which clears workThread before closing, because
  * Window_Closing cancels any close while a worker is recorded.
  */
 using System;
using System.Windows;
using System.Threading;
using System.ComponentModel;
using Localization;
namespace IxreRia.DownloaderEngine
{
    /// <summary>
    /// Interaction logic for UpdateNotificationWindow.xaml
    /// </summary>
    public partial class UpdateNotificationWindow : Window
    {
        Thread workThread;
        /// <summary>
        /// Returned by OnProgress as the continue signal; false tells the caller to stop.
        /// </summary>
        bool state = false;

        public UpdateNotificationWindow()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Loaded += new RoutedEventHandler(UpdateNotificationWindow_Loaded);
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 1;
        }

        private void UpdateNotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces every merged application-level dictionary with the black skin, which
            // restyles all windows of the application, not only this one.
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
        private bool OnProgress(double progress, UpdateClient.Operations operationID)
        {
            // Delegate
            this.Dispatcher.BeginInvoke(
                (Action)
                (() => { progressBar1.Value = progress; noticeLabel.Content = GetNotice(operationID).Translated; }),
                new object[0]);
            // BeginInvoke queues the bar and label update on the UI thread and returns without
            // waiting, so the reporting thread keeps running.
            return state;
        }

        /// <summary>
        /// Maps an operation to its localized label; any operation without a case gives
        /// LString.Empty.
        /// </summary>
        private LString GetNotice(UpdateClient.Operations operationID)
        {
            switch (operationID)
            {
                case UpdateClient.Operations.Extracting:
                    return new LString("{BB91DE89-1306-4c0c-953F-7631A3834599}", "Extracting");
                case UpdateClient.Operations.Downloading:
                    return new LString("{C210A56A-CDAB-41d9-AE4D-6329351AD576}", "Downloading");
                case UpdateClient.Operations.Applying:
                    return new LString("{9209A59C-5D8B-407c-859E-EAE2D5C45D82}", "Applying update");
            }
            return LString.Empty;
        }

        private void CloseApplication()
        {
            // Ends the process at once with exit code 0; queued dispatcher work and open windows
            // do not get to finish.
            Environment.Exit(0);
        }

        /// <summary>
        /// rez becomes the DialogResult that ShowDialog returns. workThread is cleared first so
        /// that Window_Closing allows this close.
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
        }
  
        /// <summary>
        /// Cancels any close, including the title bar button, while workThread is non-null.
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
