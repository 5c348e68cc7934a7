namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Weight of the font of an action's key label.
    /// </summary>
    public enum FontWeightEnum
    {
        /// <summary>Bold.</summary>
        Bold,
        /// <summary>Normal.</summary>
        Normal
    }
}
