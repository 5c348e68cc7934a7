// Stand-in for a device plug-in's custom-trigger editor (ISSPlugin.ISSEditor): a trigger of the Sensei mouse is
// one of its buttons pressed a number of times in a row, kept in the custom trigger as "Button=4;Presses=2".
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SamplePlugin
{
    /// <summary>
    /// Custom-trigger editor of the Sensei mouse: which button and how many presses fire the trigger.
    /// </summary>
    public class ButtonTriggerEditor : UserControl, ISSPlugin.ISSEditor
    {
        private readonly ComboBox cmbButton = new ComboBox { Margin = new Thickness(0, 0, 0, 8), Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly ComboBox cmbPresses = new ComboBox { Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private bool isLoading;

        /// <summary>
        /// Builds the editor.
        /// </summary>
        public ButtonTriggerEditor()
        {
            for (int button = 1; button <= 7; button++)
            {
                cmbButton.Items.Add(new ComboBoxItem { Content = "Button " + button, Tag = button });
            }
            for (int presses = 1; presses <= 3; presses++)
            {
                cmbPresses.Items.Add(new ComboBoxItem { Content = presses + " x", Tag = presses });
            }
            cmbButton.SelectionChanged += Combo_SelectionChanged;
            cmbPresses.SelectionChanged += Combo_SelectionChanged;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "BUTTON" });
            panel.Children.Add(cmbButton);
            panel.Children.Add(new TextBlock { Text = "PRESSES" });
            panel.Children.Add(cmbPresses);
            Content = panel;
        }

        /// <summary>
        /// Raised when the user changes the trigger.
        /// </summary>
        public event EventHandler OnStateChange;

        /// <summary>
        /// Shows a trigger; a new (empty) trigger shows no button chosen.
        /// </summary>
        public void Load(object trigger)
        {
            isLoading = true;
            string text = trigger as string;
            int button = MouseSettingsEditor.ReadValue(text, "Button", 0);
            if (button > 0)
            {
                MouseSettingsEditor.Select(cmbButton, button);
            }
            else
            {
                cmbButton.SelectedIndex = -1;
            }
            MouseSettingsEditor.Select(cmbPresses, MouseSettingsEditor.ReadValue(text, "Presses", 1));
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
            return string.Format(CultureInfo.InvariantCulture, "Button={0};Presses={1}",
                ((ComboBoxItem)cmbButton.SelectedItem).Tag, ((ComboBoxItem)cmbPresses.SelectedItem).Tag);
        }

        /// <summary>
        /// A trigger needs a button.
        /// </summary>
        public bool IsValidSaveState()
        {
            return cmbButton.SelectedItem != null && cmbPresses.SelectedItem != null;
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
