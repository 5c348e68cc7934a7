/*
 * Builds the zone collections from a new ApexSettings. Each zone takes its geometry from the
 * static SmallZones or LargeZones lists and its colors from layer 0. The small zones get IDs 5, 1,
 * 2, 3, 4, 5, 5, so three of them share ID 5 and its colors. The large zones get new Guids. The
 * ManualUpdate overloads either append one zone or recolor the existing zones from a chosen layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IxreRia.Devices;

namespace BrateNix.Apex
{  
    public class ColorZones : ObservableCollection<ColorZone>
    {
        #region Private Attribute
        private ApexSettings aps;
        #endregion

        public ColorZones()
        {
            aps = new ApexSettings();
            Update();
        }        

        /// <summary>
        /// Clears first so that the list is rebuilt from nothing. An exception is swallowed and
        /// stops the rest, so only the zones added before it remain.
        /// </summary>
        private void Update()
        {
            this.Clear();

            try
            {
                this.Add(new ColorZone(5, ApexSettings.SmallZones[0], aps.Layers[0].Z5Color, aps.Layers[0].Z5DisplayColor));
                this.Add(new ColorZone(1, ApexSettings.SmallZones[1], aps.Layers[0].Z1Color, aps.Layers[0].Z1DisplayColor));
                this.Add(new ColorZone(2, ApexSettings.SmallZones[2], aps.Layers[0].Z2Color, aps.Layers[0].Z2DisplayColor));
                this.Add(new ColorZone(3, ApexSettings.SmallZones[3], aps.Layers[0].Z3Color, aps.Layers[0].Z3DisplayColor));
                this.Add(new ColorZone(4, ApexSettings.SmallZones[4], aps.Layers[0].Z4Color, aps.Layers[0].Z4DisplayColor));
                this.Add(new ColorZone(5, ApexSettings.SmallZones[5], aps.Layers[0].Z5Color, aps.Layers[0].Z5DisplayColor));
                this.Add(new ColorZone(5, ApexSettings.SmallZones[6], aps.Layers[0].Z5Color, aps.Layers[0].Z5DisplayColor));                
            }
            catch (Exception) { /* nothing ?*/ }
        }

        //Manual Update Zone Position
        public void ManualUpdate(uint zID, System.Collections.Generic.List<System.Windows.Point> pl, System.Drawing.Color zc, System.Drawing.Color zdc)
        {
            try
            {
                // Appends even if a zone with the same ID already exists. If the constructor
                // throws, nothing is added.
                this.Add(new ColorZone(zID, pl, zc, zdc));
            }
            catch (Exception) { /* nothing ?*/ }
        }

        /// <summary>
        /// Recolors in place by ID. IDs 1 to 4 take their own layer's colors, 5 and 6 both take
        /// Z5's, and any other ID is left unchanged. Both BackgroundColor and ZoneColor are set.
        /// </summary>
        public void ManualUpdate(ApexSettings ap, uint layer)
        {
            foreach (ColorZone i in this)
            {
                if (i.ColorZoneID == 1)
                {
                    i.BackgroundColor = ap.Layers[layer].Z1DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z1Color;
                }
                else if (i.ColorZoneID == 2)
                {
                    i.BackgroundColor = ap.Layers[layer].Z2DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z2Color;
                }
                else if (i.ColorZoneID == 3)
                {
                    i.BackgroundColor = ap.Layers[layer].Z3DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z3Color;
                }
                else if (i.ColorZoneID == 4)
                {
                    i.BackgroundColor = ap.Layers[layer].Z4DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z4Color;
                }
                else if (i.ColorZoneID == 5)
                {
                    i.BackgroundColor = ap.Layers[layer].Z5DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z5Color;
                }
                //Z6, Modkeys, Logo zone is the same like Z5
                //use same update as Z5
                else if (i.ColorZoneID == 6)
                {
                    i.BackgroundColor = ap.Layers[layer].Z5DisplayColor;
                    i.ZoneColor = ap.Layers[layer].Z5Color;
                }
            }
        }
    }
    public class ColorZonesLarge : ObservableCollection<ColorZoneLarge>
    {
        #region Private Attribute
        private ApexSettings aps;
        #endregion

        public ColorZonesLarge()
        {
            aps = new ApexSettings();
            Update();
        }
        /// <summary>
        /// The same order as ColorZones.Update, but each zone receives only the display color.
        /// </summary>
        private void Update()
        {
            this.Clear();

            try
            {
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[0], aps.Layers[0].Z5DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[1], aps.Layers[0].Z1DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[2], aps.Layers[0].Z2DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[3], aps.Layers[0].Z3DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[4], aps.Layers[0].Z4DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[5], aps.Layers[0].Z5DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), ApexSettings.LargeZones[6], aps.Layers[0].Z5DisplayColor));
            }
            catch (Exception) { /* nothing ?*/ }
        }

        //Manual Update Zone Position
        public void ManualUpdate(Guid zID, System.Collections.Generic.List<System.Windows.Point> pl, System.Drawing.Color zc)
        {
            try
            {
                this.Add(new ColorZoneLarge(zID, pl, zc));
            }
            catch (Exception) { /* nothing ?*/ }
        }

        /// <summary>
        /// Works by position, in the order Update added the zones: indexes 0, 5 and 6 take Z5, and
        /// 1 to 4 take Z1 to Z4. With fewer than seven items the indexer throws, and nothing here
        /// catches it.
        /// </summary>
        public void ManualUpdate(uint layer, ApexSettings settings)
        {
            this[0].BackgroundColor = settings.Layers[layer].Z5DisplayColor;
            this[1].BackgroundColor = settings.Layers[layer].Z1DisplayColor;
            this[2].BackgroundColor = settings.Layers[layer].Z2DisplayColor;
            this[3].BackgroundColor = settings.Layers[layer].Z3DisplayColor;
            this[4].BackgroundColor = settings.Layers[layer].Z4DisplayColor;
            this[5].BackgroundColor = settings.Layers[layer].Z5DisplayColor;
            this[6].BackgroundColor = settings.Layers[layer].Z5DisplayColor;
        }
    }
}
