/*
 * Edits the region and the per-layer keyboard colour settings of an IXNORIX device inside a host
 * settings window. Load takes a settings object, or defaults when there is none, and picks the
 * region in cmbRegion. It then either rebuilds the slider panels in spColorZone (one
 * ColorZoneSliders per layer, then one SleepColorZoneSliders) or refreshes the existing ones when
 * the same profile is loaded again. User edits in the combo or the sliders all go through
 * FireChange, which marks the panel edited and raises OnStateChange unless _isLoading is set. Save
 * copies modes and colours from the panels back into the loaded layer objects and returns them
 * with the selected region in a new settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using ISSPlugin;

using IxreRia.Devices;
using Localization;

namespace BrateNix.IXNORIX
{
    /// <summary>
    /// Interaction logic for IXNORIXSettingsPanel.xaml
    /// </summary>
    public partial class IXNORIXSettingsPanel : UserControl, ISSSettingsEditor
    {
        /// <summary>
        /// Set by FireChange and cleared at the end of Load, so IsEdited reports only changes made
        /// after the last load.
        /// </summary>
        private bool _isEdited = false;
        /// <summary>
        /// While true, FireChange does nothing, so selection and property changes caused by code
        /// during loading or relabelling neither mark the panel edited nor notify subscribers.
        /// </summary>
        private bool _isLoading = false;

        MainGuiWindow parent = null;

        /// <summary>
        /// Internal, so other classes in the same assembly can read and set them; nothing in this
        /// class reads them.
        /// </summary>
        internal bool isCanPaste = false;
        internal System.Drawing.Color copiedColor;

        private EventHandler onStateChange;

        /// <summary>
        /// Shared by Load, Save and UpdateIXNORIXZoneList; Save writes panel values into its Layers
        /// and SleepLayer objects in place.
        /// </summary>
        private IXNORIXSettings ixnoRixSettings = null;

        /// <summary>
        /// Starts as a fresh random Guid, so the first Load almost surely sees a different profile
        /// ID and builds the slider panels rather than refreshing them.
        /// </summary>
        private Guid pID = Guid.NewGuid();

        public IXNORIXSettingsPanel(MainGuiWindow p)
        {
            InitializeComponent();

            // Translator.LanguageChanged is static, so the panel stays subscribed for as long as
            // this handler is attached.
            Translator.LanguageChanged += this.Translator_LanguageChanged;

            parent = p;

            parent.OnTabsStateChange += parent_OnTabsStateChange;

            // The region list is filled before any Load; the item whose key is 3 starts selected,
            // which matches the fallback in GetRegionComboValue.
            cmbRegion.Items.Clear();
            foreach (KeyValuePair<int, string> regionPair in IxreRia.BLManager.BLManager.PELRAVELRegions)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Tag = regionPair.Key.ToString();
                cbi.Content = regionPair.Value;
                // Each Tag holds the region key as a string; SetRegionCombo and
                // GetRegionComboValue parse it back with byte.Parse, so keys must fit in 0 to 255.
                cbi.IsSelected = regionPair.Key == 3;
                cmbRegion.Items.Add(cbi);
            }
        }

        /// <summary>
        /// Rebuilds cmbRegion with the retranslated region names and retitles the slider panels,
        /// keeping the current region selection.
        /// </summary>
        private void Translator_LanguageChanged(object sender, EventArgs e)
        {
            // The shared region table is refreshed first, so the loop below reads names in the new
            // language.
            IxreRia.BLManager.BLManager.RefreshPELRAVELRegionsTranslations();

            // The selected item is matched by its tag, not by its text, because the text changes
            // with the language; if nothing was selected, no new item is selected either.
            string backupTag = null;
            if (cmbRegion.SelectedItem != null)
            {
                backupTag = (cmbRegion.SelectedItem as ComboBoxItem).Tag as string;
            }

            // Clearing and refilling the combo raises SelectionChanged, which would call
            // FireChange; the flag keeps a language switch from counting as an edit.
            _isLoading = true;
            cmbRegion.Items.Clear();
            foreach (KeyValuePair<int, string> regionPair in IxreRia.BLManager.BLManager.PELRAVELRegions)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Tag = regionPair.Key.ToString();
                cbi.Content = regionPair.Value;
                cbi.IsSelected = regionPair.Key.ToString().Equals(backupTag, StringComparison.InvariantCultureIgnoreCase);
                cmbRegion.Items.Add(cbi);
            }

            if (spColorZone.Children.Count > 0)
            {
                foreach (UIElement ui in spColorZone.Children)
                {
                    if (ui is ColorZoneSliders)
                    {
                        ColorZoneSliders czs = ui as ColorZoneSliders;
                        // Convert.ToInt32 accepts the boxed uint layer tags from
                        // CreateIXNORIXZoneList; layer tag 0 gives the fallback text "LAYER 1
                        // ACTIVE ZONE SETTINGS".
                        int k = System.Convert.ToInt32(czs.Tag);
                        string tline = "LAYER " + (k + 1).ToString() + " ACTIVE ZONE SETTINGS";
                        string tline2 = tline;
                        // Tags 0 to 3 each have their own translation key; any other tag keeps the
                        // untranslated English text in tline.
                        switch (k)
                        {
                            case 0:
                                tline2 = Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), tline);
                                break;
                            case 1:
                                tline2 = Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), tline);
                                break;
                            case 2:
                                tline2 = Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), tline);
                                break;
                            case 3:
                                tline2 = Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), tline);
                                break;
                        }
                        czs.gbColorZones.Header = tline2;
                    }
                    else if (ui is SleepColorZoneSliders)
                    {
                        SleepColorZoneSliders czs = ui as SleepColorZoneSliders;
                        // The sleep panel is given tag 4 in CreateIXNORIXZoneList, which matches
                        // no case below, so its header is set to the English text "LAYER 5 ACTIVE
                        // ZONE SETTINGS".
                        int k = System.Convert.ToInt32(czs.Tag);
                        string tline = "LAYER " + (k + 1).ToString() + " ACTIVE ZONE SETTINGS";
                        string tline2 = tline;
                        switch (k)
                        {
                            case 0:
                                tline2 = Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), tline);
                                break;
                            case 1:
                                tline2 = Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), tline);
                                break;
                            case 2:
                                tline2 = Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), tline);
                                break;
                            case 3:
                                tline2 = Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), tline);
                                break;
                        }
                        czs.gbColorZones.Header = tline2;
                    }
                }
            }

            _isLoading = false;
        }

        /// <summary>
        /// Shows the colour zone panels only while the host window is in the Colors state and
        /// collapses them in every other state.
        /// </summary>
        private void parent_OnTabsStateChange(object sender, EventArgs e)
        {
            if (parent.currentGuiState == GuiState.Colors)
            { spColorZone.Visibility = Visibility.Visible; }
            else
            { spColorZone.Visibility = Visibility.Collapsed; }
        }

        private void illuminationIntensity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            FireChange();
        }

        private void scroll_change(object sender, RoutedEventArgs e)
        {
            FireChange();
        }

        /// <summary>
        /// Common sink for the combo, scroll and slider change handlers.
        /// </summary>
        private void FireChange()
        {
            if (_isLoading == false)
            {
                _isEdited = true;

                // onStateChange is null while nothing is subscribed to OnStateChange.
                if (onStateChange != null)
                {
                    onStateChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The handler is kept in onStateChange so FireChange can raise it with this panel as sender.
        /// </summary>
        public event EventHandler OnStateChange
        {
            add { onStateChange += value; }
            remove { onStateChange -= value; }
        }

        /// <summary>
        /// Writes the panel state into the loaded settings and returns a settings object built from
        /// the result.
        /// </summary>
        public object Save()
        {
            if (spColorZone.Children.Count > 0)
            {
                foreach (UIElement ui in spColorZone.Children)
                {
                    if (ui is ColorZoneSliders)
                    {
                        ColorZoneSliders czs = ui as ColorZoneSliders;

                        if (ixnoRixSettings != null && czs != null)
                        {
                            // Direct unbox of the uint tag set in CreateIXNORIXZoneList, used as
                            // the index into Layers.
                            uint i = (uint)czs.Tag;

                            if ((ComboBoxItem)czs.cmbEffects.SelectedItem != null)
                            {
                                // The effect item's Tag is a numeric string that is parsed to int
                                // and cast to the mode enum; if no effect is selected, the layer
                                // keeps its previous mode.
                                ixnoRixSettings.Layers[i].ColorMode = (IXNORIXColorModeEnum)int.Parse(((ComboBoxItem)czs.cmbEffects.SelectedItem).Tag.ToString());
                            }

                            if (czs.czl != null)
                            {
                                ColorZones cz = (ColorZones)czs.czl.ColorsZoneList.Data;
                                // Only zone IDs 1, 2, 3, 5, 7, 8, 9 and 10 are read back. IDs 4
                                // and 6 share their stored colour with 1 and 5, and any other ID
                                // is ignored.
                                foreach (ColorZone zone in cz)
                                {
                                    if (zone.ColorZoneID == 1) { ixnoRixSettings.Layers[i].Z1And4Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 2) { ixnoRixSettings.Layers[i].Z2Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 3) { ixnoRixSettings.Layers[i].Z3Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 5) { ixnoRixSettings.Layers[i].Z5And6Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 7) { ixnoRixSettings.Layers[i].Z7Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 8) { ixnoRixSettings.Layers[i].DualModeColor1 = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 9) { ixnoRixSettings.Layers[i].DualModeColor2 = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 10) { ixnoRixSettings.Layers[i].GamingColor = zone.BackgroundColor; }
                                }
                            }
                        }
                    }
                    else if (ui is SleepColorZoneSliders)
                    {
                        // There is one sleep panel, and it always writes to SleepLayer, so its tag
                        // is not read here.
                        SleepColorZoneSliders czs = ui as SleepColorZoneSliders;

                        if (ixnoRixSettings != null && czs != null)
                        {
                            if ((ComboBoxItem)czs.cmbEffects.SelectedItem != null)
                            {
                                ixnoRixSettings.SleepLayer.ColorMode = (IXNORIXColorModeEnum)int.Parse(((ComboBoxItem)czs.cmbEffects.SelectedItem).Tag.ToString());
                            }

                            if (czs.czl != null)
                            {
                                ColorZones cz = (ColorZones)czs.czl.ColorsZoneList.Data;
                                foreach (ColorZone zone in cz)
                                {
                                    if (zone.ColorZoneID == 1) { ixnoRixSettings.SleepLayer.Z1And4Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 2) { ixnoRixSettings.SleepLayer.Z2Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 3) { ixnoRixSettings.SleepLayer.Z3Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 5) { ixnoRixSettings.SleepLayer.Z5And6Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 7) { ixnoRixSettings.SleepLayer.Z7Color = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 8) { ixnoRixSettings.SleepLayer.DualModeColor1 = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 9) { ixnoRixSettings.SleepLayer.DualModeColor2 = zone.BackgroundColor; }
                                    else if (zone.ColorZoneID == 10) { ixnoRixSettings.SleepLayer.GamingColor = zone.BackgroundColor; }
                                }
                            }
                        }
                    }
                }
            }

            // This needs ixnoRixSettings to be set, so Load must run before Save. The layer and
            // sleep objects are passed by reference rather than rebuilt. The region is read from
            // the combo, not from the loaded settings.
            return new IXNORIXSettings(GetRegionComboValue(), ixnoRixSettings.Layers, ixnoRixSettings.SleepLayer);
        }

        /// <summary>
        /// Loads settings into the panel with _isLoading set, so none of the changes made by code
        /// count as edits; the panel ends up unedited.
        /// </summary>
        public void Load(object settings)
        {
            _isLoading = true;

            ixnoRixSettings = settings as IXNORIXSettings;

            // A null or non-IXNORIXSettings argument falls back to defaults, so ixnoRixSettings is
            // never null after Load.
            if (ixnoRixSettings == null)
            { ixnoRixSettings = new IXNORIXSettings(); }

            if (ixnoRixSettings != null)
            {
                if (ixnoRixSettings.Region == 0)
                {
                    // A region of 0 is treated as unset and replaced with the region ID returned
                    // by ComsManager.
                    ixnoRixSettings.Region = IxreRia.BLManager.BLManager.ComsManager.GetPELRAVELRegionID();
                }

                // Only the combo selection changes here; the region is read back from the combo in
                // Save.
                SetRegionCombo(ixnoRixSettings.Region);

                // A new profile rebuilds every slider panel, while reloading the same profile only
                // refreshes the existing panels and the device views.
                if (this.pID != parent.CurrentProfile.Profile.ID)
                {
                    CreateIXNORIXZoneList(ixnoRixSettings);
                    this.pID = parent.CurrentProfile.Profile.ID;
                }
                else
                {
                    UpdateIXNORIXZoneList(ixnoRixSettings);
                }
            }

            _isEdited = false;
            _isLoading = false;
        }

        public bool IsEdited()
        {
            return _isEdited;
        }

        public bool IsValidSaveState()
        {
            return true;
        }

        private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireChange();
        }

        /// <summary>
        /// Selects the combo item whose numeric tag equals regionID and deselects all others. If no
        /// tag matches, nothing is selected and GetRegionComboValue falls back to 3.
        /// </summary>
        private void SetRegionCombo(byte regionID)
        {
            foreach (ComboBoxItem cbi in cmbRegion.Items)
            {
                if (cbi.Tag != null)
                {
                    // byte.Parse throws FormatException or OverflowException on a tag that is not
                    // a number from 0 to 255.
                    if (byte.Parse((cbi.Tag as string)) == regionID)
                    {
                        cbi.IsSelected = true;
                    }
                    else
                    {
                        cbi.IsSelected = false;
                    }
                }
                else
                {
                    cbi.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Returns the selected region key, or 3 when nothing is selected; for example, after
        /// SetRegionCombo(7) selects the item tagged "7", this returns 7.
        /// </summary>
        private byte GetRegionComboValue()
        {
            if (cmbRegion.SelectedItem != null)
            {
                return (byte.Parse((cmbRegion.SelectedItem as ComboBoxItem).Tag as string));
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Replaces every panel in spColorZone with one ColorZoneSliders per entry in Layers, in
        /// index order, followed by one SleepColorZoneSliders. SetActiveLayer depends on that
        /// order.
        /// </summary>
        private void CreateIXNORIXZoneList(IXNORIXSettings aps)
        {
            spColorZone.Children.Clear();

            // Passes the settings to the main device view before any sliders are built.
            parent.mainDevicePanel.LoadIXNORIXColorZones(aps);

            for (uint j = 0; j < aps.Layers.Count; j++)
            {
                // The block below only groups the setup of this one panel; czl is scoped to the
                // loop body.
                var czl = new ColorZoneSliders(this);
                {
                    IXNORIXColorModeEnum mode = aps.Layers[j].ColorMode;
                    // The effect item is chosen by code between the false and the true call, so
                    // whatever this switch governs is off only while the tags are matched to the
                    // mode.
                    czl.Start_cmbEffects_SelectionChanged(false);
                    foreach (ComboBoxItem cbi in czl.cmbEffects.Items)
                    {
                        if (cbi.Tag != null)
                        {
                            // The enum value is compared as int with the parsed tag; for example,
                            // a mode with value 2 selects the item tagged "2" and deselects the
                            // rest.
                            if (byte.Parse((cbi.Tag as string)) == (int)mode)
                            {
                                cbi.IsSelected = true;
                            }
                            else
                            {
                                cbi.IsSelected = false;
                            }
                        }
                        else
                        {
                            cbi.IsSelected = false;
                        }
                    }
                    czl.Start_cmbEffects_SelectionChanged(true);

                    // The handler is attached after Load, so property changes raised while the
                    // panel loads its own values do not reach FireChange.
                    czl.Load(aps, j);
                    czl.PropertyChanged += azl_PropertyChanged;
                    // The tag is a boxed uint, because j is uint. Save and UpdateIXNORIXZoneList
                    // unbox it with (uint), so it must stay uint or those casts throw
                    // InvalidCastException.
                    czl.Tag = j;

                    czl.d1.Visibility = Visibility.Hidden;
                    czl.d2.Visibility = Visibility.Collapsed;

                    // Headers number layers from 1, so index 0 is shown as "Layer 1".
                    string tline2 = "KEYBOARD ZONE SETTINGS (Layer " + (j + 1).ToString() + ")";

                    czl.gbColorZones.Header = "          " + tline2;
                    if (czl.czl != null)
                    {
                        ColorZones cz = (ColorZones)czl.czl.ColorsZoneList.Data;
                        // The zone list is told the current mode once the effect combo and the
                        // colours are in place.
                        cz.ManualUpdate(mode);
                    }
                    spColorZone.Children.Add(czl);
                }
            }

            SleepColorZoneSliders czls = new SleepColorZoneSliders(this);
            {
                IXNORIXColorModeEnum mode = aps.SleepLayer.ColorMode;
                czls.Start_cmbEffects_SelectionChanged(false);
                foreach (ComboBoxItem cbi in czls.cmbEffects.Items)
                {
                    if (cbi.Tag != null)
                    {
                        if (byte.Parse((cbi.Tag as string)) == (int)mode)
                        {
                            cbi.IsSelected = true;
                        }
                        else
                        {
                            cbi.IsSelected = false;
                        }
                    }
                    else
                    {
                        cbi.IsSelected = false;
                    }
                }
                czls.Start_cmbEffects_SelectionChanged(true);

                czls.Load(aps);
                czls.PropertyChanged += azl_PropertyChanged;
                // An int tag, unlike the uint layer tags; Save and UpdateIXNORIXZoneList find the
                // sleep panel by its type, not by this tag.
                czls.Tag = 4;

                czls.d1.Visibility = Visibility.Hidden;
                czls.d2.Visibility = Visibility.Collapsed;

                string tline2 = "KEYBOARD ZONE SETTINGS ( Sleep )";

                czls.gbColorZones.Header = "          " + tline2;
                if (czls.czl != null)
                {
                    ColorZones cz = (ColorZones)czls.czl.ColorsZoneList.Data;
                    cz.ManualUpdate(mode);
                }
                spColorZone.Children.Add(czls);
                // With a freshly built list, the first layer panel shows the active-layer marker.
                SetActiveLayer(0);
            }
        }

        /// <summary>
        /// Refreshes the existing panels with aps instead of rebuilding them, and asks the main and
        /// statistic device views to reload their zone data.
        /// </summary>
        internal void UpdateIXNORIXZoneList(IXNORIXSettings aps)
        {
            if (aps != null)
            {
                parent.mainDevicePanel.LoadIXNORIXColorZones(aps);

                parent.mainStatisticPanel.statisticDevicePanel.LoadIXNORIXColorZones(aps);
                // These host flags are set only when aps is not null.
                parent.doReoadMaping = true;
                parent.doReoadStatMaping = true;
            }

            if (spColorZone.Children.Count > 0)
            {
                foreach (UIElement ui in spColorZone.Children)
                {
                    if (ui is ColorZoneSliders)
                    {
                        ColorZoneSliders czs = ui as ColorZoneSliders;

                        if (aps != null && czs != null)
                        {
                            // The same unbox as in Save; a panel whose tag was not a boxed uint
                            // would throw InvalidCastException here.
                            uint i = (uint)czs.Tag;
                            IXNORIXColorModeEnum mode = aps.Layers[i].ColorMode;
                            czs.Start_cmbEffects_SelectionChanged(false);
                            foreach (ComboBoxItem cbi in czs.cmbEffects.Items)
                            {
                                if (cbi.Tag != null)
                                {
                                    if (byte.Parse((cbi.Tag as string)) == (int)mode)
                                    {
                                        cbi.IsSelected = true;
                                    }
                                    else
                                    {
                                        cbi.IsSelected = false;
                                    }
                                }
                                else
                                {
                                    cbi.IsSelected = false;
                                }
                            }
                            czs.Start_cmbEffects_SelectionChanged(true);

                            if (czs.czl != null)
                            {
                                ColorZones cz = (ColorZones)czs.czl.ColorsZoneList.Data;
                                // The mode is applied before the loop, so the colours below are
                                // written into zones that already match the new mode.
                                cz.ManualUpdate(mode);
                                foreach (ColorZone zone in cz)
                                {
                                    // Colours come from ixnoRixSettings, while the mode comes from
                                    // aps. When called from Load, both are the same object. IDs 4
                                    // and 6 get the shared colours of zones 1 and 5.
                                    if (zone.ColorZoneID == 1 || zone.ColorZoneID == 4) { zone.BackgroundColor = ixnoRixSettings.Layers[i].Z1And4Color; }
                                    else if (zone.ColorZoneID == 2) { zone.BackgroundColor = ixnoRixSettings.Layers[i].Z2Color; }
                                    else if (zone.ColorZoneID == 3) { zone.BackgroundColor = ixnoRixSettings.Layers[i].Z3Color; }
                                    else if (zone.ColorZoneID == 5 || zone.ColorZoneID == 6) { zone.BackgroundColor = ixnoRixSettings.Layers[i].Z5And6Color; }
                                    else if (zone.ColorZoneID == 7) { zone.BackgroundColor = ixnoRixSettings.Layers[i].Z7Color; }
                                    else if (zone.ColorZoneID == 8) { zone.BackgroundColor = ixnoRixSettings.Layers[i].DualModeColor1; }
                                    else if (zone.ColorZoneID == 9) { zone.BackgroundColor = ixnoRixSettings.Layers[i].DualModeColor2; }
                                    else if (zone.ColorZoneID == 10) { zone.BackgroundColor = ixnoRixSettings.Layers[i].GamingColor; }
                                }
                            }
                        }
                    }
                    else if (ui is SleepColorZoneSliders)
                    {
                        SleepColorZoneSliders czs = ui as SleepColorZoneSliders;

                        if (aps != null && czs != null)
                        {
                            // The sleep panel takes its mode from aps and its colours from
                            // ixnoRixSettings, the same split as the layer panels.
                            IXNORIXColorModeEnum mode = aps.SleepLayer.ColorMode;
                            czs.Start_cmbEffects_SelectionChanged(false);
                            foreach (ComboBoxItem cbi in czs.cmbEffects.Items)
                            {
                                if (cbi.Tag != null)
                                {
                                    if (byte.Parse((cbi.Tag as string)) == (int)mode)
                                    {
                                        cbi.IsSelected = true;
                                    }
                                    else
                                    {
                                        cbi.IsSelected = false;
                                    }
                                }
                                else
                                {
                                    cbi.IsSelected = false;
                                }
                            }
                            czs.Start_cmbEffects_SelectionChanged(true);

                            if (czs.czl != null)
                            {
                                ColorZones cz = (ColorZones)czs.czl.ColorsZoneList.Data;
                                cz.ManualUpdate(mode);
                                foreach (ColorZone zone in cz)
                                {
                                    // As in the layer loop, IDs 4 and 6 take the colours of zones
                                    // 1 and 5, and unknown IDs are left unchanged.
                                    if (zone.ColorZoneID == 1 || zone.ColorZoneID == 4) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.Z1And4Color; }
                                    else if (zone.ColorZoneID == 2) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.Z2Color; }
                                    else if (zone.ColorZoneID == 3) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.Z3Color; }
                                    else if (zone.ColorZoneID == 5 || zone.ColorZoneID == 6) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.Z5And6Color; }
                                    else if (zone.ColorZoneID == 7) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.Z7Color; }
                                    else if (zone.ColorZoneID == 8) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.DualModeColor1; }
                                    else if (zone.ColorZoneID == 9) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.DualModeColor2; }
                                    else if (zone.ColorZoneID == 10) { zone.BackgroundColor = ixnoRixSettings.SleepLayer.GamingColor; }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on a slider panel counts as an edit, unless it happens while
        /// loading.
        /// </summary>
        private void azl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FireChange();
        }

        /// <summary>
        /// Shows the active-layer marker on the layer panel at position layer and hides it on every
        /// other panel. The sleep panel never shows it.
        /// </summary>
        public void SetActiveLayer(uint layer)
        {
            if (spColorZone != null && spColorZone.Children.Count > 0)
            {
                // Counts only ColorZoneSliders, so the sleep panel does not shift the index; with
                // three layer panels, SetActiveLayer(1) marks the second one, and a value of 3 or
                // more marks none.
                uint l = 0;
                foreach (UIElement ui in spColorZone.Children)
                {
                    if (ui is ColorZoneSliders)
                    {
                        ColorZoneSliders czs = ui as ColorZoneSliders;

                        if (l == layer)
                        {
                            czs.btnActiveLayerInd.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            czs.btnActiveLayerInd.Visibility = Visibility.Collapsed;
                        }

                        l++;
                    }
                    else if (ui is SleepColorZoneSliders)
                    {
                        SleepColorZoneSliders czls = ui as SleepColorZoneSliders;

                        czls.btnActiveLayerInd.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Reverts the panel to default settings and then marks it edited.
        /// </summary>
        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Load clears _isEdited and _isLoading, so the FireChange call that follows is not
            // suppressed: it marks the defaults as an unsaved edit and notifies subscribers. For
            // the same profile, Load takes the refresh path rather than rebuilding the panels.
            this.Load(new IXNORIXSettings());
            FireChange();
        }
    }
}
