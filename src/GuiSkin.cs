namespace BrateNix
{
    /// <summary>
    /// Skin of the GUI. The values are stored as int in the GuiCurrentSkin setting and read back
    /// as 1 = Diablo, 2 = WOW, anything else = Black, so they must not change.
    /// </summary>
    public enum GuiSkin
    {
        Black = 0,
        Diablo3 = 1,
        WOW = 2,
        SteelSkin = 3
    }
}
