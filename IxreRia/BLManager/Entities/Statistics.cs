using System;
using System.Collections.Generic;
using DeviceStandIn;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Key-press statistics of a recording session (StartStatistics .. FinishStatistics) and the lifetime
    /// counts kept in the devices.
    /// </summary>
    public class Statistics
    {
        private Dictionary<Guid, Hotspot> hotspots;
        private Dictionary<Guid, string> hotspotDevices;

        /// <summary>
        /// Counts of the session, as delivered by CommunicationsManager.OnStatisticsFinished
        /// (Dictionary&lt;string, Dictionary&lt;int, int&gt;&gt;: PhysicalID -> counter key -> count).
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Starts counting key presses on the connected devices.
        /// </summary>
        public static void StartStatistics()
        {
            if (IxreRia.BLManager.BLManager.ComsManager != null)
            {
                IxreRia.BLManager.BLManager.ComsManager.StartStatistics();
            }
        }

        /// <summary>
        /// Stops counting; ComsManager.OnStatisticsFinished delivers the counts.
        /// </summary>
        public static void FinishStatistics()
        {
            if (IxreRia.BLManager.BLManager.ComsManager != null)
            {
                IxreRia.BLManager.BLManager.ComsManager.FinishStatistics();
            }
        }

        /// <summary>
        /// Presses of a key (HID usage and page) on a device during the session; 0 without data.
        /// </summary>
        public int GetActivationCount(string physicalId, int key, int page)
        {
            var data = Data as Dictionary<string, Dictionary<int, int>>;
            Dictionary<int, int> counters;
            int count = 0;
            if (data != null && physicalId != null && data.TryGetValue(physicalId, out counters))
            {
                counters.TryGetValue(StandInDevice.CounterKey(page, key), out count);
            }
            return count;
        }

        /// <summary>
        /// Presses during the session of the key behind a hotspot of a connected device (mice).
        /// </summary>
        public int GetActivationCount(Guid actionId)
        {
            if (hotspots == null)
            {
                LoadHotspots();
            }
            Hotspot hotspot;
            if (!hotspots.TryGetValue(actionId, out hotspot))
            {
                return 0;
            }
            return GetActivationCount(hotspotDevices[actionId], hotspot.Key, hotspot.Page);
        }

        /// <summary>
        /// Lifetime presses of a key counted by the device itself (mice that keep a lifetime counter).
        /// </summary>
        public int GetD3MLifeActivationCount(string physicalId, int key, int page)
        {
            var coms = IxreRia.BLManager.BLManager.ComsManager;
            return coms == null ? 0 : coms.GetLifetimeCount(physicalId, key, page);
        }

        /// <summary>
        /// Collects the hotspots of the connected devices' definitions, by ID.
        /// </summary>
        private void LoadHotspots()
        {
            hotspots = new Dictionary<Guid, Hotspot>();
            hotspotDevices = new Dictionary<Guid, string>();
            foreach (DeviceInfoStruct info in IxreRia.BLManager.BLManager.ConnectedDevices ?? new List<DeviceInfoStruct>())
            {
                Device device;
                try
                {
                    device = new Device(info.ID);
                }
                catch (Exception ex)
                {
                    Utilities.LogWriter.LogSystem("Device " + info.PhysicalID + " not loaded for statistics: " + ex.Message);
                    continue;
                }
                if (device.DevicePicture == null || device.DevicePicture.Hotspots == null)
                {
                    continue;
                }
                foreach (Hotspot hotspot in device.DevicePicture.Hotspots)
                {
                    if (!hotspots.ContainsKey(hotspot.Id))
                    {
                        hotspots[hotspot.Id] = hotspot;
                        hotspotDevices[hotspot.Id] = info.PhysicalID;
                    }
                }
            }
        }
    }
}
