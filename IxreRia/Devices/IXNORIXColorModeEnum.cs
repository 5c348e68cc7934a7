namespace IxreRia.Devices
{
    /// <summary>
    /// Lighting effect of an IXNORIX layer or of its sleep layer. The values are the Tags of the effect combos:
    /// layers (IXNORIX/ColorZoneSliders.xaml) 1 Normal, 2 Gaming, 3 Breathing, 5 Wave, 6 Dual Color, 7 Audio; sleep layer
    /// (IXNORIX/SleepColorZoneSliders.xaml) 0 Off, 1 Breathing, 2 Wave, 3 Dual Color. The zone list (IXNORIX/ColorZones.cs)
    /// shows the dual-colour zones for Gaming/Gaming2, the gaming zone for Gaming3 and no zone for
    /// Local_Progressive/Graph_Freespin; the key picture paints DualModeColor1 for Dual_Color, GamingColor for Gaming and
    /// white for Full_Color_Intro. The values follow the zone list, where the colours are edited.
    /// </summary>
    public enum IXNORIXColorModeEnum
    {
        /// <summary>Sleep layer: lights off (no zone shown).</summary>
        Graph_Freespin = 0,
        /// <summary>Each zone its own colour (the default of the layers).</summary>
        Normal = 1,
        /// <summary>Layers: one colour (GamingColor) on the main keys.</summary>
        Gaming3 = 2,
        /// <summary>Full colour intro (shown white on the key picture).</summary>
        Full_Color_Intro = 4,
        /// <summary>Layers: two colours (DualModeColor1/2) fading into each other.</summary>
        Dual_Color = 6,
        /// <summary>Zone list name of <see cref="Dual_Color"/>.</summary>
        Gaming2 = 6,
        /// <summary>Layers: lights follow the sound (no zone shown).</summary>
        Local_Progressive = 7,
        /// <summary>Gaming colour only on the key picture; no effect combo offers it.</summary>
        Gaming = 8,
        /// <summary>Only the three keyboard zones; no effect combo offers it.</summary>
        Attract = 9,
        /// <summary>Only the three keyboard zones; no effect combo offers it.</summary>
        Custom = 10
    }
}
