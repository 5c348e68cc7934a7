namespace BrateNix
{
    /// <summary>
    /// Which main panel the window shows (MainGuiWindow.ManagePanels). Stored as int in the
    /// GuiStateLast user setting, whose default 0 opens the Buttons panel.
    /// </summary>
    public enum GuiState
    {
        Buttons = 0,
        CustomTriggers = 1,
        OnBoardProfiles = 2,
        Colors = 3,
        Properties = 4,
        Settings = 5,
        Statistics = 6,
        ACTIONS = 7,
        SplashScreen = 8,
        NoDevice = 9
    }
}
