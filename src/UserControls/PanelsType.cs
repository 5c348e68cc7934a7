namespace BrateNix.UserControls
{
    /// <summary>
    /// Kind of content a dock pane holds.
    /// </summary>
    public enum PanelsType
    {
        Actions,
        Device,
        Devices,
        Profiles,
        Tips
    }
}
