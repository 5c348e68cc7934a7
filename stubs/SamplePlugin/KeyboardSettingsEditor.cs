// Stand-in for a device plug-in's settings editor (ISSPlugin.ISSSettingsEditor): the keyboard's brightness
// and polling rate, kept in the profile as the text "Brightness=100;PollingRate=1000".
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SamplePlugin
{
    /// <summary>
    /// Settings panel of the keyboard: backlight brightness and polling rate.
    /// </summary>
    public class KeyboardSettingsEditor : UserControl, ISSPlugin.ISSSettingsEditor
    {
        private static readonly int[] BrightnessValues = { 0, 25, 50, 75, 100 };
        private static readonly int[] PollingRates = { 125, 250, 500, 1000 };
        private readonly ComboBox cmbBrightness = new ComboBox { Margin = new Thickness(0, 0, 0, 8), Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly ComboBox cmbRate = new ComboBox { Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private bool isLoading;
        private bool isEdited;

        /// <summary>
        /// Builds the panel.
        /// </summary>
        public KeyboardSettingsEditor()
        {
            foreach (int brightness in BrightnessValues)
            {
                cmbBrightness.Items.Add(new ComboBoxItem { Content = brightness + " %", Tag = brightness });
            }
            foreach (int rate in PollingRates)
            {
                cmbRate.Items.Add(new ComboBoxItem { Content = rate + " Hz", Tag = rate });
            }
            cmbBrightness.SelectionChanged += Combo_SelectionChanged;
            cmbRate.SelectionChanged += Combo_SelectionChanged;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "BRIGHTNESS" });
            panel.Children.Add(cmbBrightness);
            panel.Children.Add(new TextBlock { Text = "POLLING RATE" });
            panel.Children.Add(cmbRate);
            Content = panel;
            Load(null);
        }

        /// <summary>
        /// Raised when the user changes a setting.
        /// </summary>
        public event EventHandler OnStateChange;

        /// <summary>
        /// Shows the settings of a profile; anything but the settings text gives 100 % and 1000 Hz.
        /// </summary>
        public void Load(object settings)
        {
            isLoading = true;
            Select(cmbBrightness, ReadValue(settings as string, "Brightness", 100));
            Select(cmbRate, ReadValue(settings as string, "PollingRate", 1000));
            isEdited = false;
            isLoading = false;
        }

        /// <summary>
        /// The settings as stored in the profile.
        /// </summary>
        public object Save()
        {
            return string.Format(CultureInfo.InvariantCulture, "Brightness={0};PollingRate={1}",
                ((ComboBoxItem)cmbBrightness.SelectedItem).Tag, ((ComboBoxItem)cmbRate.SelectedItem).Tag);
        }

        /// <summary>
        /// True after a change since the last Load.
        /// </summary>
        public bool IsEdited()
        {
            return isEdited;
        }

        /// <summary>
        /// Both values are always chosen, so the settings can always be saved.
        /// </summary>
        public bool IsValidSaveState()
        {
            return cmbBrightness.SelectedItem != null && cmbRate.SelectedItem != null;
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }
            isEdited = true;
            OnStateChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Selects the item with that value, or the first one.
        /// </summary>
        internal static void Select(ComboBox combo, int value)
        {
            combo.SelectedIndex = 0;
            foreach (ComboBoxItem item in combo.Items)
            {
                if ((int)item.Tag == value)
                {
                    combo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Reads "name=value" from a text of such pairs separated by ';'.
        /// </summary>
        internal static int ReadValue(string text, string name, int fallback)
        {
            foreach (string pair in (text ?? string.Empty).Split(';'))
            {
                string[] parts = pair.Split('=');
                int value;
                if (parts.Length == 2 && parts[0].Trim() == name && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
            }
            return fallback;
        }
    }
}
