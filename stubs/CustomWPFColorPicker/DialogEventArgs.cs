// Stand-in for the third-party CustomWPFColorPicker library: arguments of AdvancedColorPickerDialog.DialogResultEvent.
using System;
using System.Windows.Media;

namespace CustomWPFColorPicker
{
    /// <summary>
    /// How the colour picker dialog was closed and the chosen colour.
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        /// <summary>
        /// OK or Cancel.
        /// </summary>
        public CustomWPFColorPicker.DialogResult DialogResult { get; set; }

        /// <summary>
        /// The chosen colour.
        /// </summary>
        public SolidColorBrush SelectedColor { get; set; }
    }
}
