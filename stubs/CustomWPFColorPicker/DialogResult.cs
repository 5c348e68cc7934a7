// Stand-in for the third-party CustomWPFColorPicker library: result of its colour picker dialog.
namespace CustomWPFColorPicker
{
    /// <summary>
    /// How the colour picker dialog was closed.
    /// </summary>
    public enum DialogResult
    {
        /// <summary>The colour was chosen.</summary>
        OK,
        /// <summary>The dialog was cancelled.</summary>
        Cancel
    }
}
