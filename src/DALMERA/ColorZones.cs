/*
 * Holds the six small color-zone shapes that are drawn for the main layer, and keeps each shape's
 * color and visibility in step with a settings object. The constructor fills the collection in a
 * fixed order: zones 1–3, then dual zones 4–5, then gaming zone 6. The mode overload of
 * ManualUpdate finds zones by that position. The settings overload finds them by zone ID instead.
 * Because it is an ObservableCollection, adding or clearing items notifies any bound view.
 */
using System;
using System.Collections.Generic;
using IxreRia.Devices;
using System.Windows;
using System.Collections.ObjectModel;

namespace BrateNix.DALMERA
{
    public class ColorZones : ObservableCollection<ColorZone>
    {
        /// <summary>
        /// Settings created in the constructor; Update reads only its layer 0 colors. Later
        /// recoloring uses the settings passed to ManualUpdate, not this instance.
        /// </summary>
        DALMERASettings aps;

        public ColorZones()
        {
            aps = new DALMERASettings();
            // The collection is filled here, so it is populated as soon as the object exists.
            Update();
        }

        //using the activeprofilesettings Z1->Z3 + Dual colors
        private void Update()
        {
            // Clearing first means that calling Update again rebuilds the same six zones rather
            // than appending copies.
            Clear();
            // If any lookup or zone constructor throws, the exception is swallowed. The collection
            // then keeps only the zones added before the failure, while the mode-based
            // ManualUpdate expects all six.
            try
            {
                //main layer
                this.Add(new ColorZone(1, DALMERASettings.SmallZones[0], aps.Layers[0].Z1Color));
                this.Add(new ColorZone(2, DALMERASettings.SmallZones[1], aps.Layers[0].Z2Color));
                this.Add(new ColorZone(3, DALMERASettings.SmallZones[2], aps.Layers[0].Z3Color));
                this.Add(new ColorZone(4, DALMERASettings.SmallDualZones[0], aps.Layers[0].DualModeColor1));
                this.Add(new ColorZone(5, DALMERASettings.SmallDualZones[1], aps.Layers[0].DualModeColor2));
                // Zone 6 reuses the outline of the first small zone but takes the gaming color. It
                // covers the same area as zone 1, and visibility decides which of the two shows.
                this.Add(new ColorZone(6, DALMERASettings.SmallZones[0], aps.Layers[0].GamingColor));
            }
            catch (Exception)
            {/*do nothing*/}
        }

        /// <summary>
        /// Appends one zone with no check for a repeated ID. Any exception from the zone
        /// constructor is discarded and nothing is added.
        /// </summary>
        public void ManualUpdate(uint zID, System.Collections.Generic.List<Point> pl, System.Drawing.Color zc)
        {
            try
            {
                Add(new ColorZone(zID, pl, zc));
            }
            catch (Exception)
            {/*do nothing*/}
        }

        /// <summary>
        /// Each branch sets every one of the six items, so nothing from the previous mode carries
        /// over. It needs at least six items in Update's order, or the indexer throws. Only the
        /// dual branch turns on gradients.
        /// </summary>
        public void ManualUpdate(DALMERAColorModeEnum colorMode)
        {
            //if the colorMode = Dual
            if (colorMode == DALMERAColorModeEnum.msGaysDualMode)
            {
                this[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[3].IsItemVisibile = System.Windows.Visibility.Visible;
                this[3].AddGradient = true;
                this[4].IsItemVisibile = System.Windows.Visibility.Visible;
                this[4].AddGradient = true;
                this[5].IsItemVisibile = System.Windows.Visibility.Hidden;
                return;
            }

            //if the colorMode = Gaming
            if (colorMode == DALMERAColorModeEnum.msGamingMode)
            {
                this[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[3].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[3].AddGradient = false;
                this[4].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[4].AddGradient = false;
                this[5].IsItemVisibile = System.Windows.Visibility.Visible;
                return;
            }

            //if the colorMode = Audio
            if (colorMode == DALMERAColorModeEnum.msAudioMode)
            {
                this[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[3].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[3].AddGradient = false;
                this[4].IsItemVisibile = System.Windows.Visibility.Hidden;
                this[4].AddGradient = false;
                this[5].IsItemVisibile = System.Windows.Visibility.Hidden;
                return;
            }

            // Any mode not matched above falls back to showing only the three standard zones, with
            // gradients off.
            this[0].IsItemVisibile = System.Windows.Visibility.Visible;
            this[1].IsItemVisibile = System.Windows.Visibility.Visible;
            this[2].IsItemVisibile = System.Windows.Visibility.Visible;
            this[3].IsItemVisibile = System.Windows.Visibility.Hidden;
            this[3].AddGradient = false;
            this[4].IsItemVisibile = System.Windows.Visibility.Hidden;
            this[4].AddGradient = false;
            this[5].IsItemVisibile = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Matches zones by ColorZoneID, not by position, so zones appended with IDs 1–6 are
        /// recolored too, and other IDs are left alone. Visibility is not touched. layer must be a
        /// valid index into ap.Layers.
        /// </summary>
        public void ManualUpdate(DALMERASettings ap, uint layer)
        {
            foreach (ColorZone czItem in this)
            {
                if (czItem.ColorZoneID == 1)
                {
                    czItem.BackgroundColor = ap.Layers[layer].Z1Color;
                }
                else if (czItem.ColorZoneID == 2)
                {
                    czItem.BackgroundColor = ap.Layers[layer].Z2Color;
                }
                else if (czItem.ColorZoneID == 3)
                {
                    czItem.BackgroundColor = ap.Layers[layer].Z3Color;
                }
                else if (czItem.ColorZoneID == 4)
                {
                    czItem.BackgroundColor = ap.Layers[layer].DualModeColor1;
                }
                else if (czItem.ColorZoneID == 5)
                {
                    czItem.BackgroundColor = ap.Layers[layer].DualModeColor2;
                }
                else if (czItem.ColorZoneID == 6)
                {
                    czItem.BackgroundColor = ap.Layers[layer].GamingColor;
                }
            }
        }
    }
}
