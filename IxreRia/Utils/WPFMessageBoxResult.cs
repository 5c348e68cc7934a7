namespace IxreRia.Utils
{
    /// <summary>
    /// Button the user closed the program's message box with (None when it was closed otherwise).
    /// </summary>
    public enum WPFMessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
