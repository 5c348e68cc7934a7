using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Devices
{
    public class FREESettings
    {
        public FREESettings(bool sseMode, int leftJoystickType, bool leftJoystickAutoCorners, int leftDeadZone, int leftSpeedMin, int leftSpeedMax, bool leftYInvert, int leftAccelerationMode, int rightJoystickType, bool rightJoystickAutoCorners, int rightDeadZone, int rightSpeedMin, int rightSpeedMax, bool rightYInvert, int rightAccelerationMode) { }

        public int LeftAccelerationMode { get; set; }

        public int LeftDeadZone { get; set; }

        public bool LeftJoystickAutoCorners { get; set; }

        public int LeftJoystickType { get; set; }

        public int LeftSpeedMax { get; set; }

        public int LeftSpeedMin { get; set; }

        public bool LeftYInvert { get; set; }

        public int RightAccelerationMode { get; set; }

        public int RightDeadZone { get; set; }

        public bool RightJoystickAutoCorners { get; set; }

        public int RightJoystickType { get; set; }

        public int RightSpeedMax { get; set; }

        public int RightSpeedMin { get; set; }

        public bool RightYInvert { get; set; }

        public static void SetSSEModeDirectly(bool sseMode)
        {
            throw new NotImplementedException();
        }

        public bool SSEMode { get; set; }
    }
}
