/*
 * Edits the per-layer colour settings held in a DALMERASettings object, using a region combo box
 * plus one ColorZoneSliders per layer, each with an effect combo box and a list of colour zones.
 * Load copies a settings object into the controls. It builds the layer list when the current
 * profile's ID differs from the last one seen, and otherwise updates the existing list in place.
 * Save writes the controls back into the same layers and returns a new settings object with the
 * chosen region. _isLoading is set while code changes the controls, so FireChange marks the panel
 * edited and raises OnStateChange only for user changes. isCanPaste and copiedColor hold the
 * copied colour shared by every zone list on the panel.
 */
namespace BrateNix.DALMERA {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using BrateNix;
    using IxreRia.BLManager;

    /// <summary>
    /// Interaction logic for DALMERASettingsPanel.xaml
    /// </summary>
    public partial class DALMERASettingsPanel : UserControl, ISSPlugin.ISSSettingsEditor {

        /// <summary>
        /// Starts as a new random Guid, which makes the first Load build the layer list. After that
        /// it holds the ID of the profile last built.
        /// </summary>
        private Guid pID = Guid.NewGuid();

        private bool _isEdited = false;
        private bool _isLoading = false;

        private MainGuiWindow parent;
        /// <summary>
        /// Stays false until a Copy in any zone list. The zone lists read it to enable Paste, and
        /// read copiedColor when pasting.
        /// </summary>
        internal bool isCanPaste = false;
        internal System.Drawing.Color copiedColor = System.Drawing.Color.Black;
        #region event

        private EventHandler _OnStateChange;

        public event EventHandler OnStateChange {
            add {
                this._OnStateChange += value;
            }
            remove {
                this._OnStateChange -= value;
            }
        }


        #endregion

        private IxreRia.Devices.DALMERASettings dalmeRaSettings;

        /// <summary>
        /// Fills the region list from BLManager.PELRAVELRegions, storing each key as a string in
        /// Tag and preselecting key 3. GetRegionComboValue falls back to the same 3 when nothing is
        /// selected.
        /// </summary>
        public DALMERASettingsPanel(MainGuiWindow p)
        {
            this.InitializeComponent();
            global::Localization.Translator.LanguageChanged += Translator_LanguageChanged;
            this.parent = p;
            this.parent.OnTabsStateChange += parent_OnTabsStateChange;
            
            // Initialize region combobox

            this.cmbRegion.Items.Clear();

            foreach (KeyValuePair<int, string> p2 in BLManager.PELRAVELRegions) {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Tag = p2.Key.ToString();
                cbi.Content = p2.Value;
                cbi.IsSelected = p2.Key == 3;
                this.cmbRegion.Items.Add(cbi);
            }
        }

