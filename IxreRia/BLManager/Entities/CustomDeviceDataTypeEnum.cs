namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Kind of per-device custom data (skin pictures) of <see cref="Device.GetCustomDeviceData"/>.
    /// </summary>
    public enum CustomDeviceDataTypeEnum
    {
        /// <summary>Background picture of the small keyboard's skin.</summary>
        Apex350ImageMLG,
        /// <summary>Background picture of the large keyboard's skin.</summary>
        Apex400ImageMLG,
        /// <summary>Skin picture of the mouse skin.</summary>
        ApexMLGSkinImage,
        /// <summary>Background picture of the ApexRaw skin.</summary>
        ApexRawImageMLG,
        /// <summary>Tiled background of the device view.</summary>
        BackgroundImage
    }
}
