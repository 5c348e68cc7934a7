namespace IxreRia.BLManager
{
    /// <summary>
    /// Skin the engine asks the GUI to apply when a device connects (OnSkinRequest).
    /// </summary>
    public enum SkinRequestEnum
    {
        D3,
        Default,
        WOW
    }
}
