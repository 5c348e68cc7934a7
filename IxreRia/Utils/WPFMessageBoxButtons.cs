namespace IxreRia.Utils
{
    /// <summary>
    /// Buttons of the program's message box (BrateNix.WPFMessageBox).
    /// </summary>
    public enum WPFMessageBoxButtons
    {
        /// <summary>An OK button.</summary>
        Ok,
        /// <summary>Same as <see cref="Ok"/> (callers use both spellings).</summary>
        OK = Ok,
        /// <summary>OK and Cancel buttons.</summary>
        OkCancel,
        /// <summary>Yes and No buttons.</summary>
        YesNo
    }
}
