using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ISSPlugin;
using IxreRia.BLManager;
using IxreRia.Devices;
using Localization;

namespace BrateNix.Apex
{
    /// <summary>
    /// Settings of the Apex keyboard (PID_1202): its region and, in the Colors state, the zone
    /// colours of each layer (one ColorZoneSliders per layer). Edits ApexSettings.
    /// </summary>
    public partial class ApexSettingsPanel : UserControl, ISSSettingsEditor
    {
        /// <summary>
        /// Profile whose layers are shown; a fresh Guid matches none, so the first Load builds them.
        /// </summary>
        private Guid pID = Guid.NewGuid();

        private bool _isEdited;

        /// <summary>
        /// While true, changes made by code are not counted as edits.
        /// </summary>
        private bool _isLoading;

        private readonly MainGuiWindow parent;

        /// <summary>
        /// The settings loaded; Save builds new settings and leaves them unchanged.
        /// </summary>
        private ApexSettings apexSettings;

        /// <summary>
        /// True once a zone colour was copied (enables Paste in every layer's zone menu).
        /// </summary>
        public bool isCanPaste;

        /// <summary>
        /// The zone colour copied last.
        /// </summary>
        public System.Drawing.Color copiedColor = System.Drawing.Color.Black;

        public event EventHandler OnStateChange;

        public ApexSettingsPanel(MainGuiWindow parent)
        {
            InitializeComponent();
            Translator.LanguageChanged += Translator_LanguageChanged;
            this.parent = parent;
            this.parent.OnTabsStateChange += parent_OnTabsStateChange;
            FillRegionCombo(null);
        }

        #region ISSSettingsEditor

        /// <summary>
        /// Shows settings (anything but ApexSettings shows the factory settings). Region 0 (not set)
        /// shows the region stored in the keyboard. The layers are rebuilt for another profile and
        /// refreshed for the same one.
        /// </summary>
        public void Load(object settings)
        {
            _isLoading = true;
            apexSettings = settings as ApexSettings ?? new ApexSettings();

            int region = apexSettings.Region;
            if (region == 0)
            {
                region = BLManager.ComsManager.GetApexRegionID();
            }
            SetRegionCombo(region);

            if (pID != parent.CurrentProfile.Profile.ID || spColorZone.Children.Count != apexSettings.Layers.Count)
            {
                CreateApexZoneList(apexSettings);
                pID = parent.CurrentProfile.Profile.ID;
            }
            else
            {
                UpdateApexZoneList(apexSettings);
            }

            _isEdited = false;
            _isLoading = false;
        }

        /// <summary>
        /// New settings: the region chosen (the loaded one when none is) and the colours shown;
        /// layers without a zone editor keep their loaded colours.
        /// </summary>
        public object Save()
        {
            ApexSettings loaded = apexSettings ?? new ApexSettings();
            ApexSettings result = new ApexSettings();
            result.Region = GetRegionComboValue(loaded.Region);
            result.Layers = new Dictionary<uint, ApexLayer>(loaded.Layers);
            foreach (ColorZoneSliders azl in spColorZone.Children.OfType<ColorZoneSliders>())
            {
                result.Layers[(uint)azl.Tag] = azl.Save();
            }
            return result;
        }

        public bool IsEdited()
        {
            return _isEdited;
        }

