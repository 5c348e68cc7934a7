using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IxreRia.Devices;

namespace BrateNix.Apex
{
    /// <summary>
    /// Zone colours of one Apex layer in ApexSettingsPanel: the zone picture (ApexZoneList; a click
    /// picks a zone colour, its context menu copies and pastes one) and the colour presets. Tag holds
    /// the layer number (uint). Every colour change raises PropertyChanged ("CZ").
    /// </summary>
    public partial class ColorZoneSliders : UserControl, INotifyPropertyChanged
    {
        public ApexZoneList czl;

        /// <summary>
        /// The panel; it keeps the copied colour shared by the layers.
        /// </summary>
        public ApexSettingsPanel parent;

        public event PropertyChangedEventHandler PropertyChanged;

        public ColorZoneSliders(ApexSettingsPanel asp)
        {
            InitializeComponent();
            parent = asp;
            czl = new ApexZoneList();
            czl.parent = this;
            czGrid.Children.Add(czl);
            czl.OnColorChange += new EventHandler(czl_OnColorChange);
        }

        private ColorZones Zones
        {
            get { return (ColorZones)czl.ColorsZoneList.Data; }
        }

        /// <summary>
        /// Shows the colours of one layer of aps.
        /// </summary>
        public void Load(ApexSettings aps, uint layer)
        {
            Zones.ManualUpdate(aps, layer);
        }

        /// <summary>
        /// The colours shown, as a new layer: zones 1-4 and zone 5 (modifier keys, logo and bottom
        /// row, which share one colour).
        /// </summary>
        public ApexLayer Save()
        {
            ApexLayer layer = new ApexLayer();
            foreach (ColorZone zone in Zones)
            {
                switch (zone.ColorZoneID)
                {
                    case 1:
                        layer.Z1Color = zone.ZoneColor;
                        layer.Z1DisplayColor = zone.BackgroundColor;
                        break;
                    case 2:
                        layer.Z2Color = zone.ZoneColor;
                        layer.Z2DisplayColor = zone.BackgroundColor;
                        break;
                    case 3:
                        layer.Z3Color = zone.ZoneColor;
                        layer.Z3DisplayColor = zone.BackgroundColor;
                        break;
                    case 4:
                        layer.Z4Color = zone.ZoneColor;
                        layer.Z4DisplayColor = zone.BackgroundColor;
                        break;
                    case 5:
                    case 6:
                        layer.Z5Color = zone.ZoneColor;
                        layer.Z5DisplayColor = zone.BackgroundColor;
                        break;
                }
            }
            return layer;
        }

        /// <summary>
        /// The zone list set a zone's colour (picked or pasted): every shape of that zone takes it,
        /// and shows it as it is sent.
        /// </summary>
        private void czl_OnColorChange(object sender, EventArgs e)
        {
            ColorZone changed = sender as ColorZone;
            if (changed != null)
            {
                foreach (ColorZone zone in Zones)
                {
                    if (zone.ColorZoneID == changed.ColorZoneID)
                    {
                        zone.ZoneColor = changed.ZoneColor;
                        zone.BackgroundColor = changed.ZoneColor;
                    }
                }
            }
            OnPropertyChanged("CZ");
        }

        /// <summary>
        /// Opens the presets dialog; the preset picked there replaces the colours of this layer.
        /// </summary>
        private void btnPresets_Click(object sender, RoutedEventArgs e)
        {
            ApexColorsPresets dialog = new ApexColorsPresets();
            dialog.AddPresetsList();
            // The previews only show colours: a click picks the preset instead of opening their
            // zone colour picker.
            foreach (ApexZoneList preview in dialog.PresetsListView.Items)
            {
                preview.IsHitTestVisible = false;
            }
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowInTaskbar = false;
            dialog.OnPresetChange += (index, args) =>
            {
                int preset = (int)index;
                if (preset >= 0)
                {
                    ApexSettings aps = new ApexSettings();
                    aps.Layers[0] = ApexPresets.GetPresets()[preset];
                    Load(aps, 0);
                    OnPropertyChanged("CZ");
                }
                dialog.Close();
            };
            dialog.ShowDialog();
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
