/*
 * Settings editor that fills a region combo box from BLManager, builds one ColorZoneSliders per
 * layer, and moves effect modes and zone colors between those sliders and an MSIGEColorSettings
 * object. Load must run before Save, because Save writes into the layers of the object that Load
 * stored. The _isLoading flag mutes FireChange while the code itself changes controls, so only
 * user edits set _isEdited and raise OnStateChange. pID remembers which profile the sliders were
 * built for: a different profile rebuilds them, and the same profile only refreshes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using ISSPlugin;
using Localization;
using IxreRia;
using IxreRia.BLManager;
using IxreRia.Devices;

namespace BrateNix.MSIGEColor;

public partial class MSIGEColorSettingsPanel : UserControl, ISSSettingsEditor
{
	private bool _isEdited;

	private bool _isLoading;

	private MainGuiWindow parent;

	internal bool isCanPaste;

	internal Color copiedColor;

	private MSIGEColorSettings pelravelGEColorSettings;

	/// <summary>
	/// A fresh random Guid, so the first Load takes the rebuild branch instead of refreshing an
	/// empty slider stack.
	/// </summary>
	private Guid pID = Guid.NewGuid();

	public event EventHandler OnStateChange;

	public MSIGEColorSettingsPanel(MainGuiWindow p)
	{
		InitializeComponent();
		Translator.LanguageChanged += Translator_LanguageChanged;
		parent = p;
		parent.OnTabsStateChange += parent_OnTabsStateChange;
		cmbRegion.Items.Clear();
		// Region key 3 is preselected here; Load later replaces the selection with the stored or
		// reported region.
		foreach (KeyValuePair<int, string> pelraVelRegion in global::IxreRia.BLManager.BLManager.PELRAVELRegions)
		{
			ComboBoxItem item = new ComboBoxItem
			{
				Tag = pelraVelRegion.Key.ToString(),
				Content = pelraVelRegion.Value,
				IsSelected = pelraVelRegion.Key == 3
			};
			cmbRegion.Items.Add(item);
		}
	}

	private void Translator_LanguageChanged(object sender, EventArgs e)
	{
		global::IxreRia.BLManager.BLManager.RefreshPELRAVELRegionsTranslations();
		// The list is rebuilt to pick up translated names, so the selected region is remembered by
		// its tag and reselected by that same tag below.
		string selectedTag = null;
		if (cmbRegion.SelectedItem != null)
		{
			selectedTag = ((ComboBoxItem)cmbRegion.SelectedItem).Tag as string;
		}
		// Clearing and refilling the combo fires SelectionChanged; with _isLoading set, FireChange
		// ignores it and the profile is not marked edited.
		_isLoading = true;
		cmbRegion.Items.Clear();
		foreach (KeyValuePair<int, string> pelraVelRegion in global::IxreRia.BLManager.BLManager.PELRAVELRegions)
		{
			ComboBoxItem item = new ComboBoxItem
			{
				Tag = pelraVelRegion.Key.ToString(),
				Content = pelraVelRegion.Value,
				IsSelected = pelraVelRegion.Key.ToString().Equals(selectedTag, StringComparison.InvariantCultureIgnoreCase)
			};
			cmbRegion.Items.Add(item);
		}
		if (spColorZone.Children.Count > 0)
		{
			_ = parent.CurrentProfile.Profile.Alternators;
			IEnumerator enumerator = spColorZone.Children.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ColorZoneSliders colorZoneSliders = (ColorZoneSliders)enumerator.Current;
					// Tag holds the layer index set in CreateMSIGEColorZoneList; only layers 0 to
					// 3 have translation keys, so any other layer keeps the untranslated English
					// header.
					int num = Convert.ToInt32(colorZoneSliders.Tag);
					string text = "LAYER " + (num + 1) + " ACTIVE ZONE SETTINGS";
					string txt = text;
					switch (num)
					{
					case 0:
						txt = Translator.TranslateForward(new Guid("65ad0c07-93f5-4053-a658-199c412cdcbc"), text);
						break;
					case 1:
						txt = Translator.TranslateForward(new Guid("435447be-f71e-4b94-b5f0-eeea74f6f207"), text);
						break;
					case 2:
						txt = Translator.TranslateForward(new Guid("e84d362b-85d7-4877-9dfd-e97a9b6f0182"), text);
						break;
					case 3:
						txt = Translator.TranslateForward(new Guid("8cf2ae8a-5f26-4619-9fce-30d0ae501bc7"), text);
						break;
					}
					colorZoneSliders.gbColorZones.Header = txt;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		_isLoading = false;
	}

	private void parent_OnTabsStateChange(object sender, EventArgs e)
	{
		// The zone sliders are shown only while the main window is in the Colors state.
		if (parent.currentGuiState == GuiState.Colors)
		{
			spColorZone.Visibility = System.Windows.Visibility.Visible;
		}
		else
		{
			spColorZone.Visibility = System.Windows.Visibility.Collapsed;
		}
	}

	private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		FireChange();
	}

	private void scroll_change(object sender, System.Windows.RoutedEventArgs e)
	{
		FireChange();
	}

	/// <summary>
	/// Every control handler in this panel ends here; during Load or a language refresh it does
	/// nothing, otherwise it marks the panel edited and raises OnStateChange.
	/// </summary>
	private void FireChange()
	{
		if (!_isLoading)
		{
			_isEdited = true;
			if (this.OnStateChange != null)
			{
				this.OnStateChange(this, new EventArgs());
			}
		}
	}

	/// <summary>
	/// Writes each slider's effect mode and zone colors into the layer chosen by its Tag, then
	/// returns a new settings object with the combo's region and those same layers.
	/// </summary>
	public object Save()
	{
		if (spColorZone.Children.Count > 0)
		{
			foreach (UIElement child in spColorZone.Children)
			{
				if (child is ColorZoneSliders slider && pelravelGEColorSettings != null)
				{
					uint layer = Convert.ToUInt32(slider.Tag);
					if (slider.cmbEffects.SelectedItem != null)
					{
						// The effect item's Tag is a numeric string cast to
						// MSIGEColorColorModeEnum; with no effect selected, the layer keeps its
						// previous mode.
						pelravelGEColorSettings.Layers[layer].ColorMode = (MSIGEColorColorModeEnum)int.Parse(((ComboBoxItem)slider.cmbEffects.SelectedItem).Tag.ToString());
					}
					if (slider.czl?.ColorsZoneList.Data is ColorZones colorZones)
					{
						foreach (ColorZone item in colorZones)
						{
							// IDs 1 to 3 map to Z1Color through Z3Color, 4 and 5 to the dual-mode
							// colors, and 6 to GamingColor; any other ID is not saved. When
							// several zones share an ID, the last one enumerated wins.
							if (item.ColorZoneID == 1)
							{
								pelravelGEColorSettings.Layers[layer].Z1Color = item.BackgroundColor;
							}
							else if (item.ColorZoneID == 2)
							{
								pelravelGEColorSettings.Layers[layer].Z2Color = item.BackgroundColor;
							}
							else if (item.ColorZoneID == 3)
							{
								pelravelGEColorSettings.Layers[layer].Z3Color = item.BackgroundColor;
							}
							else if (item.ColorZoneID == 4)
							{
								pelravelGEColorSettings.Layers[layer].DualModeColor1 = item.BackgroundColor;
							}
							else if (item.ColorZoneID == 5)
							{
								pelravelGEColorSettings.Layers[layer].DualModeColor2 = item.BackgroundColor;
							}
							else if (item.ColorZoneID == 6)
							{
								pelravelGEColorSettings.Layers[layer].GamingColor = item.BackgroundColor;
							}
						}
					}
				}
			}
		}
		return new MSIGEColorSettings(GetRegionComboValue(), pelravelGEColorSettings.Layers);
	}

	public void Load(object settings)
	{
		// Held true for the whole load, so the combo and slider changes made here do not count as
		// user edits.
		_isLoading = true;
		// A null argument, or one that is not MSIGEColorSettings, falls back to default settings.
		pelravelGEColorSettings = settings as MSIGEColorSettings;
		if (pelravelGEColorSettings == null)
		{
			pelravelGEColorSettings = new MSIGEColorSettings();
		}
		if (pelravelGEColorSettings != null)
		{
			// Region 0 means none is stored, so the region ID reported by BLManager.ComsManager is
			// adopted.
			if (pelravelGEColorSettings.Region == 0)
			{
				pelravelGEColorSettings.Region = global::IxreRia.BLManager.BLManager.ComsManager.GetPELRAVELRegionID();
			}
			SetRegionCombo(pelravelGEColorSettings.Region);
			// Sliders are rebuilt only when the profile differs from the one they were built for;
			// the same profile is refreshed in place, keeping the existing controls.
			if (pID != parent.CurrentProfile.Profile.ID)
			{
				CreateMSIGEColorZoneList(pelravelGEColorSettings);
				pID = parent.CurrentProfile.Profile.ID;
			}
			else
			{
				UpdateMSIGEColorZoneList(pelravelGEColorSettings);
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
	/// Selects the item whose numeric tag equals regionID and deselects every other item; if none
	/// matches, nothing is selected and GetRegionComboValue returns 0.
	/// </summary>
	private void SetRegionCombo(byte regionID)
	{
		foreach (ComboBoxItem item in cmbRegion.Items)
		{
			if (item.Tag != null)
			{
				if (byte.Parse((string)item.Tag) == regionID)
				{
					item.IsSelected = true;
				}
				else
				{
					item.IsSelected = false;
				}
			}
			else
			{
				item.IsSelected = false;
			}
		}
	}

	private byte GetRegionComboValue()
	{
		if (cmbRegion.SelectedItem != null)
		{
			return byte.Parse((string)((ComboBoxItem)cmbRegion.SelectedItem).Tag);
		}
		return 0;
	}

	/// <summary>
	/// Rebuilds the slider stack with one ColorZoneSliders per layer, each tagged with its layer
	/// index, which Save, UpdateMSIGEColorZoneList and the language refresh read back.
	/// </summary>
	private void CreateMSIGEColorZoneList(MSIGEColorSettings aps)
	{
		spColorZone.Children.Clear();
		parent.mainDevicePanel.LoadMSIGEColorColorZones(aps);
		_ = parent.CurrentProfile.Profile.Alternators;
		for (uint num = 0u; num < aps.Layers.Count; num++)
		{
			ColorZoneSliders colorZoneSliders = new ColorZoneSliders(this);
			MSIGEColorColorModeEnum colorMode = aps.Layers[num].ColorMode;
			// The false and true calls of Start_cmbEffects_SelectionChanged bracket the effect
			// selection, so the stored mode is chosen before the slider loads its layer.
			colorZoneSliders.Start_cmbEffects_SelectionChanged(false);
			foreach (ComboBoxItem item in colorZoneSliders.cmbEffects.Items)
			{
				if (item.Tag != null)
				{
					if (byte.Parse((string)item.Tag) == (int)colorMode)
					{
						item.IsSelected = true;
					}
					else
					{
						item.IsSelected = false;
					}
				}
				else
				{
					item.IsSelected = false;
				}
			}
			colorZoneSliders.Start_cmbEffects_SelectionChanged(true);
			colorZoneSliders.Load(aps, num);
			// Subscribed only after Load, so anything the slider raises while loading does not
			// reach this handler.
			colorZoneSliders.PropertyChanged += azl_PropertyChanged;
			colorZoneSliders.Tag = num;
			colorZoneSliders.d1.Visibility = System.Windows.Visibility.Hidden;
			colorZoneSliders.d2.Visibility = System.Windows.Visibility.Collapsed;
			string text = "KEYBOARD ZONE SETTINGS (Layer " + (num + 1) + ")";
			// The text is padded with leading spaces; a language refresh later replaces it with a
			// translated layer title.
			colorZoneSliders.gbColorZones.Header = "          " + text;
			if (colorZoneSliders.czl?.ColorsZoneList.Data is ColorZones colorZones)
			{
				colorZones.ManualUpdate(colorMode);
			}
			spColorZone.Children.Add(colorZoneSliders);
		}
		SetActiveLayer(0u);
	}

	/// <summary>
	/// Refreshes existing sliders without rebuilding them: both device panels reload their zones
	/// and are flagged to redo their mapping, then each slider's effect mode and zone colors are
	/// reset from the settings.
	/// </summary>
	internal void UpdateMSIGEColorZoneList(MSIGEColorSettings aps)
	{
		if (aps != null)
		{
			parent.mainDevicePanel.LoadMSIGEColorColorZones(aps);
			parent.mainStatisticPanel.statisticDevicePanel.LoadMSIGEColorColorZones(aps);
			parent.doReoadMaping = true;
			parent.doReoadStatMaping = true;
		}
		if (spColorZone.Children.Count <= 0)
		{
			return;
		}
		foreach (UIElement child in spColorZone.Children)
		{
			if (!(child is ColorZoneSliders slider) || aps == null)
			{
				continue;
			}
			uint layer = Convert.ToUInt32(slider.Tag);
			MSIGEColorColorModeEnum colorMode = aps.Layers[layer].ColorMode;
			slider.Start_cmbEffects_SelectionChanged(false);
			foreach (ComboBoxItem item in slider.cmbEffects.Items)
			{
				if (item.Tag != null)
				{
					if (byte.Parse((string)item.Tag) == (int)colorMode)
					{
						item.IsSelected = true;
					}
					else
					{
						item.IsSelected = false;
					}
				}
				else
				{
					item.IsSelected = false;
				}
			}
			slider.Start_cmbEffects_SelectionChanged(true);
			if (slider.czl?.ColorsZoneList.Data is ColorZones colorZones)
			{
				colorZones.ManualUpdate(colorMode);
				// Colors are read from the pelravelGEColorSettings field, which Load sets to the
				// same object it passes as aps; the ID mapping mirrors Save.
				foreach (ColorZone item2 in colorZones)
				{
					if (item2.ColorZoneID == 1)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].Z1Color;
					}
					else if (item2.ColorZoneID == 2)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].Z2Color;
					}
					else if (item2.ColorZoneID == 3)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].Z3Color;
					}
					else if (item2.ColorZoneID == 4)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].DualModeColor1;
					}
					else if (item2.ColorZoneID == 5)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].DualModeColor2;
					}
					else if (item2.ColorZoneID == 6)
					{
						item2.BackgroundColor = pelravelGEColorSettings.Layers[layer].GamingColor;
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
	/// Shows the active-layer indicator on the child at position layer and hides it on all others,
	/// so an out-of-range layer hides every indicator.
	/// </summary>
	public void SetActiveLayer(uint layer)
	{
		if (spColorZone == null || spColorZone.Children.Count <= 0)
		{
			return;
		}
		uint num = 0u;
		foreach (UIElement child in spColorZone.Children)
		{
			ColorZoneSliders colorZoneSliders = child as ColorZoneSliders;
			if (num == layer)
			{
				colorZoneSliders.btnActiveLayerInd.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				colorZoneSliders.btnActiveLayerInd.Visibility = System.Windows.Visibility.Collapsed;
			}
			num++;
		}
	}

	private void RestoreButton_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		// Load resets the panel to defaults and clears _isEdited, so FireChange runs afterwards to
		// mark the restored defaults as an unsaved change.
		Load(new MSIGEColorSettings());
		FireChange();
	}
}
