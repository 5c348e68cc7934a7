/*
 * Edits one device's settings: a region choice plus, per layer, two intensity sliders. Load copies
 * a settings object into the region combo and the slider controls while suppressing change events.
 * Slider, combo and intensity changes all funnel into FireChange, which marks the panel edited and
 * raises OnStateChange. Save writes the slider values back into the held settings' layers and
 * returns a new settings object with the selected region. Load must run before Save, because Save
 * reads the settings that Load stores.
 */
using ISSPlugin;
using IxreRia;
using IxreRia.BLManager;
using IxreRia.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.MSIGEMono {
    /// <summary>
    /// Interaction logic for MSIGEMonoSettingsPanel.xaml
    /// </summary>
    public partial class MSIGEMonoSettingsPanel : UserControl, ISSSettingsEditor {
        private bool _isEdited = false;
        /// <summary>
        /// Set while Load or the language refresh repopulates controls, so the selection and
        /// property events those changes raise do not count as user edits.
        /// </summary>
        private bool _isLoading = false;
        private MainGuiWindow parent;
        internal bool isCanPaste = false;
        internal System.Drawing.Color copiedColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="MSIGEMonoSettingsPanel"/> class.
        /// </summary>
        public MSIGEMonoSettingsPanel(MainGuiWindow p) {
            InitializeComponent();
            Localization.Translator.LanguageChanged += Translator_LanguageChanged;
            parent = p;

            cmbRegion.Items.Clear();

            // Only the region with key 3 is listed and preselected, so the combo holds at most one
            // item.
            foreach (KeyValuePair<int, string> kvp in BLManager.PELRAVELRegions) {
                if (kvp.Key == 3) {
                    ComboBoxItem cmbi = new ComboBoxItem();
                    cmbi.Tag = kvp.Key.ToString();
                    cmbi.Content = kvp.Value;
                    cmbi.IsSelected = (kvp.Key == 3);
                    cmbRegion.Items.Add(cmbi);
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo with translated names under _isLoading so that clearing and
        /// reselecting raise no change. The previous selection is restored by comparing tag strings
        /// without regard to case. If nothing was selected, Equals(null) is false and nothing gets
        /// selected.
        /// </summary>
        private void Translator_LanguageChanged(object sender, EventArgs e) {
            BLManager.RefreshPELRAVELRegionsTranslations();

            string selectedValue = null;
            if (cmbRegion.SelectedItem != null) {
                selectedValue = (((ComboBoxItem)cmbRegion.SelectedItem).Tag as string);
            }

            _isLoading = true;

            cmbRegion.Items.Clear();
            foreach (KeyValuePair<int, string> kvp in BLManager.PELRAVELRegions) {
                if (kvp.Key == 3) {
                    ComboBoxItem cmbi = new ComboBoxItem();
                    cmbi.Tag = kvp.Key.ToString();
                    cmbi.Content = kvp.Value;
                    cmbi.IsSelected = (kvp.Key.ToString().Equals(selectedValue, StringComparison.InvariantCultureIgnoreCase));
                    cmbRegion.Items.Add(cmbi);
                }
            }
            _isLoading = false;
        }

        private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FireChange();
        }

        private void scroll_change(object sender, RoutedEventArgs e) {
            FireChange();
        }

        /// <summary>
        /// Ignored during loading; otherwise marks the panel edited and notifies subscribers.
        /// </summary>
        private void FireChange() {
            if (_isLoading) { return; }
            _isEdited = true;
            EventHandler fireEvent = OnStateChange;
            if (fireEvent != null) {
                fireEvent(this, new EventArgs());
            }
        }

        public event EventHandler OnStateChange;

        #region ISSSettingsEditor Members

        /// <summary>
        /// Each slider's Tag is a boxed uint layer index set in CreateMSIGEMonoZoneList, so the
        /// unboxing cast needs exactly uint. The double-to-byte cast truncates, so 50.7 stores 50.
        /// </summary>
        public object Save() {
            if(this.spColorZone.Children.Count > 0) {
                foreach(UIElement uie in this.spColorZone.Children) {
                    MSIGEMonoColorZoneSliders c = uie as MSIGEMonoColorZoneSliders;
                    if(pelravelGEMonoSettings != null && c != null) {
                        uint layer = (uint)c.Tag;
                        pelravelGEMonoSettings.Layers[layer].Z1Intensity = (byte)c.svZ1;
                        pelravelGEMonoSettings.Layers[layer].Z2Intensity = (byte)c.svZ2;
                    }
                }
            }


            // The region comes from the combo, or 0 when nothing is selected.
            return new MSIGEMonoSettings(GetRegionComboValue(), pelravelGEMonoSettings.Layers);
        }
        MSIGEMonoSettings pelravelGEMonoSettings;
        /// <summary>
        /// Starts as a fresh Guid, so the first Load differs from the current profile ID and builds
        /// the slider list; later loads for the same profile only refresh it.
        /// </summary>
        private Guid pID = System.Guid.NewGuid();

        /// <summary>
        /// A null or wrongly typed argument is replaced by default settings. A region of 0 is
        /// replaced by the region reported by the device.
        /// </summary>
        public void Load(object settings) {
            _isLoading = true;
            pelravelGEMonoSettings = settings as MSIGEMonoSettings;
            if (pelravelGEMonoSettings == null) {
                pelravelGEMonoSettings = new MSIGEMonoSettings();
            }

            if (pelravelGEMonoSettings != null) {
                if (pelravelGEMonoSettings.Region == 0) {
                    pelravelGEMonoSettings.Region = BLManager.ComsManager.GetPELRAVELRegionID();
                }
                SetRegionCombo(pelravelGEMonoSettings.Region);

                // A profile switch rebuilds the sliders and remembers the new ID; the same profile
                // only updates the existing sliders.
                if (pID != parent.CurrentProfile.Profile.ID) {
                    CreateMSIGEMonoZoneList(pelravelGEMonoSettings);
                    pID = parent.CurrentProfile.Profile.ID;
                } else {
                    UpdateMSIGEMonoZoneList(pelravelGEMonoSettings);
                }
            }

            _isEdited = false;
            _isLoading = false;
        }

        public bool IsEdited() {
            return _isEdited;
        }

        public bool IsValidSaveState() {
            return true;
        }
        #endregion

        private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FireChange();
        }

        /// <summary>
        /// Selects the item whose numeric tag equals regionID, for example "3" for region 3. An ID
        /// not in the list leaves nothing selected, and GetRegionComboValue then yields 0.
        /// </summary>
        private void SetRegionCombo(byte regionID) {
            foreach (ComboBoxItem cmbItem in cmbRegion.Items) {
                if (cmbItem.Tag != null) {
                    if (byte.Parse((string)cmbItem.Tag) == regionID) {
                        cmbItem.IsSelected = true;
                    } else {
                        cmbItem.IsSelected = false;
                    }
                } else {
                    cmbItem.IsSelected = false;
                }
            }
        }

        private byte GetRegionComboValue() {
            if (cmbRegion.SelectedItem != null) {
                return byte.Parse((string)((ComboBoxItem)cmbRegion.SelectedItem).Tag);
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Builds one slider panel per layer, with Tag holding the layer index and a header
        /// numbered from 1. Setting svZ1 and svZ2 after subscribing raises PropertyChanged, but
        /// Load holds _isLoading, so FireChange ignores it. Layer 0 is marked active at the end.
        /// </summary>
        private void CreateMSIGEMonoZoneList(MSIGEMonoSettings aps)
        {
            spColorZone.Children.Clear();
            parent.mainDevicePanel.LoadMSIGEMonoColorZones(aps);
            for (uint i = 0; i < aps.Layers.Count; i++)
            {
                MSIGEMonoColorZoneSliders a = new MSIGEMonoColorZoneSliders(this);
                a.PropertyChanged += azl_PropertyChanged;
                a.Tag = i;
                a.gbColorZones.Header = "KEYBOARD ZONE SETTINGS (Layer " + (i + 1).ToString() + ")";
                a.svZ1 = aps.Layers[i].Z1Intensity;
                a.svZ2 = aps.Layers[i].Z2Intensity;
                spColorZone.Children.Add(a);
            }
            SetActiveLayer(0);

        }

        /// <summary>
        /// Refreshes both device views and sets their reload flags. The slider values come from the
        /// held pelravelGEMonoSettings, not from aps; aps only gates the loop.
        /// </summary>
        internal void UpdateMSIGEMonoZoneList(MSIGEMonoSettings aps)
        {

            if (aps != null)
            {
                parent.mainDevicePanel.LoadMSIGEMonoColorZones(aps);
                parent.mainStatisticPanel.statisticDevicePanel.LoadMSIGEMonoColorZones(aps);
                parent.doReoadMaping = true;
                parent.doReoadStatMaping = true;
            }

            if (this.spColorZone.Children.Count > 0)
            {
                foreach (UIElement uie in this.spColorZone.Children)
                {
                    MSIGEMonoColorZoneSliders c = uie as MSIGEMonoColorZoneSliders;
                    if (aps != null && c != null)
                    {
                        uint layer = (uint)c.Tag;
                        c.svZ1 = pelravelGEMonoSettings.Layers[layer].Z1Intensity;
                        c.svZ2 = pelravelGEMonoSettings.Layers[layer].Z2Intensity;
                    }
                }
            }

        }
        private void azl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FireChange();
        }

        /// <summary>
        /// The child at position layer shows the active indicator and the others collapse; a layer
        /// past the last child collapses them all.
        /// </summary>
        public void SetActiveLayer(uint layer)
        {
            if (this.spColorZone != null && this.spColorZone.Children.Count > 0)
            {
                uint a = 0;
                foreach (UIElement uie in this.spColorZone.Children) {
                    MSIGEMonoColorZoneSliders c = uie as MSIGEMonoColorZoneSliders;
                    if (a == layer)
                    {
                        c.btnActiveLayerInd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        c.btnActiveLayerInd.Visibility = Visibility.Collapsed;
                    }
                    a++;
                }
            }
        }

        /// <summary>
        /// Load clears _isLoading before FireChange runs, so the reset to defaults counts as an
        /// edit.
        /// </summary>
        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            Load(new MSIGEMonoSettings());
            FireChange();
        }
    }
}
