/*
 * Holds the large lighting zones as an observable collection, so a bound view is notified of every
 * add and clear. The constructor fills it with three zones from the static LargeZones outlines and
 * the first layer's zone colors; the layer overload of ManualUpdate later recolors or hides those
 * three entries in place for a chosen layer and color mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxreRia.Devices;
using System.Xml.Serialization;
using IxreRia;
using System.Windows.Media;
using System.Windows.Controls;
using System.Drawing;
using System.Windows;

namespace BrateNix.LORVETIA
{
   public class ColorZonesLarge : ObservableCollection<ColorZoneLarge>
    {
        private LORVETIASettings aps;

        public ColorZonesLarge()
        {
            aps = new LORVETIASettings();

            Update();
        }

        private void Update()
        {
            // Clears first, so only the zones added below remain. If reading the outlines or
            // colors throws, the exception is caught and any zones added before it stay.
            Clear();            

            try
            {                
                Add(new ColorZoneLarge(Guid.NewGuid(), LORVETIASettings.LargeZones[0], aps.Layers[0].Z1Color));
                Add(new ColorZoneLarge(Guid.NewGuid(), LORVETIASettings.LargeZones[1], aps.Layers[0].Z2Color));
                Add(new ColorZoneLarge(Guid.NewGuid(), LORVETIASettings.LargeZones[2], aps.Layers[0].Z3Color));               
            }
            catch (Exception exp)
            {

            }                 
        }

        /// <summary>
        /// Appends without clearing and without checking zID, so repeated calls with the same ID
        /// add more entries.
        /// </summary>
        public void ManualUpdate(Guid zID, List<System.Windows.Point> pl, System.Drawing.Color zc)
        {
            try
            {                                                
                Add(new ColorZoneLarge(zID, pl, zc));                
            }
            catch (Exception exp)
            {

            }
        }

        public void ManualUpdate(uint layer, LORVETIASettings settings)
        {
            // Reset to Visible first so zones hidden by an earlier GamingMode call reappear in the
            // other modes. Needs at least three entries, or the indexer throws.
            this[0].IsItemVisibile = Visibility.Visible;
            this[1].IsItemVisibile = Visibility.Visible;
            this[2].IsItemVisibile = Visibility.Visible;

            if (settings.Layers[layer].ColorMode == LORVETIAColorModeEnum.DualMode2)
            {
                this.Items[0].BackgroundColor = settings.Layers[layer].DualModeColor1;
                this.Items[1].BackgroundColor = settings.Layers[layer].DualModeColor1;
                this.Items[2].BackgroundColor = settings.Layers[layer].DualModeColor1;
            }
            else if (settings.Layers[layer].ColorMode == LORVETIAColorModeEnum.GamingMode)
            {
                // Gaming mode shows only the first zone, in GamingColor.
                this.Items[0].BackgroundColor = settings.Layers[layer].GamingColor;
                this.Items[1].IsItemVisibile = Visibility.Hidden;
                this.Items[2].IsItemVisibile = Visibility.Hidden;
            }
            else if (settings.Layers[layer].ColorMode == LORVETIAColorModeEnum.RandomMode)
            {
                // The three-argument FromArgb sets alpha to 255, so random mode shows all three
                // zones in opaque white.
                this.Items[0].BackgroundColor =System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF);
                this.Items[1].BackgroundColor =System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF);
                this.Items[2].BackgroundColor =System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF);
            }
            else
            {
                this.Items[0].BackgroundColor = settings.Layers[layer].Z1Color;
                this.Items[1].BackgroundColor = settings.Layers[layer].Z2Color;
                this.Items[2].BackgroundColor = settings.Layers[layer].Z3Color;
            }
        }
    }
}
