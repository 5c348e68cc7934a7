using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix
{
    public class DeviceHotSpots : ObservableCollection<BrateNix.UserControls.HotSpot>
    {
        public BrateNix.UserControls.HotSpot FindHotSpot(IxreRia.BLManager.Entities.Mapping mapping)
        {
            throw new NotImplementedException();
        }

        public bool IsLeftHand { get; set; }

        public void ManualUpdate(IxreRia.BLManager.Entities.Mapping mapping, bool p1)
        {
            throw new NotImplementedException();
        }

        public void ManualUpdate(IxreRia.BLManager.Entities.Mapping mapping, IxreRia.BLManager.Entities.Mapping mirroredMapping)
        {
            throw new NotImplementedException();
        }
    }
}
