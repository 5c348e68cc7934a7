namespace IxreRia.BLManager
{
    /// <summary>
    /// Device families that bring their own GUI skin (Diablo III and World of Warcraft editions).
    /// </summary>
    public enum DeviceFamilyEnum
    {
        D3,
        WOW
    }
}
