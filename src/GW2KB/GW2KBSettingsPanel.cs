/*
 * Edits two device settings, illumination intensity and polling rate, through two scroll controls
 * and hands them to the host as a GW2KBSettings object. The constructor gives each control its
 * value labels, and a language change rebuilds the translated polling labels. Load fills the
 * controls with _isLoading set, so the change events those writes raise are ignored. Later user
 * changes go through FireChange, which raises OnStateChange and marks the panel edited. Save reads
 * the current control values back into a new GW2KBSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ISSPlugin;
using Localization;
using IxreRia.Devices;

namespace BrateNix.GW2KB {
    /// <summary>
    /// Interaction logic for GW2KBSettingsPanel.xaml
    /// </summary>
    public partial class GW2KBSettingsPanel : UserControl, ISSSettingsEditor
    {
        /// <summary>
        /// Set by any user change after Load and cleared by Load; IsEdited reports it.
        /// </summary>
        private bool _isEdited;

        /// <summary>
        /// True only while Load writes to the controls, so those writes don't count as edits.
        /// </summary>
        private bool _isLoading;

        public GW2KBSettingsPanel() {
            InitializeComponent();
            Translator.LanguageChanged += Translator_LanguageChanged;
            // Polling codes 0 to 3 get translated labels from 125 Hz to 1000 Hz. Save stores the
            // code, not the Hz value.
            Dictionary<uint, string> pollingRate = new Dictionary<uint, string>();
            pollingRate.Add(0, new LString("{ba0e3db9-9592-4576-bdd9-c456165d6fdf}", "125 Hz").Translated);
            pollingRate.Add(1, new LString("{77060599-c510-477f-94b8-2cfda0272e16}", "250 Hz").Translated);
            pollingRate.Add(2, new LString("{2a12e151-d08b-449f-af7c-7d94d6ad89b2}", "500 Hz").Translated);
            pollingRate.Add(3, new LString("{ccc65e6e-b21e-46ba-bc8a-d369280620ae}", "1000 Hz").Translated);
            pollingRateScroll.SetValueNames(pollingRate);
            // Intensity steps start at 1, not 0, so stored levels 1 to 8 show labels from 0% to
            // 100%.
            Dictionary<uint, string> illuminationIntensity = new Dictionary<uint, string>  {
                { 1, "0%" }, { 2, "13%" }, { 3, "25%" }, { 4, "38%" }, { 5, "50%" }, { 6, "63%" }, { 7, "75%" }, { 8, "100%" }
            };
            illuminationScroll.SetValueNames(illuminationIntensity);
        }

        private void Translator_LanguageChanged(object sender, EventArgs e) {
            // Only the polling-rate labels are translatable. The illumination percentages are set
            // once in the constructor and stay as they are.
            Dictionary<uint, string> pollingRate = new Dictionary<uint, string>();
            pollingRate.Add(0, new LString("{ba0e3db9-9592-4576-bdd9-c456165d6fdf}", "125 Hz").Translated);
            pollingRate.Add(1, new LString("{77060599-c510-477f-94b8-2cfda0272e16}", "250 Hz").Translated);
            pollingRate.Add(2, new LString("{2a12e151-d08b-449f-af7c-7d94d6ad89b2}", "500 Hz").Translated);
            pollingRate.Add(3, new LString("{ccc65e6e-b21e-46ba-bc8a-d369280620ae}", "1000 Hz").Translated);
            pollingRateScroll.SetValueNames(pollingRate);
            pollingRateScroll.Rez = pollingRateScroll.Rez;
        }

        private void illuminationIntensity_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FireChange();
        }

        private void scroll_change(object sender, System.Windows.RoutedEventArgs e) {
            FireChange();
        }

        /// <summary>
        /// Backs the OnStateChange event, whose add and remove accessors route subscribers here.
        /// </summary>
        private EventHandler cb;

        /// <summary>
        /// Notifies subscribers, then marks the panel edited. It does nothing during Load, so
        /// updates made by code neither raise OnStateChange nor set _isEdited.
        /// </summary>
        private void FireChange() {
            if (_isLoading) {
                return;
            }
            if (this.cb != null) {
                this.cb( this, new System.EventArgs() );
            }
            _isEdited = true;
        }

        #region ISSSettingsEditor Members

        public event EventHandler OnStateChange
        {
            add { this.cb += value; }
            remove { this.cb -= value; }
        }

        public object Save() {
            // Casts the uint scroll values back to int. For example, polling code 3 (1000 Hz) is
            // saved as 3.
            return new GW2KBSettings((int)illuminationScroll.Rez, (int)pollingRateScroll.Rez);
        }

        /// <summary>
        /// Any object that is not a GW2KBSettings, including null, loads the defaults from
        /// GW2KBSettings' parameterless constructor.
        /// </summary>
        public void Load(object settings) {
            _isLoading = true;
            GW2KBSettings gw2kbSettings = settings as GW2KBSettings;
            if (gw2kbSettings == null) {
                gw2kbSettings = new GW2KBSettings();
            }
            illuminationScroll.Rez = (uint)gw2kbSettings.IlluminationIntensity;
            pollingRateScroll.Rez = (uint)gw2kbSettings.PollingRate;
            // A freshly loaded panel reports IsEdited as false until the user changes a control.
            _isEdited = false;
            _isLoading = false;
        }

        public bool IsEdited() {
            return _isEdited;
        }

        /// <summary>
        /// Every combination of the two scroll values is accepted, so saving is never blocked.
        /// </summary>
        public bool IsValidSaveState() {
            return true;
        }

        #endregion
    }
}
