/*
 * Keeps the panel's zones in a bindable collection and keeps paired zones in step. Construction
 * reads zone outlines from the static tables of IXNORIXSettings and colors from a fresh settings
 * object's sleep layer. It then subscribes to each zone's ColorUpdated, so a color set on zone 1
 * or 4, or on 5 or 6, is copied to its partner. The ManualUpdate overloads append extra zones,
 * switch visibility and gradients by position for a color mode, or recolor zones from a chosen
 * settings layer. The mode overload reads positions 0 to 9 directly, so it needs the ten zones
 * built by Update to be in place.
 */
namespace BrateNix.IXNORIX {

    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using IxreRia;
    using IxreRia.Devices;
    using Point = System.Windows.Point;

    #endregion

    //This collection will keep track of all the color zone and it will keep updated.
    public class ColorZones : ObservableCollection<ColorZone> {
        /// <summary>
        /// Created by the constructor and read only for the initial sleep-layer colors.
        /// </summary>
        private IXNORIXSettings aps;

        /// <summary>
        /// Builds the ten zones from a new IXNORIXSettings, with colors taken from its sleep layer.
        /// </summary>
        public ColorZones() {
            this.aps = new IXNORIXSettings();
            this.Update();
        }

        /// <summary>
        /// Order matters: ManualUpdate(IXNORIXColorModeEnum) addresses zones by index, so positions
        /// 0 to 9 must hold IDs 1 to 10 as added here. If any step throws, the exception is
        /// swallowed. The collection then keeps only the zones added before it, and no ColorUpdated
        /// handlers are attached.
        /// </summary>
        private void Update() {
            this.Clear();
            try {

                // Zones 1 and 4 both start with Z1And4Color, and zones 5 and 6 with Z5And6Color.
                // These are the same pairs that cz_ColorUpdated keeps equal.
                this.Add(new ColorZone(1, IXNORIXSettings.SmallZones[0], this.aps.SleepLayer.Z1And4Color));
                this.Add(new ColorZone(2, IXNORIXSettings.SmallZones[1], this.aps.SleepLayer.Z2Color));
                this.Add(new ColorZone(3, IXNORIXSettings.SmallZones[2], this.aps.SleepLayer.Z3Color));
                this.Add(new ColorZone(4, IXNORIXSettings.SmallZones[3], this.aps.SleepLayer.Z1And4Color));
                this.Add(new ColorZone(5, IXNORIXSettings.SmallZones[4], this.aps.SleepLayer.Z5And6Color));
                this.Add(new ColorZone(6, IXNORIXSettings.SmallZones[5], this.aps.SleepLayer.Z5And6Color));
                this.Add(new ColorZone(7, IXNORIXSettings.SmallZones[6], this.aps.SleepLayer.Z7Color));
                // Zones 8 and 9 take their outlines from the dual-zone table. Zone 10 reuses the
                // first small outline, the same as zone 1.
                this.Add(new ColorZone(8, IXNORIXSettings.SmallDualZones[0], this.aps.SleepLayer.DualModeColor1));
                this.Add(new ColorZone(9, IXNORIXSettings.SmallDualZones[1], this.aps.SleepLayer.DualModeColor2));
                this.Add(new ColorZone(10, IXNORIXSettings.SmallZones[0], this.aps.SleepLayer.GamingColor));

                // Subscribing only after all ten adds means no partner copying happens while the
                // initial colors are set.
                foreach (ColorZone cz in this)
                    cz.ColorUpdated += this.cz_ColorUpdated;
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Maps 1 to 4, 4 to 1, 5 to 6 and 6 to 5; any other ID finds no partner and nothing
        /// happens. Trace: setting zone 5 to blue raises this handler with ID 5, which sets zone 6.
        /// Zone 6 then raises it with ID 6, the lookup finds zone 5, and zone 5's setter drops the
        /// value because its own event is still running. FirstOrDefault takes the first match, so
        /// with duplicate IDs only the earliest zone is updated.
        /// </summary>
        private void cz_ColorUpdated(Object sender, ColorZoneColorUpdatedEventArgs e) {

            ColorZone cz = null;

            if (e.ColorZoneID == 1)
                cz = this.FirstOrDefault(cz1 => cz1.ColorZoneID == 4);
            else if (e.ColorZoneID == 4)
                cz = this.FirstOrDefault(cz1 => cz1.ColorZoneID == 1);
            else if (e.ColorZoneID == 5)
                cz = this.FirstOrDefault(cz1 => cz1.ColorZoneID == 6);
            else if (e.ColorZoneID == 6)
                cz = this.FirstOrDefault(cz1 => cz1.ColorZoneID == 5);

            if (cz != null)
                cz.BackgroundColor = e.NewColor;
        }

        /// <summary>
        /// Appends a zone without subscribing to its ColorUpdated, so zones added here are never
        /// mirrored. A duplicate ID is accepted, and any exception is discarded.
        /// </summary>
        public void ManualUpdate(uint zID, List<Point> pl, System.Drawing.Color zc) {
            try {
                this.Add(new ColorZone(zID, pl, zc));
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Addresses zones by position, not ID, so a collection with fewer than ten items makes the
        /// indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void ManualUpdate(IXNORIXColorModeEnum colorMode) {
            // Gaming and Gaming2 show only positions 7 and 8, the dual zones, and draw both with a
            // gradient.
            if (colorMode == IXNORIXColorModeEnum.Gaming || colorMode == IXNORIXColorModeEnum.Gaming2) {
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[5].IsItemVisibile = Visibility.Hidden;
                this[6].IsItemVisibile = Visibility.Hidden;
                this[7].IsItemVisibile = Visibility.Visible;
                this[7].AddGradient = true;
                this[8].IsItemVisibile = Visibility.Visible;
                this[8].AddGradient = true;
                this[9].IsItemVisibile = Visibility.Hidden;
            }
            else if (colorMode == IXNORIXColorModeEnum.Gaming3) {
                // Gaming3 shows only position 9, zone 10, and turns the dual-zone gradients off.
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[5].IsItemVisibile = Visibility.Hidden;
                this[6].IsItemVisibile = Visibility.Hidden;
                this[7].IsItemVisibile = Visibility.Hidden;
                this[7].AddGradient = false;
                this[8].IsItemVisibile = Visibility.Hidden;
                this[8].AddGradient = false;
                this[9].IsItemVisibile = Visibility.Visible;
            }
            else if (colorMode == IXNORIXColorModeEnum.Local_Progressive ||
                colorMode == IXNORIXColorModeEnum.Graph_Freespin) {
                // Local_Progressive and Graph_Freespin hide every zone.
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[5].IsItemVisibile = Visibility.Hidden;
                this[6].IsItemVisibile = Visibility.Hidden;
                this[7].IsItemVisibile = Visibility.Hidden;
                this[7].AddGradient = false;
                this[8].IsItemVisibile = Visibility.Hidden;
                this[8].AddGradient = false;
                this[9].IsItemVisibile = Visibility.Hidden;
            }
            else if (colorMode == IXNORIXColorModeEnum.Attract || colorMode == IXNORIXColorModeEnum.Custom)
            {
                // Attract and Custom show positions 0 to 2, zones 1 to 3, and hide the rest.
                this[0].IsItemVisibile = Visibility.Visible;
                this[1].IsItemVisibile = Visibility.Visible;
                this[2].IsItemVisibile = Visibility.Visible;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[5].IsItemVisibile = Visibility.Hidden;
                this[6].IsItemVisibile = Visibility.Hidden;
                this[7].IsItemVisibile = Visibility.Hidden;
                this[7].AddGradient = false;
                this[8].IsItemVisibile = Visibility.Hidden;
                this[8].AddGradient = false;
                this[9].IsItemVisibile = Visibility.Hidden;
            }
            else {
                // Any other mode shows the seven small zones at positions 0 to 6 and hides the
                // dual zones and zone 10.
                this[0].IsItemVisibile = Visibility.Visible;
                this[1].IsItemVisibile = Visibility.Visible;
                this[2].IsItemVisibile = Visibility.Visible;
                this[3].IsItemVisibile = Visibility.Visible;
                this[4].IsItemVisibile = Visibility.Visible;
                this[5].IsItemVisibile = Visibility.Visible;
                this[6].IsItemVisibile = Visibility.Visible;
                this[7].IsItemVisibile = Visibility.Hidden;
                this[7].AddGradient = false;
                this[8].IsItemVisibile = Visibility.Hidden;
                this[9].AddGradient = false;
                this[9].IsItemVisibile = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Layer 4 selects the sleep layer; any other value indexes ap.Layers, so it must be a
        /// valid index there. Zones are matched by ColorZoneID, not position, so appended zones
        /// with IDs 1 to 10 are recolored too and other IDs are left alone.
        /// </summary>
        public void ManualUpdate(IXNORIXSettings ap, uint layer) {
            foreach (ColorZone cz in this) {
                // Each assignment raises ColorUpdated. For the pairs 1/4 and 5/6, the partner
                // receives the same shared color, so the copy changes nothing.
                if (cz.ColorZoneID == 1) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z1And4Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z1And4Color;
                    }
                }
                else if (cz.ColorZoneID == 2) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z2Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z2Color;
                    }
                }
                else if (cz.ColorZoneID == 3) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z3Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z3Color;
                    }
                }
                else if (cz.ColorZoneID == 4) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z1And4Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z1And4Color;
                    }
                }
                else if (cz.ColorZoneID == 5) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z5And6Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z5And6Color;
                    }
                }
                else if (cz.ColorZoneID == 6) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z5And6Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z5And6Color;
                    }
                }
                else if (cz.ColorZoneID == 7) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.Z7Color;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].Z7Color;
                    }
                }
                else if (cz.ColorZoneID == 8) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.DualModeColor1;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].DualModeColor1;
                    }
                }
                else if (cz.ColorZoneID == 9) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.DualModeColor2;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].DualModeColor2;
                    }
                }
                else if (cz.ColorZoneID == 10) {
                    if (layer == 4)
                        cz.BackgroundColor = ap.SleepLayer.GamingColor;
                    else {
                        cz.BackgroundColor = ap.Layers[layer].GamingColor;
                    }
                }
            }
        }
    }
}
