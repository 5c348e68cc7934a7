/*
 * Drives the statistics panel: it starts and stops recording, swaps between a device view and a
 * table view of hot-spot data, and maps press counts to colours sampled from a legend image. The
 * Start and Stop buttons run statisticTimer and toggle the controls. The STimer handlers create a
 * fresh Statistics object, listen for the communications manager's finish event and, on stop, pass
 * the gathered data to OnStatisticData listeners. Lifetime totals are requested through the same
 * event, and repeat requests are suppressed while clicks come less than ten seconds apart. parent
 * must be assigned before recording or preparing the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Localization;
using IxreRia.BLManager.Entities;
using IxreRia.BLManager;

namespace BrateNix.UserControls
{
	/// <summary>
    /// Interaction logic for MainStatisticPanel.xaml
    /// </summary>
    public partial class MainStatisticPanel
	{

		public MainStatisticPanel()
		{
			InitializeComponent();
		    
			// Gives the device panel a back-reference. The table panel is created here but only
			// enters MStatDataDock when the view is switched.
			statisticDevicePanel.parentPanel = this;
			statisticListViewPanel = new StatisticListViewPanel();
			this.SizeChanged += new SizeChangedEventHandler(MainStatisticPanel_SizeChanged);
		}



        private void MainStatisticPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

	    public event EventHandler OnStatisticData;

	    public Statistics stat;


	    private void STimer_OnStartStatistic(object sender, EventArgs e)
		{
			// A new Statistics object per recording keeps earlier data out of the new session.
			stat = new Statistics();
			BLManager.ComsManager.OnStatisticsFinished += ComsManager_OnStatisticsFinished;
			Statistics.StartStatistics();
		}

		private void STimer_OnStopStatistic(object sender, EventArgs e)
		{
			// Statistics are finished before unsubscribing, so the finish handler is still
			// attached while they wrap up.
			Statistics.FinishStatistics();
			BLManager.ComsManager.OnStatisticsFinished -= ComsManager_OnStatisticsFinished;
			rbCurrentSession.IsChecked = true;
			OnStatisticData(stat, null);
		}

		private void ComsManager_OnStatisticsFinished(object sender, IxreRia.CommunicationsManager.CommunicationsManager.StatisticsFinishedEventArgs e)
		{
			// A null payload keeps whatever Data the object already holds.
			if (e.StatisticsData != null)
				stat.Data = e.StatisticsData;
		}

		public System.Drawing.Color ColorCalculator(int maxPress, int currpress)
		{

			// Guards against division by zero: a maxPress of 0 is treated as 1.
			if(maxPress==0)
				maxPress =1 ;
			System.Drawing.Color returnedColor = System.Drawing.Color.White;
			// Scales the count to a pixel column two pixels short of the legend width, sampled at
			// row 10. For example, width 202, maxPress 50 and currpress 25 give x = 4 and column
			// 100.
			double widthMinus10 =ImageLegendLeght - 2;
			double x = widthMinus10/maxPress;
			returnedColor  = GetColorFromImage((int)(x*currpress),10);
			return returnedColor;
		}

		public System.Drawing.Color GetColorFromImage(int i, int j)
		{
			// Copies one pixel into four bytes and reads them as blue, green, red, so the legend
			// is expected in a 32-bit BGR-ordered format. Alpha is forced to 255.
			System.Windows.Media.Imaging.CroppedBitmap cb = new CroppedBitmap(this.keyPressesLegend.Source as BitmapSource, new Int32Rect(i, j, 1, 1));
			byte[] pix = new byte[4];
			cb.CopyPixels(pix, 4, 0);
			return System.Drawing.Color.FromArgb(255, pix[2], pix[1], pix[0]);
		}

		 public int ImageLegendLeght
		{
			get { return (int) keyPressesLegend.ActualWidth; }
		}
		


		public StatisticListViewPanel statisticListViewPanel;

		public MainGuiWindow parent;

		#region events
		#region Statistic Event

		public event EventHandler OnStatisticViewChange;
		#endregion
		public event GuiManager.StatisticsStatusChangedEventHandler OnStatisticsStatusChange;
		#endregion


		/// <summary>
		/// 0 while the device panel is shown, 1 while the table panel is shown.
		/// </summary>
		public int currentView;

		public void PrepareStatisticsPanel()
		{
			// Does nothing until parent is assigned.
			if (parent != null)
			{


				if (parent.CurrentProfile != null)
				{
					// AS50 uses the alternate item style, Falcon hides gblistboxsas1 and Hunt
					// shows it. Other device types leave both settings as they were.
					if (((Device)parent.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.AS50)
					{
                        statisticDevicePanel.gblistboxsas1.Visibility = Visibility.Visible;
						statisticDevicePanel.listboxsas.ItemContainerStyle = (Style)statisticDevicePanel.FindResource("ListBoxItemStyle2");
					}
					else if (((Device)parent.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.Falcon)
					{
                        statisticDevicePanel.gblistboxsas1.Visibility = Visibility.Collapsed;
						statisticDevicePanel.listboxsas.ItemContainerStyle = (Style)statisticDevicePanel.FindResource("ListBoxItemStyle");
					}
					else if (((Device)parent.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.Hunt)
					{
                        statisticDevicePanel.gblistboxsas1.Visibility = Visibility.Visible;
						statisticDevicePanel.listboxsas.ItemContainerStyle = (Style)statisticDevicePanel.FindResource("ListBoxItemStyle");
					}
					// Only the current-session view reloads the profile, and listeners are told
					// only when it already holds statistics.
					if (rbCurrentSession.IsChecked.Value)
					{
							statisticDevicePanel.InitProfile(parent.CurrentProfile.Profile, true);
						if (statisticDevicePanel.hasStat)
							OnStatisticData(stat, null);
					}
				      

				}
                // The lifetime-clicks group appears only for one hardware ID, compared
                // case-insensitively. This check runs even when there is no current profile.
                if (((Device) parent.deviceListPanel.currentDevice.Obj).PhysicalID.Equals("VID_1038&PID_1362",StringComparison.InvariantCultureIgnoreCase))
				    gbLTclicks.Visibility = System.Windows.Visibility.Visible;
                else
                    gbLTclicks.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		private void btnSwich_Click(object sender, RoutedEventArgs e)
		{
			// Removes whichever panel currentView says is showing before adding the other, so the
			// dock holds one of them at a time.
			MStatDataDock.Children.Remove(currentView == 0 ? (UIElement)statisticDevicePanel : statisticListViewPanel);
			if (currentView == 0)
			{
				MStatDataDock.Children.Add(statisticListViewPanel);
				// The table binds to the same hot-spot data object the device panel uses.
				statisticListViewPanel.listboxsas.ItemsSource = (StatDeviceHotSpots)statisticDevicePanel.StatDeviceHotSpotList.Data;
				// The caption names the view that the next click will switch to.
				btnSwitch.Content = new LString("{f01f4756-5708-4536-ba32-c5b4d6e0dabd}", "Switch to Device view").Translated;
				currentView = 1;
			}
			else
			{
				MStatDataDock.Children.Add(statisticDevicePanel);
				btnSwitch.Content = new LString("{c91c811c-8f5d-45e9-9325-94eb5fd10635}", "Switch to Table view").Translated;
				currentView = 0;

			}
			OnStatisticViewChange(this, null);

		}


		/// <summary>
		/// Null means no recent lifetime load to throttle against.
		/// </summary>
		DateTime? _lastLifeTimeClick = new DateTime?();

		private void Start_Click(object sender, RoutedEventArgs e)
		{
			// Re-initialises the profile when it was never set up or still holds data from an
			// earlier recording.
			if (!statisticDevicePanel.IsProfInitialized || statisticDevicePanel.hasStat)
			{
				statisticDevicePanel.hasStat = false;
				statisticDevicePanel.InitProfile(parent.CurrentProfile.Profile, true);
			}
			statisticDevicePanel.hasStat = false;
			lblmax.Content = "0";

			statisticTimer.ResetTimer();
			statisticTimer.Start();
			StatusBarShow();
		    btnStop.IsEnabled = true;
            btnStart.IsEnabled = false;
            rbLifeTime.IsEnabled = false;
		    // Recording forces current-session mode. Calling LTclicks_Click after unchecking takes
		    // LoadLTClicks' else branch, which sends the current data and clears the throttle
		    // timestamp.
		    if (rbLifeTime.IsChecked != null)
		        if (rbLifeTime.IsChecked.Value)
		        {
		            rbLifeTime.IsChecked = false;
		            rbCurrentSession.IsChecked = true;
		            LTclicks_Click(this, null);
		        }
			OnStatisticsStatusChange(true);
		}
		public void StatusBarShow()
		{
			parent.StatusBarShow(new LString("{9a085ce0-6e0f-4f45-bac8-aa3e6dfffb58}", "Recording in Process").Translated);
		}
		private void Stop_Click(object sender, RoutedEventArgs e)
		{

			statisticTimer.Stop();
			// An empty string clears the recording message set by StatusBarShow.
			parent.StatusBarShow("");
			btnStart.IsEnabled = true;
            btnStop.IsEnabled = false;
		    rbLifeTime.IsEnabled = true;
			OnStatisticsStatusChange(false);
		}

		private void LTclicks_Click(object sender, RoutedEventArgs e)
		{
			LoadLTClicks(e);
		}

		public void LoadLTClicks(RoutedEventArgs e)
		{
			if (stat == null) stat = new Statistics();
			if (rbLifeTime.IsChecked.Value)
			{
				// Fires only if there was no earlier click or the last one is over ten seconds
				// old, and the timestamp updates either way. Clicks at 0 s, 5 s and 12 s fire only
				// the first, since 12 s is within ten seconds of 5 s.
				if (_lastLifeTimeClick == null || _lastLifeTimeClick.Value.AddSeconds(10).CompareTo(DateTime.Now) < 0)
					OnStatisticData(stat, e);
				_lastLifeTimeClick = DateTime.Now;
			}
			else
			{
				OnStatisticData(stat, null);
				_lastLifeTimeClick = new DateTime?();
			}
		}
	}

    /// <summary>
    /// Per-device holder: the constructor gives each ID its own new timer and empty hot-spot data.
    /// </summary>
    public class StatisticsDada
    {
        public StatisticsDada(Guid id)
        {
            DeviceID = id;
            DeviceTimer = new STimer();
            SData =new StatDeviceHotSpots();
        }


        public Guid DeviceID { get; set; }
        public STimer DeviceTimer { get; set; }
        public StatDeviceHotSpots SData { get; set; }
    }
} 
