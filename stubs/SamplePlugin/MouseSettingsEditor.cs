// Stand-in for a device plug-in's settings editor (ISSPlugin.ISSSettingsEditor): the Sensei mouse's sensitivity
// and polling rate, kept in the profile as the text "CPI=800;PollingRate=1000".
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SamplePlugin
{
    /// <summary>
    /// Settings panel of the Sensei mouse: sensitivity (CPI) and polling rate.
    /// </summary>
    public class MouseSettingsEditor : UserControl, ISSPlugin.ISSSettingsEditor
    {
        private static readonly int[] CpiValues = { 400, 800, 1600, 3200, 5700 };
        private static readonly int[] PollingRates = { 125, 250, 500, 1000 };
        private readonly ComboBox cmbCpi = new ComboBox { Margin = new Thickness(0, 0, 0, 8), Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly ComboBox cmbRate = new ComboBox { Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private bool isLoading;
        private bool isEdited;

        /// <summary>
        /// Builds the panel.
        /// </summary>
        public MouseSettingsEditor()
        {
            foreach (int cpi in CpiValues)
            {
                cmbCpi.Items.Add(new ComboBoxItem { Content = cpi + " CPI", Tag = cpi });
            }
            foreach (int rate in PollingRates)
            {
                cmbRate.Items.Add(new ComboBoxItem { Content = rate + " Hz", Tag = rate });
            }
            cmbCpi.SelectionChanged += Combo_SelectionChanged;
            cmbRate.SelectionChanged += Combo_SelectionChanged;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "SENSITIVITY" });
            panel.Children.Add(cmbCpi);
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
        /// Shows the settings of a profile; anything but the settings text gives 800 CPI and 1000 Hz.
        /// </summary>
        public void Load(object settings)
        {
            isLoading = true;
            Select(cmbCpi, ReadValue(settings as string, "CPI", 800));
            Select(cmbRate, ReadValue(settings as string, "PollingRate", 1000));
            isEdited = false;
            isLoading = false;
        }

        /// <summary>
        /// The settings as stored in the profile.
        /// </summary>
        public object Save()
        {
            return string.Format(CultureInfo.InvariantCulture, "CPI={0};PollingRate={1}",
                ((ComboBoxItem)cmbCpi.SelectedItem).Tag, ((ComboBoxItem)cmbRate.SelectedItem).Tag);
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
            return cmbCpi.SelectedItem != null && cmbRate.SelectedItem != null;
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