        /// <summary>
        /// Every state of this panel can be saved.
        /// </summary>
        public bool IsValidSaveState()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Marks the layer the keyboard uses now.
        /// </summary>
        public void SetActiveLayer(uint layer)
        {
            foreach (ColorZoneSliders azl in spColorZone.Children.OfType<ColorZoneSliders>())
            {
                azl.btnActiveLayerInd.Visibility = (uint)azl.Tag == layer ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Marks the panel edited and tells the host, except while loading.
        /// </summary>
        private void FireChange()
        {
            if (_isLoading)
            {
                return;
            }
            _isEdited = true;
            if (OnStateChange != null)
            {
                OnStateChange(this, new EventArgs());
            }
        }

        /// <summary>
        /// One zone editor per layer, in layer order; the keyboard's current layer is marked.
        /// </summary>
        private void CreateApexZoneList(ApexSettings aps)
        {
            spColorZone.Children.Clear();
            parent.mainDevicePanel.LoadApexColorZones(aps);
            foreach (uint layer in aps.Layers.Keys.OrderBy(k => k))
            {
                ColorZoneSliders azl = new ColorZoneSliders(this);
                azl.Load(aps, layer);
                azl.Tag = layer;
                azl.gbColorZones.Header = LayerHeader(layer);
                azl.PropertyChanged += azl_PropertyChanged;
                spColorZone.Children.Add(azl);
            }
            SetActiveLayer(BLManager.ComsManager.GetCurrentApexLayer());
        }

        /// <summary>
        /// Shows aps in the existing zone editors and on the key pictures.
        /// </summary>
        private void UpdateApexZoneList(ApexSettings aps)
        {
            parent.mainDevicePanel.LoadApexColorZones(aps);
            parent.mainStatisticPanel.statisticDevicePanel.LoadApexColorZones(aps);
            parent.doReoadMaping = true;
            parent.doReoadStatMaping = true;
            foreach (ColorZoneSliders azl in spColorZone.Children.OfType<ColorZoneSliders>())
            {
                azl.Load(aps, (uint)azl.Tag);
            }
        }

        /// <summary>
        /// A zone colour changed: the key picture shows the colours being edited.
        /// </summary>
        private void azl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            parent.mainDevicePanel.LoadApexColorZones((ApexSettings)Save());
            FireChange();
        }

        private static string LayerHeader(uint layer)
        {
            string text = "LAYER " + (layer + 1) + " ACTIVE ZONE SETTINGS";
            switch (layer)
            {
                case 0:
                    return Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), text);
                case 1:
                    return Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), text);
                case 2:
                    return Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), text);
                case 3:
                    return Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), text);
                default:
                    return text;
            }
        }

        #region Region

        /// <summary>
        /// Fills the region combo from BLManager.SSERegions and selects the region tagged selectedTag.
        /// </summary>
        private void FillRegionCombo(string selectedTag)
        {
            cmbRegion.Items.Clear();
            foreach (KeyValuePair<int, string> region in BLManager.SSERegions)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = region.Key.ToString();
                item.Content = region.Value;
                item.IsSelected = item.Tag.Equals(selectedTag);
                cmbRegion.Items.Add(item);
            }
        }

        /// <summary>
        /// Selects the region; an unknown one (e.g. -1, none stored in the keyboard) selects nothing.
        /// </summary>
        private void SetRegionCombo(int regionID)
        {
            foreach (ComboBoxItem item in cmbRegion.Items)
            {
                item.IsSelected = regionID.ToString().Equals(item.Tag);
            }
        }

        private int GetRegionComboValue(int noSelection)
        {
            ComboBoxItem item = cmbRegion.SelectedItem as ComboBoxItem;
            return item == null ? noSelection : int.Parse((string)item.Tag);
        }

        private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireChange();
        }

        #endregion

        /// <summary>
        /// Rebuilds the region names and layer headers in the new language, keeping the selection.
        /// </summary>
        private void Translator_LanguageChanged(object sender, EventArgs e)
        {
            BLManager.RefreshSSERegionsTranslations();
            ComboBoxItem selected = cmbRegion.SelectedItem as ComboBoxItem;
            _isLoading = true;
            FillRegionCombo(selected == null ? null : (string)selected.Tag);
            foreach (ColorZoneSliders azl in spColorZone.Children.OfType<ColorZoneSliders>())
            {
                azl.gbColorZones.Header = LayerHeader((uint)azl.Tag);
            }
            _isLoading = false;
        }

        /// <summary>
        /// The zone editors show only in the Colors state.
        /// </summary>
        private void parent_OnTabsStateChange(object sender, EventArgs e)
        {
            spColorZone.Visibility = parent.currentGuiState == GuiState.Colors ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the factory settings as an unsaved edit.
        /// </summary>
        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            Load(new ApexSettings());
            FireChange();
        }
    }
}
