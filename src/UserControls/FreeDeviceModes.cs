using System.ComponentModel;
using IxreRia.Devices;

namespace BrateNix.UserControls
{
    /// <summary>
    /// State of the FREE gamepad view in MainDevicePanel: the chosen tab (buttons, left or right
    /// joystick) and the two joystick modes, from which follows the view shown (FreeBtnTypeSet: the
    /// picture and the hotspot filter). Each property raises PropertyChanged when its value changes.
    /// </summary>
    public class FreeDeviceModes : INotifyPropertyChanged
    {
        private FreeBtnType freeBtnType = FreeBtnType.None;
        private FreeDeviceTabMode freeDeviceTab = FreeDeviceTabMode.Button;
        private FreeConstants.DirectionalAdjustmentModeEnum leftJoyMode;
        private FreeConstants.DirectionalAdjustmentModeEnum rightJoyMode;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The view shown. Changing the tab or the mode of the shown joystick sets it.
        /// </summary>
        public FreeBtnType FreeBtnTypeSet
        {
            get { return freeBtnType; }
            set
            {
                if (value != freeBtnType)
                {
                    freeBtnType = value;
                    OnPropertyChanged("FreeBtnTypeSet");
                }
            }
        }

        /// <summary>
        /// The chosen tab. Raised before the view change it causes, and both values are already set
        /// when either event is raised.
        /// </summary>
        public FreeDeviceTabMode FreeDeviceTabSet
        {
            get { return freeDeviceTab; }
            set
            {
                if (value != freeDeviceTab)
                {
                    freeDeviceTab = value;
                    FreeBtnType old = freeBtnType;
                    freeBtnType = ViewFor(freeDeviceTab);
                    OnPropertyChanged("FreeDeviceTabSet");
                    if (freeBtnType != old)
                    {
                        OnPropertyChanged("FreeBtnTypeSet");
                    }
                }
            }
        }

        /// <summary>
        /// Mode of the left joystick; on the left joystick tab it also sets the view.
        /// </summary>
        public FreeConstants.DirectionalAdjustmentModeEnum FreeLeftJoyModeSet
        {
            get { return leftJoyMode; }
            set
            {
                if (value != leftJoyMode)
                {
                    leftJoyMode = value;
                    OnPropertyChanged("FreeLeftJoyModeSet");
                    FreeBtnTypeSet = ViewFor(freeDeviceTab);
                }
            }
        }

        /// <summary>
        /// Mode of the right joystick; on the right joystick tab it also sets the view.
        /// </summary>
        public FreeConstants.DirectionalAdjustmentModeEnum FreeRightJoyModeSet
        {
            get { return rightJoyMode; }
            set
            {
                if (value != rightJoyMode)
                {
                    rightJoyMode = value;
                    OnPropertyChanged("FreeRightJoyModeSet");
                    FreeBtnTypeSet = ViewFor(freeDeviceTab);
                }
            }
        }

        /// <summary>
        /// The view of a tab: the buttons, or a joystick with its corners (eight directions) or
        /// without them (four directions and mouse, which FreeBtnType shows alike).
        /// </summary>
        private FreeBtnType ViewFor(FreeDeviceTabMode tab)
        {
            switch (tab)
            {
                case FreeDeviceTabMode.LeftJoy:
                    return leftJoyMode == FreeConstants.DirectionalAdjustmentModeEnum.EightDir ? FreeBtnType.LJoy8 : FreeBtnType.LJoyMouse;
                case FreeDeviceTabMode.RightJoy:
                    return rightJoyMode == FreeConstants.DirectionalAdjustmentModeEnum.EightDir ? FreeBtnType.RJoy8 : FreeBtnType.RJoyMouse;
                default:
                    return FreeBtnType.None;
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
