namespace IxreRia.CommunicationsManager
{
    /// <summary>
    /// Battery level reported by a wireless mouse (values as the mouse reports them).
    /// </summary>
    public enum BateryStatusEnum
    {
        BatteryEmpty = 0,
        BatteryCritical = 1,
        BatteryLow = 2,
        BatteryFull = 3,
        BatteryCharging = 4
    }
}
