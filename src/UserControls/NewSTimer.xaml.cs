/*
 * Elapsed-time display with start and stop. Start resets the display and start time, ticks once a
 * second and raises OnStartStatistic. Each tick redraws the time since the start as
 * hours:minutes:seconds, and Stop halts the ticks and raises OnStopStatistic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Utilities;
using Localization;

namespace BrateNix.UserControls
{
    public partial class NewSTimer : UserControl
    {
        public event EventHandler OnStartStatistic;
        public event EventHandler OnStopStatistic;

        /// <summary>
        /// Display shown right after a reset.
        /// </summary>
        private const String TimerBegin = "00:00:00";
        private readonly DispatcherTimer _timer;
        private DateTime _startTime;

        public NewSTimer()
        {
            InitializeComponent();

            _timer = new DispatcherTimer();
            _timer.Tick += OnTimerClick;
        }

        /// <summary>
        /// Elapsed time is read from the clock rather than counted from ticks, so late ticks do not
        /// make the display drift. Hours are not wrapped at 24. Example: 3725 seconds gives 1, 2
        /// and 5, shown as "01:02:05", since values under 10 get a leading zero.
        /// </summary>
        private void OnTimerClick(object sender, EventArgs e)
        {
            
            TimeSpan duration = DateTime.Now - _startTime;
            int Hours = (int)duration.TotalHours;
            int Mins = (int)(duration.TotalMinutes % 60);
            int Secs = (int) (duration.TotalSeconds % 60);
            textTime.Text = String.Format("{0}:{1}:{2}",
                                          Hours < 10 ? "0" + Hours.ToString(System.Globalization.CultureInfo.InvariantCulture) : Hours.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                          Mins < 10 ? "0" + Mins.ToString(System.Globalization.CultureInfo.InvariantCulture) : Mins.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                          Secs < 10 ? "0" + Secs.ToString(System.Globalization.CultureInfo.InvariantCulture) : Secs.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                          );
        }

        public void ResetTimer()
        {
            textTime.Text = TimerBegin;
            _startTime = DateTime.Now;
        }

        public void Start()
        {
            
            // Failures in resetting, in starting the timer or in OnStartStatistic handlers are
            // logged and shown in a message box instead of propagating.
            try
            {
                ResetTimer();
                _timer.Interval = TimeSpan.FromMilliseconds(Convert.ToDouble("1000"));
                _timer.Start();
                
                OnStartStatistic(this,null);
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(ex.ToString());
                MessageBox.Show(ex.Message, new LString("{b8f2370a-fd72-4b1e-b8af-0aacf2d3fc18}", "Error").Translated);
            }
        }

        /// <summary>
        /// The display keeps its last value; calling Start again resets it.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
            OnStopStatistic(this, null);
        }

    }
}
