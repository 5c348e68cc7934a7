using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.UserControls
{
    public class FreeDeviceModes : INotifyPropertyChanged
    {
        public BrateNix.UserControls.FreeBtnType FreeBtnTypeSet { get; set; }

        public BrateNix.UserControls.FreeDeviceTabMode FreeDeviceTabSet { get; set; }

        public IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum FreeLeftJoyModeSet { get; set; }

        public IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum FreeRightJoyModeSet { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
