 /*
  * Runs a database update on a background thread behind a modal progress window. Button_Click
  * starts WorkMethod, which calls DBUpdateClient.DownloadUpdate with OnProgress as its callback.
  * OnProgress moves each report onto the UI thread and returns the state flag, so a second click,
  * which clears the flag, asks the download to stop. Every close goes through CloseDialog, which
  * clears workThread first, because Window_Closing refuses to close while a worker is recorded.
  */
 using System;
using System.Windows;
using System.Threading;
using System.ComponentModel;
using Localization;
using System.Windows.Controls;
namespace IxreRia.DownloaderDB
{
    /// <summary>
    /// Interaction logic for UpdateNotificationWindow.xaml
    /// </summary>
    public partial class DBUpdateNotificationWindow : Window
    {
        /// <summary>
        /// Holds the worker running WorkMethod; while it is non-null, Window_Closing cancels any
        /// attempt to close the window.
        /// </summary>
        Thread workThread;
        /// <summary>
        /// True while the update should go on. OnProgress returns it to DownloadUpdate, so setting
        /// it false on the cancel click tells the download to stop.
        /// </summary>
        bool state = false;

        public DBUpdateNotificationWindow()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Loaded += new RoutedEventHandler(UpdateNotificationWindow_Loaded);
            // Progress arrives as a fraction, so the bar runs from 0 to 1; a report of 0.5 fills
            // it halfway.
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 1;
        }

        private void UpdateNotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces every merged application-level dictionary with the black skin, which
            // restyles all windows of the application, not just this one.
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
        private bool OnProgress(double progress, DBUpdateClient.Operations operationID)
        {
            // Delegate
            this.Dispatcher.BeginInvoke((Action)(() => { if (!double.IsNaN(progress)) { progressBar1.Value = progress; } noticeLabel.Content = GetNotice(operationID).Translated; }), new object[0]);
            // BeginInvoke queues the UI update and returns at once, so the worker is not held up.
            // A NaN progress leaves the bar where it is and only changes the label.
            return state;
        }

        /// <summary>
        /// Maps an operation to its localized label; any operation without a case gives
        /// LString.Empty.
        /// </summary>
        private LString GetNotice(DBUpdateClient.Operations operationID)
        {
            switch (operationID)
            {
                case DBUpdateClient.Operations.Extracting:
                    return new LString("{BB91DE89-1306-4c0c-953F-7631A3834599}", "Extracting");
                case DBUpdateClient.Operations.Downloading:
                    return new LString("{C210A56A-CDAB-41d9-AE4D-6329351AD576}", "Downloading");
                case DBUpdateClient.Operations.Applying:
                    return new LString("{9209A59C-5D8B-407c-859E-EAE2D5C45D82}", "Applying update");
                case DBUpdateClient.Operations.ReadingDBfile:
                    return new LString("027f8aef-c1e5-4b16-b0c3-bb1e121407db", "Reading");
                case DBUpdateClient.Operations.WritingDBfile:
                    return new LString("226d3bc2-68ee-4c2b-af3a-42a50feaabc8", "Writing");
            }

            return LString.Empty;
        }
        /// <summary>
        /// Thread
        /// </summary>
        public void WorkMethod()
        {
            // Runs on the worker thread and blocks until DownloadUpdate returns; the message box
            // is shown before the dialog is asked to close.
            Boolean result = DBUpdateClient.DownloadUpdate(new DBUpdateClient.OnProgress(this.OnProgress));
            if (!result)
            {
                MessageBox.Show(new LString("{4B20500C-D63A-4409-A497-448F1C7FAF38}", "Failed to update").Translated);
                CloseDialog(false);
            }
            else
            {
                CloseDialog(true);
            }
        }

        private void CloseApplication()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// rez becomes the DialogResult that ShowDialog returns to the caller: true on success,
        /// false on failure or cancel. workThread is cleared first so that Window_Closing lets this
        /// close through.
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
        /// The first click starts the worker and turns the button into Cancel. A later click clears
        /// state, disables the button, and queues the abort and close on the dispatcher.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (state == false)
            {
                state = true;
                workThread = new Thread(WorkMethod);
                workThread.IsBackground = true;
                workThread.Start();
                installOrCancelBtn.Content = new LString("{21DF159C-6EBE-4423-91BB-7B0158178976}", "Cancel").Translated;
                progressBar1.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                state = false;
                installOrCancelBtn.Content = new LString("{7168F619-EA3C-4533-8128-BFDF8E78AD04}", "Cancelling").Translated;
                installOrCancelBtn.IsEnabled = false;
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (workThread != null)
                    {
                        // Abort raises ThreadAbortException in the worker. The field is cleared
                        // afterwards so the close queued by CloseDialog passes Window_Closing.
                        workThread.Abort();
                        workThread = null;
                    }
                    CloseDialog(false);
                }), new object[0]);
            }
        }

        /// <summary>
        /// Refuses every close, including the title bar button, while a worker is recorded.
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
