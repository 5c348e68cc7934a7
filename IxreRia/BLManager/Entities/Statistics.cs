using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Statistics
    {
        public object Data { get; set; }

        public static void FinishStatistics()
        {
            throw new NotImplementedException();
        }

        public int GetActivationCount(string physicalId, int key, int page)
        {
            throw new NotImplementedException();
        }

        public int GetActivationCount(Guid actionId)
        {
            throw new NotImplementedException();
        }

        public int GetD3MLifeActivationCount(string physicalId, int key, int page)
        {
            throw new NotImplementedException();
        }

        public static void StartStatistics()
        {
            throw new NotImplementedException();
        }
    }
}
