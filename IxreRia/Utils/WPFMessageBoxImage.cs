namespace IxreRia.Utils
{
    /// <summary>
    /// Icon of the program's message box (BrateNix.WPFMessageBox).
    /// </summary>
    public enum WPFMessageBoxImage
    {
        None,
        Information,
        Question,
        Warning,
        Exclamation,
        Error,
        Stop,
        Time
    }
}
