namespace IxreRia.Devices
{
    /// <summary>
    /// Lighting effect of a DALMERA layer. The values are the Tags of the effect combo (DALMERA/colorzonesliders.xaml:
    /// 1 Normal, 2 Gaming, 4 Breathing, 5 Wave, 6 Dual Color, 7 Audio); the zone list and the key picture name
    /// the same effects differently, so several names share a value.
    /// </summary>
    public enum DALMERAColorModeEnum
    {
        /// <summary>Each zone its own colour (the default).</summary>
        NORMAL = 1,
        /// <summary>One colour (GamingColor) on the main keys.</summary>
        GAMING = 2,
        /// <summary>Same as <see cref="GAMING"/>.</summary>
        msGamingMode = 2,
        /// <summary>Breathing effect.</summary>
        BREATHING = 4,
        /// <summary>Two colours (DualModeColor1/2) fading into each other.</summary>
        DUAL_COLOR = 6,
        /// <summary>Same as <see cref="DUAL_COLOR"/>.</summary>
        msGaysDualMode = 6,
        /// <summary>Lights follow the sound.</summary>
        msAudioMode = 7
    }
}
