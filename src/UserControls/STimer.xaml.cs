/*
 * An elapsed-time display that counts whole seconds on a DispatcherTimer. Start resets the hour,
 * minute and second counters from timerBegin, starts a one-second tick and raises
 * OnStartStatistic. Stop halts the tick and raises OnStopStatistic. ResetTimer changes only the
 * shown text; the counters are reset by the next Start.
 */
namespace BrateNix.UserControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using Utilities;
	using Localization;
	public partial class STimer : UserControl
	{
		public event EventHandler OnStartStatistic;
		public event EventHandler OnStopStatistic;
		readonly DispatcherTimer _timer;
		private DateTime timer;
		private string timerBegin = "00:00:00";
		int hr, sec, min, mil;
		
		public STimer()
		{
			this.InitializeComponent();
			
			_timer = new DispatcherTimer();
			// Each tick shows the counters first and then advances them, so the first tick, one
			// second after Start, shows 00:00:00; after 00:59:59 the next value is 01:00:00, and
			// hours never wrap.
			_timer.Tick += delegate
			               {
			               	string hr_st = Convert.ToString(hr);
			               	string min_st = Convert.ToString(min);
			               	string sec_st = Convert.ToString(sec);
			               	// Values below 10 get a leading zero, so 7 seconds shows as "07".
			               	if (hr_st.Length < 2)
			               		hr_st = "0" + hr_st;
			               	if (min_st.Length < 2)
			               		min_st = "0" + min_st;
			               	if (sec_st.Length < 2)
			               		sec_st = "0" + sec_st;
			               	
			               	textTime.Text = hr_st + ":" + min_st + ":" + sec_st;
			               	sec++;
			               	if (sec >= 60)
			               	{
			               		min++;
			               		sec = 0;
			               		if (min >= 60)
			               		{
			               			min = 0;
			               			hr++;
			               		}
			               	}
			               };
			
		}
		
		public void ResetTimer()
		{
			textTime.Text = timerBegin;
		}
		
		public void Start()
		{
			try
			{
				// Only the hour, minute, second and millisecond parts of the parsed value are
				// kept.
				timer = System.Convert.ToDateTime(timerBegin);
				hr = timer.Hour;
				min = timer.Minute;
				sec = timer.Second;
				mil = timer.Millisecond;
				
				_timer.Interval = TimeSpan.FromMilliseconds(System.Convert.ToDouble("1000"));
				_timer.Start();
				if (OnStartStatistic != null)
					OnStartStatistic(this, null);
				_active = true;
			}
			catch (Exception ex)
			{
				// If Start fails, the error is logged and shown, and neither the start event nor
				// the active flag is set.
				LogWriter.LogSystem(ex.ToString());
				MessageBox.Show(ex.Message, new LString("{b8f2370a-fd72-4b1e-b8af-0aacf2d3fc18}", "Error").Translated);
			}
		}
		
		public void Stop()
		{
			_timer.Stop();
			if (OnStopStatistic != null)
				OnStopStatistic(this, null);
			_active = false;
		}
		bool _active;
	}
}
