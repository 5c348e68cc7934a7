namespace BrateNix
{
    /// <summary>
    /// Highlight style of an SSButton; its name keys the style resource
    /// (ComponentResourceKey(SSButton, name)).
    /// </summary>
    public enum Highlight
    {
        None
    }
}
