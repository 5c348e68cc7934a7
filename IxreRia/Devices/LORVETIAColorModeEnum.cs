namespace IxreRia.Devices
{
    /// <summary>
    /// Lighting effect of a LORVETIA layer. The values are the Tags of the effect combo (LORVETIA/ColorZoneSliders.xaml:
    /// 1 Normal, 2 Gaming, 3 Breathing, 4 Audio, 5 Wave, 6 Dual Color); the zone list and the key picture name
    /// the same effects differently, so several names share a value.
    /// </summary>
    public enum LORVETIAColorModeEnum
    {
        /// <summary>Each zone its own colour (the default).</summary>
        Normal = 1,
        /// <summary>One colour (GamingColor) on the main keys.</summary>
        Gaming = 2,
        /// <summary>Same as <see cref="Gaming"/>.</summary>
        GamingMode = 2,
        /// <summary>Lights follow the sound.</summary>
        Audio = 4,
        /// <summary>Same as <see cref="Audio"/> (changing colours, shown white on the key picture).</summary>
        RandomMode = 4,
        /// <summary>Two colours (DualModeColor1/2) fading into each other.</summary>
        DualColor = 6,
        /// <summary>Same as <see cref="DualColor"/>.</summary>
        DualMode2 = 6
    }
}
