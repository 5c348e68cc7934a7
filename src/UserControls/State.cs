namespace BrateNix.UserControls
{
    /// <summary>
    /// State of a dock pane: pinned (Docked), collapsed to its side button (auto hide) or hidden.
    /// Stored as int in the ...MenuState user settings, whose default 1 docks the pane.
    /// </summary>
    public enum State
    {
        Button = 0,
        Docked = 1,
        Hiden = 2
    }
}
