namespace IxreRia.CommunicationsManager
{
    /// <summary>
    /// Charging-pad state reported by a wireless mouse (values as the mouse reports them).
    /// </summary>
    public enum BateryChargerModeEnum
    {
        EnteredUnknownState = 0,
        MouseOnPad = 1,
        MouseNotOnPad = 2,
        MouseChargingByPadOn = 3,
        MouseChargingByPadOff = 4
    }
}
