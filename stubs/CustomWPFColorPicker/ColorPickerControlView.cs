// Stand-in for the third-party CustomWPFColorPicker library: its inline colour picker control. It shows the current
// colour and a row of basic colours; "..." opens the full colour dialog. ColorChange is raised when the user picks.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Samples.CustomControls;

namespace CustomWPFColorPicker
{
    /// <summary>
    /// Inline colour picker: <see cref="CurrentColor"/> is the chosen colour, <see cref="ColorChange"/> tells a pick.
    /// </summary>
    public class ColorPickerControlView : UserControl
    {
        private static readonly Color[] basicColors =
        {
            Colors.Black, Colors.White, Colors.Red, Colors.Orange, Colors.Yellow, Colors.Lime,
            Colors.Cyan, Colors.Blue, Colors.Magenta, Colors.Purple, Colors.Gray, Colors.Brown
        };

        private readonly Border current;
        private SolidColorBrush currentColor;

        /// <summary>
        /// Raised when the user picks a colour (not when <see cref="CurrentColor"/> is set by code).
        /// </summary>
        public event EventHandler ColorChange;

        /// <summary>
        /// Builds the control: current colour, basic colours and the button of the full dialog.
        /// </summary>
        public ColorPickerControlView()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            current = new Border { Width = 28, Height = 20, Margin = new Thickness(0, 0, 6, 0), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
            panel.Children.Add(current);
            foreach (Color color in basicColors)
            {
                Color pick = color;
                Button swatch = new Button { Width = 16, Height = 16, Margin = new Thickness(1), Background = new SolidColorBrush(pick), ToolTip = pick.ToString() };
                swatch.Click += delegate { Pick(pick); };
                panel.Children.Add(swatch);
            }
            Button more = new Button { Content = "...", MinWidth = 22, Margin = new Thickness(4, 0, 0, 0) };
            more.Click += delegate
            {
                ColorPickerDialog dialog = new ColorPickerDialog { StartingColor = CurrentColor.Color, Owner = Window.GetWindow(this) };
                if (dialog.ShowDialog() == true)
                {
                    Pick(dialog.SelectedColor);
                }
            };
            panel.Children.Add(more);
            Content = panel;
            CurrentColor = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// The chosen colour.
        /// </summary>
        public SolidColorBrush CurrentColor
        {
            get { return currentColor; }
            set
            {
                currentColor = value ?? new SolidColorBrush(Colors.White);
                current.Background = currentColor;
            }
        }

        private void Pick(Color color)
        {
            CurrentColor = new SolidColorBrush(color);
            EventHandler handler = ColorChange;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
