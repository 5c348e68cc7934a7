// Stand-in for a device plug-in's custom-trigger editor (ISSPlugin.ISSEditor): a trigger of the keyboard is one
// of its macro keys pressed a number of times in a row, kept in the custom trigger as "Key=4;Presses=2".
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SamplePlugin
{
    /// <summary>
    /// Custom-trigger editor of the keyboard: which macro key and how many presses fire the trigger.
    /// </summary>
    public class KeyTriggerEditor : UserControl, ISSPlugin.ISSEditor
    {
        private readonly ComboBox cmbKey = new ComboBox { Margin = new Thickness(0, 0, 0, 8), Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly ComboBox cmbPresses = new ComboBox { Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private bool isLoading;

        /// <summary>
        /// Builds the editor.
        /// </summary>
        public KeyTriggerEditor()
        {
            for (int key = 1; key <= 7; key++)
            {
                cmbKey.Items.Add(new ComboBoxItem { Content = "M" + key, Tag = key });
            }
            for (int presses = 1; presses <= 3; presses++)
            {
                cmbPresses.Items.Add(new ComboBoxItem { Content = presses + " x", Tag = presses });
            }
            cmbKey.SelectionChanged += Combo_SelectionChanged;
            cmbPresses.SelectionChanged += Combo_SelectionChanged;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "KEY" });
            panel.Children.Add(cmbKey);
            panel.Children.Add(new TextBlock { Text = "PRESSES" });
            panel.Children.Add(cmbPresses);
            Content = panel;
        }

        /// <summary>
        /// Raised when the user changes the trigger.
        /// </summary>
        public event EventHandler OnStateChange;

        /// <summary>
        /// Shows a trigger; a new (empty) trigger shows no key chosen.
        /// </summary>
        public void Load(object trigger)
        {
            isLoading = true;
            string text = trigger as string;
            int key = KeyboardSettingsEditor.ReadValue(text, "Key", 0);
            if (key > 0)
            {
                KeyboardSettingsEditor.Select(cmbKey, key);
            }
            else
            {
                cmbKey.SelectedIndex = -1;
            }
            KeyboardSettingsEditor.Select(cmbPresses, KeyboardSettingsEditor.ReadValue(text, "Presses", 1));
            isLoading = false;
        }

        /// <summary>
        /// The trigger as stored in the custom trigger.
        /// </summary>
        public object Save()
        {
            if (!IsValidSaveState())
            {
                return null;
            }
            return string.Format(CultureInfo.InvariantCulture, "Key={0};Presses={1}",
                ((ComboBoxItem)cmbKey.SelectedItem).Tag, ((ComboBoxItem)cmbPresses.SelectedItem).Tag);
        }

        /// <summary>
        /// A trigger needs a key.
        /// </summary>
        public bool IsValidSaveState()
        {
            return cmbKey.SelectedItem != null && cmbPresses.SelectedItem != null;
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isLoading)
            {
                OnStateChange?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
