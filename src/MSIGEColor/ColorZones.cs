/*
 * Keeps an observable list of colored zone shapes. It is filled at construction from default
 * settings and changed later by three ManualUpdate overloads. Update adds six zones in a fixed
 * order with IDs 1 to 6. The mode overload depends on that order because it addresses items by
 * position. The layer overload instead matches items by their ColorZoneID.
 */
using IxreRia.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace BrateNix.MSIGEColor
{
    public class ColorZones : ObservableCollection<ColorZone>
    {
        /// <summary>
        /// Default settings built once in the constructor; only its layer 0 supplies the starting
        /// colors.
        /// </summary>
        private MSIGEColorSettings aps;
        public ColorZones()
        {
            aps = new MSIGEColorSettings();
            Update();
        }
        private void Update()
        {
            this.Clear();
            // Any exception while building a zone is swallowed, leaving only the zones added
            // before it. The mode overload, which indexes positions 0 to 5, then throws
            // ArgumentOutOfRangeException for the missing positions.
            try
            {
                this.Add(new ColorZone(1, IxreRia.Devices.MSIGEColorSettings.SmallZones[0], aps.Layers[0].Z1Color));
                this.Add(new ColorZone(2, IxreRia.Devices.MSIGEColorSettings.SmallZones[1], aps.Layers[0].Z2Color));
                this.Add(new ColorZone(3, IxreRia.Devices.MSIGEColorSettings.SmallZones[2], aps.Layers[0].Z3Color));
                // Zones 4 and 5 take their shapes from the dual-zone table and their colors from
                // the two dual-mode colors.
                this.Add(new ColorZone(4, IxreRia.Devices.MSIGEColorSettings.SmallDualZones[0], aps.Layers[0].DualModeColor1));
                this.Add(new ColorZone(5, IxreRia.Devices.MSIGEColorSettings.SmallDualZones[1], aps.Layers[0].DualModeColor2));
                // Zone 6 reuses the shape of zone 1 but carries the gaming color, so which color
                // shows for that area depends on which item is visible.
                this.Add(new ColorZone(6, IxreRia.Devices.MSIGEColorSettings.SmallZones[0], aps.Layers[0].GamingColor));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Appends one more zone after the built-in six; a failure is swallowed, so nothing is
        /// added instead of an exception reaching the caller.
        /// </summary>
        public void ManualUpdate(uint zID, List<System.Windows.Point> pl, System.Drawing.Color zc)
        {
            try
            {
                this.Add(new ColorZone(zID, pl, zc));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Requires the six constructor items at indices 0 to 5. Gaming shows only the two dual
        /// zones, with gradients on. Off shows only index 5, the gaming-color item. OneColor hides
        /// all six. Every other mode shows zones 1 to 3.
        /// </summary>
        public void ManualUpdate(MSIGEColorColorModeEnum colorMode)
        {
            if (colorMode == MSIGEColorColorModeEnum.Gaming)
            {
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Visible;
                this[3].AddGradient = true;
                this[4].IsItemVisibile = Visibility.Visible;
                this[4].AddGradient = true;
                this[5].IsItemVisibile = Visibility.Hidden;
            }
            else if (colorMode == MSIGEColorColorModeEnum.Off)
            {
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[3].AddGradient = false;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[4].AddGradient = false;
                this[5].IsItemVisibile = Visibility.Visible;
            }
            else if (colorMode == MSIGEColorColorModeEnum.OneColor)
            {
                this[0].IsItemVisibile = Visibility.Hidden;
                this[1].IsItemVisibile = Visibility.Hidden;
                this[2].IsItemVisibile = Visibility.Hidden;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[3].AddGradient = false;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[4].AddGradient = false;
                this[5].IsItemVisibile = Visibility.Hidden;
            }
            else
            {
                this[0].IsItemVisibile = Visibility.Visible;
                this[1].IsItemVisibile = Visibility.Visible;
                this[2].IsItemVisibile = Visibility.Visible;
                this[3].IsItemVisibile = Visibility.Hidden;
                this[3].AddGradient = false;
                this[4].IsItemVisibile = Visibility.Hidden;
                this[4].AddGradient = false;
                this[5].IsItemVisibile = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Matches items by ID, not position; items with IDs outside 1 to 6 keep their color.
        /// Example: with layer 1, the item with ID 4 gets Layers[1].DualModeColor1.
        /// </summary>
        public void ManualUpdate(MSIGEColorSettings ap, uint layer)
        {
            foreach (var item in this)
            {
                if (item.ColorZoneID == 1)
                {
                    item.BackgroundColor = ap.Layers[layer].Z1Color;
                }
                else if (item.ColorZoneID == 2)
                {
                    item.BackgroundColor = ap.Layers[layer].Z2Color;
                }
                else if (item.ColorZoneID == 3)
                {
                    item.BackgroundColor = ap.Layers[layer].Z3Color;
                }
                else if (item.ColorZoneID == 4)
                {
                    item.BackgroundColor = ap.Layers[layer].DualModeColor1;
                }
                else if (item.ColorZoneID == 5)
                {
                    item.BackgroundColor = ap.Layers[layer].DualModeColor2;
                }
                else if (item.ColorZoneID == 6)
                {
                    item.BackgroundColor = ap.Layers[layer].GamingColor;
                }
            }
        }
    }
}
