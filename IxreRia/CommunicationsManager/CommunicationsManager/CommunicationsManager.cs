using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using IxreRia.BLManager.Entities;
using Utilities;

namespace IxreRia.CommunicationsManager.CommunicationsManager
{
    /// <summary>
    /// Talks to the connected USB/HID devices: keyboard regions and active layers, wireless battery state,
    /// key-press statistics and the profile each device runs. BLManager keeps the instance in ComsManager.
    /// </summary>
    public class CommunicationsManager
    {
        #region Device families

        private const string ApexRawPid = "1200";
        private const string ApexPid = "1202";
        private static readonly string[] PELRAVELPids = { "0303", "0304", "0305", "0306", "0307", "0308", "0309", "030A", "030B" };
        private static readonly string[] LORVETIAPids = { "0303", "0304" };
        private static readonly string[] MSIGEColorPids = { "0307", "0308" };
        private static readonly string[] DALMERAPids = { "0309", "030A" };
        private static readonly string[] IXNORIXPids = { "030B" };
        private static readonly string[] WirelessPids = { "1330", "1332" };

        /// <summary>
        /// True when the PhysicalID names one of the PIDs (e.g. "VID_1038&amp;PID_1200" and "1200").
        /// </summary>
        private static bool HasPid(string physicalID, params string[] pids)
        {
            if (physicalID == null)
            {
                return false;
            }
            string id = physicalID.ToUpperInvariant();
            return pids.Any(pid => id.Contains("PID_" + pid));
        }

        /// <summary>
        /// The first connected device of a family, or null.
        /// </summary>
        private static StandInDevice FindDevice(params string[] pids)
        {
            return StandInDevices.Connected.FirstOrDefault(d => HasPid(d.PhysicalID, pids));
        }

        #endregion

        #region Regions

        /// <summary>
        /// Region stored in the connected ApexRaw keyboard; 0 when it has none or none is connected.
        /// </summary>
        public byte GetApexRawRegionID()
        {
            StandInDevice device = FindDevice(ApexRawPid);
            return device == null || device.Region < 0 ? (byte)0 : (byte)device.Region;
        }

        /// <summary>
        /// Writes the region into the connected ApexRaw keyboard; with reconnect the keyboard restarts with it.
        /// </summary>
        public void SetApexRawRegionID(byte region, bool reconnect)
        {
            SetRegion(FindDevice(ApexRawPid), region, reconnect);
        }

        /// <summary>
        /// Region stored in the connected Apex keyboard; -1 when it has none or none is connected.
        /// </summary>
        public int GetApexRegionID()
        {
            StandInDevice device = FindDevice(ApexPid);
            return device == null ? -1 : device.Region;
        }

        /// <summary>
        /// Writes the region into the connected Apex keyboard; with reconnect the keyboard restarts with it.
        /// </summary>
        public void SetApexRegionID(int region, bool reconnect)
        {
            SetRegion(FindDevice(ApexPid), region, reconnect);
        }

        /// <summary>
        /// Drops the connection to the Apex keyboard and opens it again, so that it is set up afresh (an Apex
        /// without a region is then asked for one).
        /// </summary>
        public void DisconnectApex()
        {
            StandInDevice device = FindDevice(ApexPid);
            if (device != null)
            {
                StandInDevices.Reconnect(device.PhysicalID);
            }
        }

        /// <summary>
        /// Region stored in the connected PELRAVEL (notebook) keyboard; 0 when it has none or none is connected.
        /// </summary>
        public byte GetPELRAVELRegionID()
        {
            StandInDevice device = FindDevice(PELRAVELPids);
            return device == null || device.Region < 0 ? (byte)0 : (byte)device.Region;
        }

        /// <summary>
        /// Writes the region into the connected PELRAVEL keyboard; with reconnect the keyboard restarts with it.
        /// </summary>
        public void SetPELRAVELRegionID(byte region, bool reconnect)
        {
            SetRegion(FindDevice(PELRAVELPids), region, reconnect);
        }

        private static void SetRegion(StandInDevice device, int region, bool reconnect)
        {
            if (device == null)
            {
                LogWriter.LogSystem("Region " + region + " not set: the keyboard is not connected.");
                return;
            }
            device.Region = region;
            if (reconnect)
            {
                StandInDevices.Reconnect(device.PhysicalID);
            }
        }

        #endregion

        #region Layers

        /// <summary>
        /// Active layer (0-based) of the connected Apex keyboard; 0 when none is connected.
        /// </summary>
        public uint GetCurrentApexLayer()
        {
            return CurrentLayer(ApexPid);
        }

