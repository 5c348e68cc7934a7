namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Category of a device: decides the tabs, panels and icons the GUI offers.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>Keyboard shown with the zone colour hotspots.</summary>
        Apex,
        /// <summary>Mouse with a side button panel (statistics layout).</summary>
        AS50,
        /// <summary>Mouse without a side button panel (statistics layout).</summary>
        Falcon,
        /// <summary>The Free gamepad.</summary>
        FreeDevice,
        /// <summary>Gamepad shown with the Free button panel.</summary>
        FreeSensei,
        /// <summary>Mouse whose statistics are counted by hotspot.</summary>
        GameMOUSE,
        /// <summary>Headset (settings only).</summary>
        HeadsetDevice,
        /// <summary>Mouse with a side button panel (statistics layout).</summary>
        Hunt,
        /// <summary>Keyboard with custom triggers (plug-in keyboards).</summary>
        KeyboardDevice,
        /// <summary>Mouse.</summary>
        MouseDevice,
        /// <summary>Keyboard with layers, zone colours or keysets.</summary>
        MXDevice
    }
}
