using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Utilities;
using IxreRia;
using IxreRia.Devices;


namespace BrateNix.Apex
{
    /// <summary>
    /// Interaction logic for ApexColorsPresets.xaml
    /// </summary>
    public partial class ApexColorsPresets : CustomDialog
    {
        /// <summary>
        /// Subscribers receive the selected list index, boxed, as the sender argument, and null
        /// event args.
        /// </summary>
        public event EventHandler OnPresetChange;

        public ApexColorsPresets()
        {
            InitializeComponent();
            

        }
        /// <summary>
        /// One preview item is added per preset in GetPresets order, so a list index equals a
        /// preset index. Zones are disabled, so previews are display-only.
        /// </summary>
        internal void AddPresetsList()
        {
            List<ApexLayer> presetList = ApexPresets.GetPresets();
            foreach (ApexLayer apex in presetList) 
            {
                ApexZoneList item = new ApexZoneList();
                if (item != null) 
                {
                    ColorZones colorZones = (ColorZones)item.ColorsZoneList.Data;
                    foreach (ColorZone color in colorZones)
                    {
                        color.IsItemEnabled = false;
                        // Only zone IDs 1 to 6 are recoloured; any other zone keeps its existing
                        // colour.
                        if (color.ColorZoneID == 1) { color.BackgroundColor = apex.Z1DisplayColor; }
                        else if (color.ColorZoneID == 2) { color.BackgroundColor = apex.Z2DisplayColor; }
                        else if (color.ColorZoneID == 3) { color.BackgroundColor = apex.Z3DisplayColor; }
                        else if (color.ColorZoneID == 4) { color.BackgroundColor = apex.Z4DisplayColor; }
                        else if (color.ColorZoneID == 5) { color.BackgroundColor = apex.Z5DisplayColor; }
                        else if (color.ColorZoneID == 6) { color.BackgroundColor = apex.Z5DisplayColor; }

                    }
                }
                PresetsListView.Items.Add(item);
                PresetsListView.Background = Brushes.Transparent;

            }
        }


        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnPresetChange != null)
            {
                // Raised on mouse-up over any list item through the style EventSetter.
                // SelectedIndex is -1 when nothing is selected.
                OnPresetChange(PresetsListView.SelectedIndex, null);
            }
        }
    }
}
