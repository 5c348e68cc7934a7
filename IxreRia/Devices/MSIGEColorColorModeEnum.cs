namespace IxreRia.Devices
{
    /// <summary>
    /// Lighting effect of an MSIGEColor layer. The values are the Tags of the effect combo (MSIGEColor/ColorZoneSliders.xaml:
    /// 1 Normal, 2 Gaming, 3 Breathing, 4 Audio, 5 Wave, 6 Dual Color). The key picture uses the ms... names; the zone
    /// list (MSIGEColor/ColorZones.cs) names the same effects Gaming (shows the dual-colour zones), Off (shows the
    /// gaming zone) and OneColor (shows no zone), so those share the values of the effects they show.
    /// </summary>
    public enum MSIGEColorColorModeEnum
    {
        /// <summary>Each zone its own colour (the default).</summary>
        Normal = 1,
        /// <summary>One colour (GamingColor) on the main keys.</summary>
        msGamingMode = 2,
        /// <summary>Zone list name of <see cref="msGamingMode"/>.</summary>
        Off = 2,
        /// <summary>Lights follow the sound.</summary>
        msAudioMode = 4,
        /// <summary>Zone list name of <see cref="msAudioMode"/>.</summary>
        OneColor = 4,
        /// <summary>Two colours (DualModeColor1/2) fading into each other.</summary>
        msGaysDualMode = 6,
        /// <summary>Zone list name of <see cref="msGaysDualMode"/>.</summary>
        Gaming = 6
    }
}
