using System;

namespace IxreRia.CommunicationsManager.CommunicationsManager
{
    /// <summary>
    /// Payload of <see cref="CommunicationsManager.OnStatisticsFinished"/>.
    /// </summary>
    public class StatisticsFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Key presses counted during the session: a Dictionary&lt;string, Dictionary&lt;int, int&gt;&gt; from
        /// PhysicalID to counter key (StandInDevice.CounterKey(page, usage)) to count.
        /// </summary>
        public object StatisticsData { get; set; }
    }
}