        /// <summary>
        /// Rebuilds the region items with the retranslated names and reselects the one whose Tag
        /// matches the string saved beforehand. If nothing was selected, nothing is reselected.
        /// _isLoading is held for the whole rebuild, so any selection events it causes are not
        /// counted as edits. The layer headers are then rewritten, replacing the text
        /// CreateDALMERAZoneList gave them.
        /// </summary>
        private void Translator_LanguageChanged(object sender, EventArgs e) {

            BLManager.RefreshPELRAVELRegionsTranslations();

            string i = null;
            if (cmbRegion.SelectedItem != null) {
                i = ((ComboBoxItem)cmbRegion.SelectedItem).Tag as string;
            }

            _isLoading = true;
            this.cmbRegion.Items.Clear();

            foreach (KeyValuePair<int, string> p2 in BLManager.PELRAVELRegions) {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Tag = p2.Key.ToString();
                cbi.Content = p2.Value;

                cbi.IsSelected = p2.Key.ToString().Equals(i, StringComparison.InvariantCultureIgnoreCase);

                this.cmbRegion.Items.Add(cbi);
            }


            // Update zones headers
            if (spColorZone.Children.Count > 0) {
                int tmp = -1;
                var aps = parent.CurrentProfile.Profile.Alternators;
                foreach (ColorZoneSliders azl in spColorZone.Children) {

                    // Tag holds the layer index set in CreateDALMERAZoneList. For example, Tag 0
                    // gives the header "LAYER 1". Only indexes 0 to 3 have translation IDs; any
                    // other index keeps the English text.
                    tmp = Convert.ToInt32(azl.Tag);
                    string s = "LAYER " + (tmp + 1).ToString() + " ACTIVE ZONE SETTINGS";
                    string so = s;

                    switch (tmp) {
                        case 0:
                            so = global::Localization.Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), s);
                            break;
                        case 1:
                            so = global::Localization.Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), s);
                            break;
                        case 2:
                            so = global::Localization.Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), s);
                            break;
                        case 3:
                            so = global::Localization.Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), s);
                            break;
                    }
                    azl.gbColorZones.Header = so;
                }
            }

            _isLoading = false;
        }

        void parent_OnTabsStateChange(object sender, EventArgs e) {

            // Shows the layer stack only while the main window is in the Colors state. Otherwise
            // it is collapsed so it takes no layout space.
            if (parent.currentGuiState == GuiState.Colors) {
                spColorZone.Visibility = System.Windows.Visibility.Visible;
            }
            else
                spColorZone.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FireChange();
        }

        private void scroll_change(object sender, RoutedEventArgs e) {
            FireChange();
        }

        private void FireChange() {
            // Ignored while _isLoading is set. Otherwise it marks the panel edited and notifies
            // OnStateChange subscribers, with this panel as sender.
            if (_isLoading) return;
            _isEdited = true;
            if (_OnStateChange != null) {
                _OnStateChange(this, new EventArgs());
            }
        }


        public object Save() {
            // Children that are not ColorZoneSliders are skipped. The effect item's Tag string is
            // parsed as an int and cast to the mode enum, so Tag "2" stores mode 2. The returned
            // object takes the region from the combo box and passes on dalmeRaSettings.Layers as
            // the loop has just updated them, so Load must have run first to set dalmeRaSettings.
            if (spColorZone.Children.Count > 0) {
                ColorZoneSliders azl;
                uint key;
                foreach (UIElement ui in spColorZone.Children) {
                    azl = ui as ColorZoneSliders;
                    if (dalmeRaSettings != null && azl != null) {
                        // This unboxing cast only works while Tag holds a boxed uint, as set in
                        // CreateDALMERAZoneList. Storing any other numeric type there makes it
                        // throw.
                        key = (uint)azl.Tag;

                        if ((ComboBoxItem)azl.cmbEffects.SelectedItem != null) {
                            dalmeRaSettings.Layers[key].ColorMode = (IxreRia.Devices.DALMERAColorModeEnum)int.Parse(((ComboBoxItem)azl.cmbEffects.SelectedItem).Tag.ToString());
                        }
                        if (azl.czl != null) {
                            ColorZones cz = (ColorZones)azl.czl.ColorsZoneList.Data;
                            foreach (ColorZone c in cz) {
                                // Zone IDs 1 to 6 map to the six colour fields of a layer, and
                                // other IDs are ignored. UpdateDALMERAZoneList uses the same mapping
                                // in the other direction, so the two must stay in step.
                                if (c.ColorZoneID == 1) {
                                    dalmeRaSettings.Layers[key].Z1Color = c.BackgroundColor;
                                }
                                else if (c.ColorZoneID == 2) {
                                    dalmeRaSettings.Layers[key].Z2Color = c.BackgroundColor;
                                }
                                else if (c.ColorZoneID == 3) {
                                    dalmeRaSettings.Layers[key].Z3Color = c.BackgroundColor;
                                }
                                else if (c.ColorZoneID == 4) {
                                    dalmeRaSettings.Layers[key].DualModeColor1 = c.BackgroundColor;
                                }
                                else if (c.ColorZoneID == 5) {
                                    dalmeRaSettings.Layers[key].DualModeColor2 = c.BackgroundColor;
                                }
                                else if (c.ColorZoneID == 6) {
                                    dalmeRaSettings.Layers[key].GamingColor = c.BackgroundColor;
                                }
                            }
                        }
                    }
                }
            }
            return new IxreRia.Devices.DALMERASettings(this.GetRegionComboValue(), dalmeRaSettings.Layers);
        }

        public void Load(object settings) {
            // Anything that is not a DALMERASettings, null included, is replaced by default
            // settings. A region of 0 is replaced by BLManager.ComsManager.GetPELRAVELRegionID
            // before the combo box is set. _isEdited is cleared at the end, so loading never
            // counts as a user edit.
            _isLoading = true;

            dalmeRaSettings = settings as IxreRia.Devices.DALMERASettings;

            if (dalmeRaSettings == null) {
                dalmeRaSettings = new IxreRia.Devices.DALMERASettings();
            }

            if (dalmeRaSettings != null) {
                if (dalmeRaSettings.Region == 0)
                {
                    dalmeRaSettings.Region = BLManager.ComsManager.GetPELRAVELRegionID();
                }

                SetRegionCombo(dalmeRaSettings.Region);

                if (pID != parent.CurrentProfile.Profile.ID) {
                    CreateDALMERAZoneList(dalmeRaSettings);
                    pID = parent.CurrentProfile.Profile.ID;
                }
                else {
                    UpdateDALMERAZoneList(dalmeRaSettings);
                }
            }

            _isEdited = false;
            _isLoading = false;
        }


        public bool IsEdited() {
            return _isEdited;
        }

        public bool IsValidSaveState() {
            // Performs no check, so every state is reported as savable.
            return true;
        }

        private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FireChange();
        }

        private void SetRegionCombo(Byte regionID) {
            // Selects each item whose Tag parses to regionID and deselects the rest, including
            // items with no Tag. If no Tag matches, nothing is selected and GetRegionComboValue
            // returns 3. Byte.Parse throws on any Tag outside 0 to 255.
            foreach (ComboBoxItem i in this.cmbRegion.Items) {
                if (i.Tag != null) {
                    if (Byte.Parse((String)i.Tag) == regionID) {
                        i.IsSelected = true;
                    }
                    else {
                        i.IsSelected = false;
                    }
                }
                else {
                    i.IsSelected = false;
                }
            }
        }

        private Byte GetRegionComboValue() {
            if (this.cmbRegion.SelectedItem != null) {
                return Byte.Parse((String)((ComboBoxItem)this.cmbRegion.SelectedItem).Tag);
            }
            else {
                return 3;
            }
        }

        private void CreateDALMERAZoneList(IxreRia.Devices.DALMERASettings aps) {

            // Rebuilds the layer stack from scratch, with one ColorZoneSliders per entry in
            // aps.Layers, after the main device panel has been given aps. Layer 0 is marked active
            // at the end.
            this.spColorZone.Children.Clear();
            this.parent.mainDevicePanel.LoadDALMERAColorZones(aps);
            var a = this.parent.CurrentProfile.Profile.Alternators;
            for (uint i = 0; i < aps.Layers.Count; i++) {
                ColorZoneSliders azl = new ColorZoneSliders(this);

                IxreRia.Devices.DALMERAColorModeEnum cm = aps.Layers[i].ColorMode;

                // The effect item is chosen between the calls with false and true. An item is
                // selected when its Tag, parsed as a byte, equals the mode number, so mode 2
                // selects Tag "2".
                azl.Start_cmbEffects_SelectionChanged(false);
                foreach (ComboBoxItem i2 in azl.cmbEffects.Items) {
                    if (i2.Tag != null) {
                        if (Byte.Parse((String)i2.Tag) == (int)cm) {
                            i2.IsSelected = true;
                        }
                        else {
                            i2.IsSelected = false;
                        }
                    }
                    else {
                        i2.IsSelected = false;
                    }
                }

                azl.Start_cmbEffects_SelectionChanged(true);

                // Update UI values
                azl.Load(aps, i);

                // Subscribed only after azl.Load, so any change notifications raised while Load
                // fills the slider never reach FireChange.
                azl.PropertyChanged += azl_PropertyChanged;

                // The layer index is boxed as uint. Save, UpdateDALMERAZoneList and the header
                // refresh all read it back from here.
                azl.Tag = i;
                // Hidden keeps d1's layout space, while Collapsed removes d2's.
                azl.d1.Visibility = System.Windows.Visibility.Hidden;
                azl.d2.Visibility = System.Windows.Visibility.Collapsed;

                // Layer index 0 gives "KEYBOARD ZONE SETTINGS (Layer 1)", which is shown after ten
                // spaces.
                string s = "KEYBOARD ZONE SETTINGS (Layer " + (i + 1) + ")";

                azl.gbColorZones.Header = "          " + s;

                ColorZones cz;
                if (azl.czl != null) {
                    cz = (ColorZones)azl.czl.ColorsZoneList.Data;
                    // The zone collection is given the layer's effect mode, as
                    // UpdateDALMERAZoneList also does.
                    cz.ManualUpdate(cm);
                }

                spColorZone.Children.Add(azl);

            }

            this.SetActiveLayer(0);
        }

        /// <summary>
        /// The effect mode is taken from aps, but the colours come from dalmeRaSettings. When
        /// called from Load these are the same object.
        /// </summary>
        internal void UpdateDALMERAZoneList(IxreRia.Devices.DALMERASettings aps) {
            // When aps is given, both device drawings reload their zones from it, and the parent's
            // doReoadMaping and doReoadStatMaping flags are set.
            if (aps != null) {
                this.parent.mainDevicePanel.LoadDALMERAColorZones(aps);
                this.parent.mainStatisticPanel.statisticDevicePanel.LoadDALMERAColorZones(aps);
                this.parent.doReoadMaping = true;
                this.parent.doReoadStatMaping = true;
            }

            if (spColorZone.Children.Count > 0) {
                foreach (UIElement ui in spColorZone.Children) {
                    ColorZoneSliders azl = ui as ColorZoneSliders;
                    if (aps != null && azl != null) {
                        // Tag is unboxed as uint as in Save. Each layer then reselects its effect
                        // item the same way CreateDALMERAZoneList does.
                        uint key = (uint)azl.Tag;
                        IxreRia.Devices.DALMERAColorModeEnum cm = aps.Layers[key].ColorMode;

                        azl.Start_cmbEffects_SelectionChanged(false);
                        foreach (ComboBoxItem i2 in azl.cmbEffects.Items) {
                            if (i2.Tag != null) {
                                if (Byte.Parse((String)i2.Tag) == (int)cm) {
                                    i2.IsSelected = true;
                                }
                                else {
                                    i2.IsSelected = false;
                                }
                            }
                            else {
                                i2.IsSelected = false;
                            }
                        }
                        azl.Start_cmbEffects_SelectionChanged(true);

                        ColorZones cz;
                        if (azl.czl != null) {
                            cz = (ColorZones)azl.czl.ColorsZoneList.Data;
                            cz.ManualUpdate(cm);
                            foreach (ColorZone c in cz) {
                                if (c.ColorZoneID == 1) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].Z1Color;
                                }
                                else if (c.ColorZoneID == 2) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].Z2Color;
                                }
                                else if (c.ColorZoneID == 3) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].Z3Color;
                                }
                                else if (c.ColorZoneID == 4) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].DualModeColor1;
                                }
                                else if (c.ColorZoneID == 5) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].DualModeColor2;
                                }
                                else if (c.ColorZoneID == 6) {
                                    c.BackgroundColor = dalmeRaSettings.Layers[key].GamingColor;
                                }
                            }
                        }
                    }
                }
            }

        }

        void azl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Any property change on a layer's sliders counts as an edit, subject to the
            // _isLoading guard in FireChange.
            FireChange();
        }

        public void SetActiveLayer(uint layer) {
            // Counts position among the children, not Tag, and shows the indicator only on the
            // child at index layer. An index past the last child collapses every indicator.
            if (spColorZone != null) {
                if (spColorZone.Children.Count > 0) {
                    uint i = 0;
                    ColorZoneSliders azl;
                    foreach (UIElement ui in spColorZone.Children) {
                        azl = ui as ColorZoneSliders;
                        if (i == layer) {
                            azl.btnActiveLayerInd.Visibility = Visibility.Visible;
                        }
                        else {
                            azl.btnActiveLayerInd.Visibility = Visibility.Collapsed;
                        }
                        i++;
                    }
                }
            }
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e) {
            // Load resets the controls to default settings and clears _isEdited, so FireChange
            // must come after it to mark the restore as an edit. If FireChange ran before Load,
            // the flag would be cleared again.
            Load(new IxreRia.Devices.DALMERASettings());
            this.FireChange();
        }
        
      
    }
}
