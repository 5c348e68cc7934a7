using DeviceStandIn;

namespace IxreRia.Devices
{
    /// <summary>
    /// Settings of the FREE gamepad, stored in Profile.Settings: its mode and how each joystick works.
    /// </summary>
    public class FREESettings
    {
        /// <summary>
        /// The factory settings (as the panels start): mouse and keyboard mode, left joystick four directions, right
        /// joystick mouse, no auto corners, dead zone 25, speed 2..9, Y not inverted; acceleration off (Slow, as the panel shows
        /// it where the mode has none) on the left, linear on the right.
        /// </summary>
        public FREESettings()
            : this(true, (int)FreeConstants.DirectionalAdjustmentModeEnum.FourDir, false, 25, 2, 9, false, (int)FreeConstants.MouseAccelerationMode.Slow,
                   (int)FreeConstants.DirectionalAdjustmentModeEnum.Mouse, false, 25, 2, 9, false, (int)FreeConstants.MouseAccelerationMode.Linear)
        {
        }

        /// <summary>
        /// Settings with the given values.
        /// </summary>
        public FREESettings(bool sseMode, int leftJoystickType, bool leftJoystickAutoCorners, int leftDeadZone, int leftSpeedMin, int leftSpeedMax, bool leftYInvert, int leftAccelerationMode, int rightJoystickType, bool rightJoystickAutoCorners, int rightDeadZone, int rightSpeedMin, int rightSpeedMax, bool rightYInvert, int rightAccelerationMode)
        {
            SSEMode = sseMode;
            LeftJoystickType = leftJoystickType;
            LeftJoystickAutoCorners = leftJoystickAutoCorners;
            LeftDeadZone = leftDeadZone;
            LeftSpeedMin = leftSpeedMin;
            LeftSpeedMax = leftSpeedMax;
            LeftYInvert = leftYInvert;
            LeftAccelerationMode = leftAccelerationMode;
            RightJoystickType = rightJoystickType;
            RightJoystickAutoCorners = rightJoystickAutoCorners;
            RightDeadZone = rightDeadZone;
            RightSpeedMin = rightSpeedMin;
            RightSpeedMax = rightSpeedMax;
            RightYInvert = rightYInvert;
            RightAccelerationMode = rightAccelerationMode;
        }

        /// <summary>
        /// True: the gamepad works as mouse and keyboard (the profile's mappings); false: as a plain gamepad.
        /// </summary>
        public bool SSEMode { get; set; }

        /// <summary>
        /// Left joystick mode (a FreeConstants.DirectionalAdjustmentModeEnum value).
        /// </summary>
        public int LeftJoystickType { get; set; }

        /// <summary>
        /// Left joystick: corners (diagonals) pressed automatically from two neighbouring directions.
        /// </summary>
        public bool LeftJoystickAutoCorners { get; set; }

        /// <summary>
        /// Left joystick dead zone radius.
        /// </summary>
        public int LeftDeadZone { get; set; }

        /// <summary>
        /// Left joystick lowest mouse speed (1..10).
        /// </summary>
        public int LeftSpeedMin { get; set; }

        /// <summary>
        /// Left joystick highest mouse speed (1..10).
        /// </summary>
        public int LeftSpeedMax { get; set; }

        /// <summary>
        /// Left joystick Y axis inverted.
        /// </summary>
        public bool LeftYInvert { get; set; }

        /// <summary>
        /// Left joystick acceleration (a FreeConstants.MouseAccelerationMode value).
        /// </summary>
        public int LeftAccelerationMode { get; set; }

        /// <summary>
        /// Right joystick mode (a FreeConstants.DirectionalAdjustmentModeEnum value).
        /// </summary>
        public int RightJoystickType { get; set; }

        /// <summary>
        /// Right joystick: corners pressed automatically.
        /// </summary>
        public bool RightJoystickAutoCorners { get; set; }

        /// <summary>
        /// Right joystick dead zone radius.
        /// </summary>
        public int RightDeadZone { get; set; }

        /// <summary>
        /// Right joystick lowest mouse speed (1..10).
        /// </summary>
        public int RightSpeedMin { get; set; }

        /// <summary>
        /// Right joystick highest mouse speed (1..10).
        /// </summary>
        public int RightSpeedMax { get; set; }

        /// <summary>
        /// Right joystick Y axis inverted.
        /// </summary>
        public bool RightYInvert { get; set; }

        /// <summary>
        /// Right joystick acceleration (a FreeConstants.MouseAccelerationMode value).
        /// </summary>
        public int RightAccelerationMode { get; set; }

        /// <summary>
        /// Switches the connected FREE gamepad to mouse and keyboard mode (true) or gamepad mode (false) at once, without
        /// saving or applying the profile: the settings the gamepad runs get the new mode. Nothing happens when no FREE
        /// gamepad is connected.
        /// </summary>
        public static void SetSSEModeDirectly(bool sseMode)
        {
            StandInDevice device = StandInDevices.Find(FreeConstants.PhysicalID);
            if (device == null)
            {
                return;
            }
            FREESettings running = device.Settings as FREESettings;
            FREESettings settings = running == null ? new FREESettings() : (FREESettings)running.MemberwiseClone();
            settings.SSEMode = sseMode;
            device.ApplyProfile(device.ActiveProfile, settings);
        }
    }
}
