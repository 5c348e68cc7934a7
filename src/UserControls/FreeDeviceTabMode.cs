namespace BrateNix.UserControls
{
    /// <summary>
    /// Tab of the FREE device panel. Stored as int in the FreeTabSet setting (0, 1, 2).
    /// </summary>
    public enum FreeDeviceTabMode
    {
        Button = 0,
        LeftJoy = 1,
        RightJoy = 2
    }
}
