// Part of the stand-ins for the third-party colour pickers (CustomWPFColorPicker, Microsoft.Samples.CustomControls):
// the colour editor they share (red, green and blue sliders, a hex box and a preview).
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomWPFColorPicker
{
    /// <summary>
    /// Edits a colour with one slider per channel, a hex box (#RRGGBB) and a preview swatch.
    /// </summary>
    internal class ColorSliders : StackPanel
    {
        private readonly Slider red;
        private readonly Slider green;
        private readonly Slider blue;
        private readonly TextBox hex;
        private readonly Border preview;
        private bool updating;

        public ColorSliders()
        {
            Margin = new Thickness(6);
            preview = new Border { Height = 40, Margin = new Thickness(0, 0, 0, 6), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
            Children.Add(preview);
            red = AddSlider("R");
            green = AddSlider("G");
            blue = AddSlider("B");
            hex = new TextBox { Margin = new Thickness(0, 4, 0, 0) };
            hex.LostFocus += delegate { ApplyHex(); };
            hex.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Enter) ApplyHex(); };
            Children.Add(hex);
            Color = Colors.White;
        }

        /// <summary>
        /// The edited colour (always opaque).
        /// </summary>
        public Color Color
        {
            get { return Color.FromRgb((byte)red.Value, (byte)green.Value, (byte)blue.Value); }
            set
            {
                updating = true;
                red.Value = value.R;
                green.Value = value.G;
                blue.Value = value.B;
                updating = false;
                Show();
            }
        }

        private Slider AddSlider(string name)
        {
            DockPanel row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            TextBlock label = new TextBlock { Text = name, Width = 16, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            Slider slider = new Slider { Minimum = 0, Maximum = 255, SmallChange = 1, LargeChange = 16, IsSnapToTickEnabled = true, TickFrequency = 1, MinWidth = 160 };
            slider.ValueChanged += delegate
            {
                if (!updating)
                {
                    Show();
                }
            };
            row.Children.Add(slider);
            Children.Add(row);
            return slider;
        }

        private void ApplyHex()
        {
            string text = hex.Text.Trim().TrimStart('#');
            int value;
            if (text.Length == 6 && int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                Color = Color.FromRgb((byte)(value >> 16), (byte)(value >> 8), (byte)value);
            }
            else
            {
                Show();
            }
        }

        private void Show()
        {
            Color color = Color;
            preview.Background = new SolidColorBrush(color);
            hex.Text = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
    }
}
