using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.CommunicationsManager.CommunicationsManager
{
    public class CommunicationsManager
    {
        public void DisconnectApex()
        {
            throw new NotImplementedException();
        }

        public byte GetApexRawRegionID()
        {
            throw new NotImplementedException();
        }

        public int GetApexRegionID()
        {
            throw new NotImplementedException();
        }

        public uint GetCurrentApexLayer()
        {
            throw new NotImplementedException();
        }

        public uint GetCurrentDALMERALayer()
        {
            throw new NotImplementedException();
        }

        public uint GetCurrentIXNORIXLayer()
        {
            throw new NotImplementedException();
        }

        public uint GetCurrentLORVETIALayer()
        {
            throw new NotImplementedException();
        }

        public uint GetCurrentMSIGEColorLayer()
        {
            throw new NotImplementedException();
        }

        public byte GetPELRAVELRegionID()
        {
            throw new NotImplementedException();
        }

        public event EventHandler<IxreRia.CommunicationsManager.CommunicationsManager.StatisticsFinishedEventArgs> OnStatisticsFinished;

        public void SetApexRawRegionID(byte region, bool p1)
        {
            throw new NotImplementedException();
        }

        public void SetApexRegionID(int region, bool p1)
        {
            throw new NotImplementedException();
        }

        public void SetPELRAVELRegionID(byte region, bool p1)
        {
            throw new NotImplementedException();
        }

        public IxreRia.CommunicationsManager.BateryChargerModeEnum WoWWirelessBatteryMode { get; set; }

        public IxreRia.CommunicationsManager.BateryStatusEnum WoWWirelessBatteryStatus { get; set; }
    }
}
