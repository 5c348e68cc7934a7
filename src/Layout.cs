namespace BrateNix
{
    /// <summary>
    /// Frame layout of a CustomWindow. The name is part of the frame-style dictionary file name
    /// (Themes/resFrameStyle...&lt;Layout&gt;[Max].xaml).
    /// </summary>
    public enum Layout
    {
        CustomWindow,
        Dialog
    }
}
