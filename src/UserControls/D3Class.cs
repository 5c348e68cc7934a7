namespace BrateNix.UserControls
{
    /// <summary>
    /// Diablo III hero class chosen in the SelectClassPanel.
    /// </summary>
    public enum D3Class
    {
        Barbarian,
        DemonHunter,
        Monk,
        WitchDoctor,
        Wizard
    }
}
