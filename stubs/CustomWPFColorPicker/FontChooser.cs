// Stand-in for the third-party WPF font dialog (FontDialogWPF.FontChooser): a modal window in which the user picks a
// font family, size, style and weight; the Selected... properties are set before ShowDialog() and read after true.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FontDialogWPF
{
    /// <summary>
    /// Font chooser window.
    /// </summary>
    public class FontChooser : Window
    {
        private static readonly double[] sizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
        private static readonly Dictionary<string, FontStyle> styles = new Dictionary<string, FontStyle>
        {
            { "Normal", FontStyles.Normal }, { "Italic", FontStyles.Italic }, { "Oblique", FontStyles.Oblique }
        };
        private static readonly Dictionary<string, FontWeight> weights = new Dictionary<string, FontWeight>
        {
            { "Thin", FontWeights.Thin }, { "Extra Light", FontWeights.ExtraLight }, { "Light", FontWeights.Light },
            { "Normal", FontWeights.Normal }, { "Medium", FontWeights.Medium }, { "Semi Bold", FontWeights.SemiBold },
            { "Bold", FontWeights.Bold }, { "Extra Bold", FontWeights.ExtraBold }, { "Black", FontWeights.Black }
        };

        private readonly ListBox familyList;
        private readonly ComboBox sizeBox;
        private readonly ComboBox styleBox;
        private readonly ComboBox weightBox;
        private readonly TextBlock preview;
        private FontFamily selectedFamily;
        private double selectedSize;

        /// <summary>
        /// Builds the window with the installed font families.
        /// </summary>
        public FontChooser()
        {
            Title = "Font";
            Width = 460;
            Height = 380;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            familyList = new ListBox { ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList(), DisplayMemberPath = "Source" };
            sizeBox = new ComboBox { IsEditable = true, ItemsSource = sizes, Margin = new Thickness(0, 0, 0, 6) };
            styleBox = new ComboBox { ItemsSource = styles.Keys.ToList(), Margin = new Thickness(0, 0, 0, 6) };
            weightBox = new ComboBox { ItemsSource = weights.Keys.ToList(), Margin = new Thickness(0, 0, 0, 6) };
            preview = new TextBlock { Text = "AaBbYyZz 0123", Margin = new Thickness(6), TextTrimming = TextTrimming.CharacterEllipsis };

            familyList.SelectionChanged += delegate { ShowPreview(); };
            sizeBox.SelectionChanged += delegate { ShowPreview(); };
            sizeBox.LostFocus += delegate { ShowPreview(); };
            styleBox.SelectionChanged += delegate { ShowPreview(); };
            weightBox.SelectionChanged += delegate { ShowPreview(); };

            StackPanel options = new StackPanel { Width = 140, Margin = new Thickness(6, 0, 0, 0) };
            options.Children.Add(new TextBlock { Text = "Size" });
            options.Children.Add(sizeBox);
            options.Children.Add(new TextBlock { Text = "Style" });
            options.Children.Add(styleBox);
            options.Children.Add(new TextBlock { Text = "Weight" });
            options.Children.Add(weightBox);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = "OK", MinWidth = 70, IsDefault = true, Margin = new Thickness(0, 0, 6, 0) };
            ok.Click += delegate { DialogResult = true; };
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", MinWidth = 70, IsCancel = true });

            DockPanel root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            Border previewBorder = new Border { Child = preview, Height = 60, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(0, 6, 0, 6) };
            DockPanel.SetDock(previewBorder, Dock.Bottom);
            root.Children.Add(previewBorder);
            DockPanel.SetDock(options, Dock.Right);
            root.Children.Add(options);
            root.Children.Add(familyList);
            Content = root;

            SelectedFontFamily = new FontFamily("Segoe UI");
            SelectedFontSize = 12;
            SelectedFontStyle = FontStyles.Normal;
            SelectedFontWeight = FontWeights.Normal;
        }

        /// <summary>
        /// The chosen font family.
        /// </summary>
        public FontFamily SelectedFontFamily
        {
            get { return familyList.SelectedItem as FontFamily ?? selectedFamily; }
            set
            {
                selectedFamily = value;
                familyList.SelectedItem = value == null ? null
                    : ((List<FontFamily>)familyList.ItemsSource).FirstOrDefault(f => string.Equals(f.Source, value.Source, System.StringComparison.OrdinalIgnoreCase));
                if (familyList.SelectedItem != null)
                {
                    familyList.ScrollIntoView(familyList.SelectedItem);
                }
                ShowPreview();
            }
        }

        /// <summary>
        /// The chosen size (in WPF units); the size box also takes any number typed in.
        /// </summary>
        public double SelectedFontSize
        {
            get
            {
                double size;
                return double.TryParse(sizeBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out size) && size > 0 ? size : selectedSize;
            }
            set
            {
                selectedSize = value;
                sizeBox.Text = value.ToString(CultureInfo.CurrentCulture);
                ShowPreview();
            }
        }

        /// <summary>
        /// The chosen style (normal, italic, oblique).
        /// </summary>
        public FontStyle SelectedFontStyle
        {
            get { return styleBox.SelectedItem == null ? FontStyles.Normal : styles[(string)styleBox.SelectedItem]; }
            set
            {
                styleBox.SelectedItem = styles.FirstOrDefault(p => p.Value == value).Key ?? "Normal";
                ShowPreview();
            }
        }

        /// <summary>
        /// The chosen weight.
        /// </summary>
        public FontWeight SelectedFontWeight
        {
            get { return weightBox.SelectedItem == null ? FontWeights.Normal : weights[(string)weightBox.SelectedItem]; }
            set
            {
                weightBox.SelectedItem = weights.FirstOrDefault(p => p.Value == value).Key ?? "Normal";
                ShowPreview();
            }
        }

        private void ShowPreview()
        {
            if (SelectedFontFamily != null)
            {
                preview.FontFamily = SelectedFontFamily;
            }
            preview.FontSize = SelectedFontSize > 0 ? SelectedFontSize : 12;
            preview.FontStyle = SelectedFontStyle;
            preview.FontWeight = SelectedFontWeight;
        }
    }
}