        /// <summary>
        /// Active layer of the connected LORVETIA keyboard; 0 when none is connected.
        /// </summary>
        public uint GetCurrentLORVETIALayer()
        {
            return CurrentLayer(LORVETIAPids);
        }

        /// <summary>
        /// Active layer of the connected MSIGEColor keyboard; 0 when none is connected.
        /// </summary>
        public uint GetCurrentMSIGEColorLayer()
        {
            return CurrentLayer(MSIGEColorPids);
        }

        /// <summary>
        /// Active layer of the connected DALMERA keyboard; 0 when none is connected.
        /// </summary>
        public uint GetCurrentDALMERALayer()
        {
            return CurrentLayer(DALMERAPids);
        }

        /// <summary>
        /// Active layer of the connected IXNORIX keyboard; 0 when none is connected.
        /// </summary>
        public uint GetCurrentIXNORIXLayer()
        {
            return CurrentLayer(IXNORIXPids);
        }

        private static uint CurrentLayer(params string[] pids)
        {
            StandInDevice device = FindDevice(pids);
            return device == null ? 0 : device.ActiveLayer;
        }

        #endregion

        #region Wireless battery

        /// <summary>
        /// Charging-pad state of the connected wireless mouse (PID_1330/PID_1332); EnteredUnknownState while none is
        /// connected.
        /// </summary>
        public BateryChargerModeEnum WoWWirelessBatteryMode
        {
            get
            {
                StandInDevice device = FindDevice(WirelessPids);
                return device == null ? BateryChargerModeEnum.EnteredUnknownState : (BateryChargerModeEnum)device.BatteryChargerMode;
            }
        }

        /// <summary>
        /// Battery level of the connected wireless mouse; BatteryEmpty while none is connected.
        /// </summary>
        public BateryStatusEnum WoWWirelessBatteryStatus
        {
            get
            {
                StandInDevice device = FindDevice(WirelessPids);
                return device == null ? BateryStatusEnum.BatteryEmpty : (BateryStatusEnum)device.BatteryStatus;
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Raised by <see cref="FinishStatistics"/> with the key presses counted during the session.
        /// </summary>
        public event EventHandler<StatisticsFinishedEventArgs> OnStatisticsFinished;

        /// <summary>
        /// True between StartStatistics and FinishStatistics.
        /// </summary>
        public bool StatisticsRunning { get; private set; }

        /// <summary>
        /// Clears the key-press counters of every connected device and makes them count.
        /// </summary>
        public void StartStatistics()
        {
            foreach (StandInDevice device in StandInDevices.Connected)
            {
                device.ClearCounters();
                device.Counting = true;
            }
            StatisticsRunning = true;
        }

        /// <summary>
        /// Stops counting, reads the counters of every connected device and raises OnStatisticsFinished with
        /// them (PhysicalID -> counter key -> count).
        /// </summary>
        public void FinishStatistics()
        {
            var data = new Dictionary<string, Dictionary<int, int>>(StringComparer.OrdinalIgnoreCase);
            foreach (StandInDevice device in StandInDevices.Connected)
            {
                bool counted = device.Counting;
                device.Counting = false;
                if (counted)
                {
                    data[device.PhysicalID] = device.ReadCounters();
                }
            }
            bool running = StatisticsRunning;
            StatisticsRunning = false;
            if (running)
            {
                OnStatisticsFinished?.Invoke(this, new StatisticsFinishedEventArgs { StatisticsData = data });
            }
        }

        /// <summary>
        /// Lifetime presses of a key counted by the device itself; 0 when the device is not connected.
        /// </summary>
        public int GetLifetimeCount(string physicalID, int key, int page)
        {
            StandInDevice device = StandInDevices.Find(physicalID);
            int count = 0;
            if (device != null)
            {
                device.ReadLifetimeCounters().TryGetValue(StandInDevice.CounterKey(page, key), out count);
            }
            return count;
        }

        #endregion

        #region Profiles

        /// <summary>
        /// Makes the connected device run the profile with a copy of its settings, as sent to it; nothing when it is not
        /// connected.
        /// </summary>
        public void ApplyProfile(string physicalID, Guid profileID, object settings)
        {
            StandInDevice device = StandInDevices.Find(physicalID);
            if (device == null)
            {
                LogWriter.LogSystem("Profile " + profileID + " not applied: " + physicalID + " is not connected.");
                return;
            }
            device.ApplyProfile(profileID, ObjectData.From(settings)?.ToObject());
        }

        #endregion
    }
}
