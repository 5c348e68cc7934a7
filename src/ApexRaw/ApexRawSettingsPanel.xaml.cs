/*
 * A WPF settings editor for a keyboard that maps an ApexRawSettings object onto two scroll
 * selectors and a region combo box, and reads it back. Load pushes stored values into the controls
 * with _isLoading set, so the change handlers they trigger do not count as user edits. Save reads
 * the controls back into a new ApexRawSettings. FireChange is the single path from any control
 * event to OnStateChange and the _isEdited flag. A language change rebuilds the translated
 * polling-rate names and the region items, and keeps the selected region by its tag.
 */
namespace BrateNix.ApexRaw
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using ISSPlugin;
	using PluginAbstract;
	using IxreRia.Devices;
	using IxreRia.BLManager;

	/// <summary>
	/// Configuration panel for the keyboard settings
	/// </summary>
	public partial class ApexRawSettingsPanel : UserControl, ISSSettingsEditor
	{
		/// <summary>
		/// Set by FireChange on a user change and cleared at the end of Load; IsEdited reports it.
		/// </summary>
		private bool _isEdited;
		/// <summary>
		/// While true, FireChange does nothing, so filling controls in code neither raises
		/// OnStateChange nor sets _isEdited.
		/// </summary>
		private bool _isLoading;

		public ApexRawSettingsPanel()
		{
			this.InitializeComponent();

			// The handler subscribed here rebuilds the polling-rate names and region list in the
			// new language.
			global::Localization.Translator.LanguageChanged += new EventHandler(Translator_LanguageChanged);

			// Keys 0 to 3 are the scroll values that Save stores as PollingRate, so key 3 is saved
			// as 3, not 1000.
			Dictionary<uint, string> pollingRate = new Dictionary<uint, string>();
			pollingRate.Add(0, new global::Localization.LString("{ba0e3db9-9592-4576-bdd9-c456165d6fdf}", "125 Hz").Translated);
			pollingRate.Add(1, new global::Localization.LString("{77060599-c510-477f-94b8-2cfda0272e16}", "250 Hz").Translated);
			pollingRate.Add(2, new global::Localization.LString("{2a12e151-d08b-449f-af7c-7d94d6ad89b2}", "500 Hz").Translated);
			pollingRate.Add(3, new global::Localization.LString("{ccc65e6e-b21e-46ba-bc8a-d369280620ae}", "1000 Hz").Translated);
			pollingRateScroll.SetValueNames(pollingRate);

			// Illumination keys run from 1 to 8, with no 0 entry.
			Dictionary<uint, string> illuminationIntensity = new Dictionary<uint, string>();
			illuminationIntensity.Add(1, "0%");
			illuminationIntensity.Add(2, "13%");
			illuminationIntensity.Add(3, "25%");
			illuminationIntensity.Add(4, "38%");
			illuminationIntensity.Add(5, "50%");
			illuminationIntensity.Add(6, "63%");
			illuminationIntensity.Add(7, "75%");
			illuminationIntensity.Add(8, "100%");
			illuminationScroll.SetValueNames(illuminationIntensity);

			cmbRegion.Items.Clear();
			foreach (KeyValuePair<int, string> region in BLManager.SSERegions)
			{
				ComboBoxItem item = new ComboBoxItem();
				item.Tag = region.Key.ToString();
				item.Content = region.Value;
				// Region key 1 starts selected until Load selects the stored region.
				item.IsSelected = region.Key == 1 ? true : false;
				cmbRegion.Items.Add(item);
			}
		}
		
		private void Translator_LanguageChanged(object sender, EventArgs e)
		{
			Dictionary<uint, string> pollingRate = new Dictionary<uint, string>();
			pollingRate.Add(0, new global::Localization.LString("{ba0e3db9-9592-4576-bdd9-c456165d6fdf}", "125 Hz").Translated);
			pollingRate.Add(1, new global::Localization.LString("{77060599-c510-477f-94b8-2cfda0272e16}", "250 Hz").Translated);
			pollingRate.Add(2, new global::Localization.LString("{2a12e151-d08b-449f-af7c-7d94d6ad89b2}", "500 Hz").Translated);
			pollingRate.Add(3, new global::Localization.LString("{ccc65e6e-b21e-46ba-bc8a-d369280620ae}", "1000 Hz").Translated);
			pollingRateScroll.SetValueNames(pollingRate);
			// Writes the current value back to the control after its value names were replaced.
			pollingRateScroll.Rez = pollingRateScroll.Rez;
			
			BLManager.RefreshSSERegionsTranslations();
			
			// The tag is read before the items are cleared, so the same region key can be
			// reselected in the rebuilt list; with no selection the tag stays null and no item is
			// selected.
			string tag = null;
			if (cmbRegion.SelectedItem != null)
			{
				tag = (cmbRegion.SelectedItem as ComboBoxItem).Tag as string;
			}
			
			// Clearing and refilling the combo changes its selection, so the flag keeps that from
			// counting as an edit.
			_isLoading = true;
			cmbRegion.Items.Clear();
			foreach (KeyValuePair<int, string> region in BLManager.SSERegions)
			{
				ComboBoxItem item = new ComboBoxItem();
				item.Tag = region.Key.ToString();
				item.Content = region.Value;
				item.IsSelected = region.Key.ToString().Equals(tag, StringComparison.InvariantCultureIgnoreCase);
				cmbRegion.Items.Add(item);
			}
			_isLoading = false;
		}

		private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			FireChange();
		}

		private void scroll_change(object sender, RoutedEventArgs e)
		{
			FireChange();
		}

		private void FireChange()
		{
			if (!_isLoading)
			{
				if (OnStateChange != null)
					OnStateChange(this, new EventArgs());
				_isEdited = true;
			}
		}

		#region ISSSettingsEditor Members
		/// <summary>
		/// Indicates that UI was changed
		/// </summary>
		public event EventHandler OnStateChange;
		/// <summary>
		/// Returns configuration information object
		/// </summary>
		public object Save()
		{
			
			// Argument order is illumination, polling rate, region; with no region selected the
			// region is saved as 0.
			return new ApexRawSettings((int)illuminationScroll.Rez,
									   (int)pollingRateScroll.Rez,
									   GetRegionComboValue()
			                          );
		}

		/// <summary>
		/// For null or a non-ApexRawSettings object, a default profile is created but no control is
		/// changed; only the flags are reset.
		/// </summary>
		public void Load(object settings)
		{
			_isLoading = true;
			ApexRawSettings profile = settings as ApexRawSettings;
			if (profile == null)
			{
				profile = new ApexRawSettings();
			}
			else
			{
				illuminationScroll.Rez = (uint)profile.IlluminationIntensity;
				pollingRateScroll.Rez = (uint)profile.PollingRate;

				// Region 0 means unset, so the region is asked from the device through ComsManager
				// before the combo is set.
				if (profile.Region == 0)
				{
					profile.Region = BLManager.ComsManager.GetApexRawRegionID();
				}
				SetRegionCombo(profile.Region);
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


		#endregion

		private void cmbRegion_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			FireChange();
		}

		/// <summary>
		/// Each tag is parsed as a byte and compared with regionID; if no tag matches, no item
		/// remains selected and GetRegionComboValue returns 0.
		/// </summary>
		private void SetRegionCombo(byte regionID)
		{
			
			foreach (ComboBoxItem item in cmbRegion.Items)
			{
				if (item.Tag != null)
				{
					if (byte.Parse(item.Tag as string) == regionID)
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

		/// <summary>
		/// No selection gives 0, which Load treats as unset. A selected tag must parse as a byte.
		/// </summary>
		private byte GetRegionComboValue()
		{
			if (cmbRegion.SelectedItem == null)
				return 0;
			return byte.Parse((cmbRegion.SelectedItem as ComboBoxItem).Tag as string);
		}

		/// <summary>
		/// Load clears _isEdited and ends with _isLoading false, so the FireChange that follows
		/// marks the restored defaults as an unsaved edit.
		/// </summary>
		private void RestoreButton_Click(object sender, RoutedEventArgs e)
		{
			Load(new ApexRawSettings());
			FireChange();
		}
	}
}
