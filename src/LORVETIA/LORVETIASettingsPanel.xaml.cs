/*
 * Edits the LORVETIA settings inside the main window through a region combo box and one
 * ColorZoneSliders control per layer, stacked in spColorZone. Load selects the settings' region
 * and either rebuilds the slider stack, when the current profile differs from the last one loaded,
 * or refreshes the existing sliders; Save copies each slider's effect mode and zone colors back
 * into the loaded settings and returns a new settings object with the chosen region. _isLoading is
 * raised during programmatic updates so FireChange ignores the events they cause; otherwise
 * FireChange sets _isEdited and raises OnStateChange.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxreRia;
using IxreRia.Devices;
using IxreRia.BLManager;
using System.Collections.Generic;
using Utilities;
using ISSPlugin;
using System.Xml.Serialization;
using Localization;

namespace BrateNix.LORVETIA
{
    public partial class LORVETIASettingsPanel : UserControl, ISSSettingsEditor
    {
        /// <summary>
        /// _isEdited is what IsEdited reports and Load clears; _isLoading makes FireChange a no-op
        /// while the panel changes its own controls.
        /// </summary>
        private Boolean _isEdited = false;
        private Boolean _isLoading = false;        
        private event EventHandler onStateChange;
        /// <summary>
        /// Starts as a fresh random ID, so the first Load sees a different profile ID and builds
        /// the slider stack instead of updating one.
        /// </summary>
        private Guid pID = Guid.NewGuid();
        private MainGuiWindow parent;
        internal bool isCanPaste = false;
        internal System.Drawing.Color copiedColor;
        /// <summary>
        /// Settings from the last Load; Save writes into it and UpdateLORVETIAZoneList reads its
        /// colors.
        /// </summary>
        private LORVETIASettings lorveTiaSettings;

        public LORVETIASettingsPanel(MainGuiWindow p)
        {
            InitializeComponent();

            Translator.LanguageChanged += Translator_LanguageChanged;

            parent = p;
            parent.OnTabsStateChange += parent_OnTabsStateChange;
            
            cmbRegion.Items.Clear();
            // Each item's Tag holds the region key as a string, which SetRegionCombo and
            // GetRegionComboValue parse back to a byte. Key 3 starts selected, the same value
            // GetRegionComboValue returns when nothing is selected.
            foreach (KeyValuePair<int, string> kvp in BLManager.PELRAVELRegions)
            {
                ComboBoxItem cmbItem = new ComboBoxItem();
                cmbItem.Tag = kvp.Key.ToString();
                cmbItem.Content = kvp.Value;
                cmbItem.IsSelected = (kvp.Key == 3);
                cmbRegion.Items.Add(cmbItem);
            }
  
        }

        private void Translator_LanguageChanged(object sender, EventArgs e)
        {
            BLManager.RefreshPELRAVELRegionsTranslations();

            // The selected tag is read before Clear, which drops the selection; if nothing was
            // selected selTag stays null, Equals returns false for every key and no item is
            // selected afterwards.
            string selTag = null;
            if (cmbRegion.SelectedItem != null)
            {
                selTag = (cmbRegion.SelectedItem as ComboBoxItem).Tag as string;
            }

            // Rebuilding the items fires cmbRegion_SelectionChanged; with _isLoading set,
            // FireChange ignores it, so a language switch does not mark the panel edited.
            _isLoading = true;
            cmbRegion.Items.Clear();
            foreach (KeyValuePair<int, string> kvp in BLManager.PELRAVELRegions)
            {
                ComboBoxItem cmbItem = new ComboBoxItem();
                cmbItem.Tag = kvp.Key.ToString();
                cmbItem.Content = kvp.Value;
                cmbItem.IsSelected = kvp.Key.ToString().Equals(selTag, StringComparison.InvariantCultureIgnoreCase);
                cmbRegion.Items.Add(cmbItem);
            }

            if (spColorZone.Children.Count > 0)
            {
                var alts = parent.CurrentProfile.Profile.Alternators;
                foreach (var child in spColorZone.Children)
                {
                    ColorZoneSliders czs = child as ColorZoneSliders;
                    // Tag holds the layer index set in CreateLORVETIAZoneList. Example: Tag 0
                    // gives "LAYER 1 ACTIVE ZONE SETTINGS", translated under the first GUID key;
                    // indices above 3 keep the untranslated text.
                    int i = Convert.ToInt32(czs.Tag);
                    string s = "LAYER " + (i + 1) + " ACTIVE ZONE SETTINGS";
                    string ret = s;

                    switch (i)
                    {
                        case 0: ret = Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), s); break;                        
                        case 1: ret = Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), s); break;                        
                        case 2: ret = Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), s); break;                        
                        case 3: ret = Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), s); break;                        
                        default: break;
                    }
                    

                    czs.gbColorZones.Header = ret;
                }
            }
            _isLoading = false;
        }

        private void parent_OnTabsStateChange(object sender, EventArgs e)
        {
            // Collapsed, unlike Hidden, leaves the slider stack no layout space outside the Colors
            // state.
            if (parent.currentGuiState == GuiState.Colors)
            {
                spColorZone.Visibility = Visibility.Visible;
            }
            else
            {
                spColorZone.Visibility = Visibility.Collapsed;
            }
        }

        private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireChange();
        }

        private void scroll_change(object sender, RoutedEventArgs e)
        {
            FireChange();
        }

        /// <summary>
        /// Only changes outside loading count: while _isLoading is true, neither _isEdited nor
        /// OnStateChange is touched.
        /// </summary>
        private void FireChange()
        {           
            if (_isLoading == false)
            {
                _isEdited = true;

                if (onStateChange != null)
                {
                    onStateChange(this, new EventArgs());
                }
            }
        }

        public event EventHandler OnStateChange
        {
            add
            {
                onStateChange += value;
            }

            remove
            {
                onStateChange -= value;
            }
        }

        /// <summary>
        /// Needs a prior Load: if lorveTiaSettings is null, the return line throws
        /// NullReferenceException. Zone IDs 1 to 6 map to Z1, Z2, Z3, DualModeColor1,
        /// DualModeColor2 and GamingColor.
        /// </summary>
        public object Save()
        {
            if (spColorZone.Children.Count > 0)
            {                
                foreach (UIElement ui in spColorZone.Children)
                {
                    ColorZoneSliders azl = ui as ColorZoneSliders;
                    if (lorveTiaSettings != null && azl != null)
                    {
                        uint tag = (uint)azl.Tag;

                        // The selected effect item's Tag is a numeric string, parsed to int and
                        // cast to the mode enum without checking that the value is a defined
                        // member. With no item selected the layer keeps its previous mode.
                        if (azl.cmbEffects.SelectedItem as ComboBoxItem != null)
                        {
                            lorveTiaSettings.Layers[tag].ColorMode = (LORVETIAColorModeEnum) int.Parse((azl.cmbEffects.SelectedItem as ComboBoxItem).Tag.ToString());
                        }

                        if (azl.czl != null)
                        {
                        ColorZones czs = azl.czl.ColorsZoneList.Data as ColorZones;

                        // Zone IDs outside 1 to 6 are skipped, and each color lands only in the
                        // layer whose index matches the slider's Tag.
                        foreach (ColorZone cz in czs)
                        {
                            if (cz.ColorZoneID == 1)
                                lorveTiaSettings.Layers[tag].Z1Color = cz.BackgroundColor;
                            else if (cz.ColorZoneID == 2)
                                lorveTiaSettings.Layers[tag].Z2Color = cz.BackgroundColor;
                            else if (cz.ColorZoneID == 3)
                                lorveTiaSettings.Layers[tag].Z3Color = cz.BackgroundColor;
                            else if (cz.ColorZoneID == 4)
                                lorveTiaSettings.Layers[tag].DualModeColor1 = cz.BackgroundColor;
                            else if (cz.ColorZoneID == 5)
                                lorveTiaSettings.Layers[tag].DualModeColor2 = cz.BackgroundColor;
                            else if (cz.ColorZoneID == 6)
                                lorveTiaSettings.Layers[tag].GamingColor = cz.BackgroundColor;
                        }
                        }

                    }
                }
            }            
            // The region comes from the combo box, or 3 when nothing is selected.
            return new LORVETIASettings(GetRegionComboValue(), lorveTiaSettings.Layers);
        }

        public void Load(object settings)
        {
            _isLoading = true;

            // Anything that is not a LORVETIASettings, including null, is replaced by default
            // settings.
            lorveTiaSettings = settings as LORVETIASettings;
            if (lorveTiaSettings == null)
            {
                lorveTiaSettings = new LORVETIASettings();                
            }

            if (lorveTiaSettings != null)
            {
                // Region 0 is treated as unset and replaced by the region reported by
                // BLManager.ComsManager.
                if (lorveTiaSettings.Region == 0)
                {
                    lorveTiaSettings.Region = BLManager.ComsManager.GetPELRAVELRegionID();
                }

                SetRegionCombo(lorveTiaSettings.Region);

                // A changed profile ID rebuilds the slider stack and remembers the new ID; the
                // same profile reuses the existing sliders.
                if (pID != parent.CurrentProfile.Profile.ID)
                {
                    CreateLORVETIAZoneList(lorveTiaSettings);
                    pID = parent.CurrentProfile.Profile.ID;
                }
                else
                {
                    UpdateLORVETIAZoneList(lorveTiaSettings);
                }                
            }

            // Reset after all control updates, so selection events raised while loading leave the
            // panel unedited.
            _isEdited = false;
            _isLoading = false;
        }

        public Boolean IsEdited()
        {
            return _isEdited;
        }

        public Boolean IsValidSaveState()
        {
            return true;
        }

        private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireChange();
        }

        private void SetRegionCombo(byte regionID)
        {
            // A WPF ComboBox selects one item at a time, so setting IsSelected on the match
            // selects it. Items with a null Tag are deselected, and a Tag that is not a number
            // from 0 to 255 makes byte.Parse throw. If no tag matches, every item ends deselected
            // and GetRegionComboValue falls back to 3.
            foreach (ComboBoxItem cmb in cmbRegion.Items)
            {
                if (cmb.Tag != null)
                {
                    if (byte.Parse((string)cmb.Tag) == regionID)
                    {
                        cmb.IsSelected = true;
                    }
                    else
                    {
                        cmb.IsSelected = false;
                    }
                }
                else
                {
                    cmb.IsSelected = false;
                }                
            }
        }

        private byte GetRegionComboValue()
        {
            if (cmbRegion.SelectedItem != null)
            {
                return byte.Parse((string)((ComboBoxItem)(cmbRegion.SelectedItem)).Tag);
            }
            return 0x3;
        }

        private void CreateLORVETIAZoneList(LORVETIASettings aps)
        {
            // Cleared before rebuilding, so afterwards the stack holds one slider per layer, in
            // layer order.
            spColorZone.Children.Clear();
            parent.mainDevicePanel.LoadLORVETIAColorZones(aps);            

            var alts = parent.CurrentProfile.Profile.Alternators;
            for (uint i = 0; i < aps.Layers.Count; i++)
            {
                ColorZoneSliders azl = new ColorZoneSliders(this);
                LORVETIAColorModeEnum colormode = aps.Layers[i].ColorMode;

                // Called with false before and with true after the effect item is preselected,
                // bracketing the programmatic selection; the match compares the parsed Tag with
                // the mode's numeric value.
                azl.Start_cmbEffects_SelectionChanged(false);

                foreach (ComboBoxItem cmb in azl.cmbEffects.Items)
                {                     
                    if (cmb.Tag != null)
                    {
                        if (byte.Parse((string)cmb.Tag) == (int)colormode)
                        {
                            cmb.IsSelected = true;
                        }
                        else
                        {
                            cmb.IsSelected = false;
                        }
                    }
                    else
                    {
                        cmb.IsSelected = false;
                    }
                }


                azl.Start_cmbEffects_SelectionChanged(true);
                azl.Load(aps, i);
                // Subscribed after azl.Load, so property changes raised while the slider loads do
                // not reach FireChange through this handler.
                azl.PropertyChanged += azl_PropertyChanged;
                // Stored as a uint because Save and UpdateLORVETIAZoneList unbox it as uint.
                azl.Tag = i;
                // d1 is Hidden and keeps its layout space; d2 is Collapsed and takes none.
                azl.d1.Visibility = Visibility.Hidden;
                azl.d2.Visibility = Visibility.Collapsed;
                // Example: three layers give sliders tagged 0, 1 and 2, headed "KEYBOARD ZONE
                // SETTINGS (Layer 1)" through "(Layer 3)", each with ten leading spaces.
                string s = "KEYBOARD ZONE SETTINGS (Layer " + (i + 1) + ")";
                string ret = s;                
                ret = "          " + s;
                
                azl.gbColorZones.Header = ret;
                if (azl.czl != null)
                {
                    ColorZones czs = azl.czl.ColorsZoneList.Data as ColorZones;

                    czs.ManualUpdate(colormode);
                }                
                spColorZone.Children.Add(azl);
            }

            SetActiveLayer(0);
        }

        /// <summary>
        /// Reuses the existing sliders. The colors are read from lorveTiaSettings, not aps; when
        /// called from Load these are the same object. The zone ID mapping must stay in step with
        /// Save.
        /// </summary>
        internal void UpdateLORVETIAZoneList(LORVETIASettings aps)
        {
            if (aps != null)
            {
                // Both the main and the statistics device panels reload the zones, and both of
                // their reload flags are set.
                parent.mainDevicePanel.LoadLORVETIAColorZones(aps);
                parent.mainStatisticPanel.statisticDevicePanel.LoadLORVETIAColorZones(aps);

                parent.doReoadMaping = true;
                parent.doReoadStatMaping = true;
            }

            if (spColorZone.Children.Count > 0)
            {
                foreach (UIElement ui in spColorZone.Children)
                {
                    ColorZoneSliders azl = ui as ColorZoneSliders;
                    if (aps != null && azl != null)
                    {
                        uint tag = (uint)azl.Tag;
                        // Each slider's Tag picks the layer whose mode and colors it shows.
                        LORVETIAColorModeEnum colormode = aps.Layers[tag].ColorMode;

                        azl.Start_cmbEffects_SelectionChanged(false);

                        foreach (ComboBoxItem cmb in azl.cmbEffects.Items)
                        {                             
                            if (cmb.Tag != null)
                            {
                                if (byte.Parse((string)cmb.Tag) == (int)colormode)
                                {
                                    cmb.IsSelected = true;
                                }
                                else
                                {
                                    cmb.IsSelected = false;
                                }
                            }
                            else
                            {
                                cmb.IsSelected = false;
                            }
                        }
           
                        azl.Start_cmbEffects_SelectionChanged(true);

                        if (azl.czl != null)
                        {
                            ColorZones czs = azl.czl.ColorsZoneList.Data as ColorZones;

                            // Runs before the color loop, so the colors written below are set
                            // after the mode update.
                            czs.ManualUpdate(colormode);

                            foreach (ColorZone cz in czs)
                            {
                                if (cz.ColorZoneID == 1)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].Z1Color;
                                else if (cz.ColorZoneID == 2)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].Z2Color;
                                else if (cz.ColorZoneID == 3)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].Z3Color;
                                else if (cz.ColorZoneID == 4)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].DualModeColor1;
                                else if (cz.ColorZoneID == 5)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].DualModeColor2;
                                else if (cz.ColorZoneID == 6)
                                    cz.BackgroundColor = lorveTiaSettings.Layers[tag].GamingColor;
                            }
                        }
                    }
                }
            }
        }
        private void azl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FireChange();
        }
        
        /// <summary>
        /// Counts position in spColorZone, not the slider's Tag, so layer 0 is the first child.
        /// Only the child at that position shows btnActiveLayerInd; a layer past the last child
        /// collapses all of them.
        /// </summary>
        public void SetActiveLayer(uint layer)
        {
            if (spColorZone != null && spColorZone.Children.Count > 0)
            {
                uint i = 0;
                foreach (UIElement ui in spColorZone.Children)
                {
                    ColorZoneSliders azl = ui as ColorZoneSliders;
                    if (i == layer)
                    {
                        azl.btnActiveLayerInd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        azl.btnActiveLayerInd.Visibility = Visibility.Collapsed;
                    }
                    i++;
                }
            }
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Load clears _isEdited and leaves _isLoading false, so the FireChange after it marks
            // the restored defaults as an unsaved change and raises OnStateChange. With an
            // unchanged profile the existing sliders are refreshed rather than rebuilt.
            Load(new LORVETIASettings());
            FireChange();
        }
    }
}
