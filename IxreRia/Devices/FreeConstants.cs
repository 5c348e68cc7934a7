namespace IxreRia.Devices
{
    /// <summary>
    /// Constants of the FREE gamepad.
    /// </summary>
    public static class FreeConstants
    {
        /// <summary>
        /// PhysicalID of the FREE gamepad.
        /// </summary>
        public const string PhysicalID = "VID_21038&PID_1412";

        /// <summary>
        /// What a joystick does; stored as int in FREESettings.Left/RightJoystickType. 1-3 are the Tags of the joystick
        /// combos (MainDevicePanel.xaml); the GUI spells the modes three ways, so those names share a value.
        /// </summary>
        public enum DirectionalAdjustmentModeEnum
        {
            /// <summary>Directions and mouse (the joystick control's unset state).</summary>
            Both = 0,
            /// <summary>Four direction keys.</summary>
            FourDir = 1,
            /// <summary>Same as <see cref="FourDir"/>.</summary>
            FourWay = 1,
            /// <summary>Same as <see cref="FourDir"/>.</summary>
            FourWayDirectional = 1,
            /// <summary>Eight directions (four keys and their corners).</summary>
            EightDir = 2,
            /// <summary>Same as <see cref="EightDir"/>.</summary>
            EightWay = 2,
            /// <summary>Same as <see cref="EightDir"/>.</summary>
            EightWayDirectional = 2,
            /// <summary>The joystick moves the mouse.</summary>
            Mouse = 3
        }

        /// <summary>
        /// How the mouse speed follows the joystick deflection; stored as int in FREESettings.Left/RightAccelerationMode.
        /// </summary>
        public enum MouseAccelerationMode
        {
            /// <summary>Not set.</summary>
            Undefined = 0,
            /// <summary>Speed grows linearly.</summary>
            Linear = 1,
            /// <summary>Slow start, fast end.</summary>
            EaseIn = 2,
            /// <summary>Fast start, slow end.</summary>
            EaseOut = 3,
            /// <summary>Full speed at once.</summary>
            Instant = 4,
            /// <summary>Constant slow speed (acceleration off).</summary>
            Slow = 5
        }
    }
}
