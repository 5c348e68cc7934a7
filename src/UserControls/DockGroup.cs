namespace BrateNix.UserControls
{
    /// <summary>
    /// Column a dock pane belongs to.
    /// </summary>
    public enum DockGroup
    {
        Left,
        Center,
        Right
    }
}
