/*
 * Defines a ToggleButton with extra dependency properties for borders, glow and highlight, which
 * its theme templates can bind to, plus three one-way value converters. The static constructor
 * registers the properties and sets the default style key to SSButton, so WPF applies a theme
 * style made for this type. Setting HighlightStyle swaps the button's whole Style for a resource
 * keyed by the button type and the enum name. The converters turn a brightness byte into
 * translucent white, a brush into its color with a new alpha, and a corner radius into one with
 * square bottom corners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;

namespace BrateNix
{
    public class SSButton : ToggleButton
    {
        /// <summary>
        /// Shares Border's CornerRadius property instead of registering a new one, so it keeps
        /// Border's metadata and default.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty OuterBorderBrushProperty;
        public static readonly DependencyProperty OuterBorderThicknessProperty;
        public static readonly DependencyProperty InnerBorderBrushProperty;
        public static readonly DependencyProperty InnerBorderThicknessProperty;
        public static readonly DependencyProperty GlowColorProperty;
        public static readonly DependencyProperty HighlightAppearanceProperty;
        public static readonly DependencyProperty HighlightMarginProperty;
        public static readonly DependencyProperty HighlightBrightnessProperty;
        public static readonly DependencyProperty HighlightStyleProperty;

        public Brush GlowColor {
            // The property is declared as Brush but registered as SolidColorBrush, so only solid
            // brushes can be stored in it.
            get { return (SolidColorBrush) GetValue(GlowColorProperty); }
            set { SetValue(GlowColorProperty, value); }
        }

        public CornerRadius CornerRadius {
            get { return (CornerRadius) GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush OuterBorderBrush {
            get { return (Brush) GetValue(OuterBorderBrushProperty); }
            set { SetValue(OuterBorderBrushProperty, value); }
        }

        public Thickness OuterBorderThickness {
            get { return (Thickness) GetValue(OuterBorderThicknessProperty); }
            set { SetValue(OuterBorderThicknessProperty, value); }
        }

        public Brush InnerBorderBrush {
            get { return (Brush) GetValue(InnerBorderBrushProperty); }
            set { SetValue(InnerBorderBrushProperty, value); }
        }

        public Thickness InnerBorderThickness {
            get { return (Thickness) GetValue(InnerBorderThicknessProperty); }
            set { SetValue(InnerBorderThicknessProperty, value); }
        }

        public ControlTemplate HighlightAppearance {
            get { return (ControlTemplate) GetValue(HighlightAppearanceProperty); }
            set { SetValue(HighlightAppearanceProperty, value); }
        }

        public Thickness HighlightMargin {
            get { return (Thickness) GetValue(HighlightMarginProperty); }
            set { SetValue(HighlightMarginProperty, value); }
        }

        /// <summary>
        /// A byte from 0 to 255, the same input BrightnessToColorConverter turns into an alpha
        /// value.
        /// </summary>
        public byte HighlightBrightness {
            get { return (byte) GetValue(HighlightBrightnessProperty); }
            set { SetValue(HighlightBrightnessProperty, value); }
        }

        public Highlight HighlightStyle {
            get { return (Highlight) GetValue(HighlightStyleProperty); }
            set { SetValue(HighlightStyleProperty, value); }
        }

        /// <summary>
        /// The properties are registered without default values, so apart from CornerRadius they
        /// start as null or their type's default: zero thickness, brightness 0, and the Highlight
        /// value equal to 0.
        /// </summary>
        static SSButton() {
            CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(SSButton));
            OuterBorderBrushProperty = DependencyProperty.Register("OuterBorderBrush", typeof(Brush), typeof(SSButton));
            OuterBorderThicknessProperty = DependencyProperty.Register("OuterBorderThickness", typeof(Thickness), typeof(SSButton));
            InnerBorderBrushProperty = DependencyProperty.Register("InnerBorderBrush", typeof(Brush), typeof(SSButton));
            InnerBorderThicknessProperty = DependencyProperty.Register("InnerBorderThickness", typeof(Thickness), typeof(SSButton));
            GlowColorProperty = DependencyProperty.Register("GlowColor", typeof(SolidColorBrush), typeof(SSButton));
            HighlightAppearanceProperty = DependencyProperty.Register("HighlightAppearance", typeof(ControlTemplate), typeof(SSButton));
            HighlightMarginProperty = DependencyProperty.Register("HighlightMargin", typeof(Thickness), typeof(SSButton));
            HighlightBrightnessProperty = DependencyProperty.Register("HighlightBrightness", typeof(byte), typeof(SSButton));
            // Only this property has a change callback. It runs only when HighlightStyle is set to
            // a different value, so the default never triggers a style swap.
            HighlightStyleProperty = DependencyProperty.Register("HighlightStyle", typeof(Highlight), typeof(SSButton),
                    new FrameworkPropertyMetadata(OnHighlightStyleChanged));
            FrameworkPropertyMetadata frameworkMetaData = new FrameworkPropertyMetadata(typeof(SSButton));
            // Overriding DefaultStyleKey makes WPF look up a theme style keyed by typeof(SSButton)
            // rather than ToggleButton's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SSButton), frameworkMetaData);
        }

        static void OnHighlightStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            SSButton button = (SSButton) d;
            Highlight highlight = (Highlight) e.NewValue;
            // The key uses the runtime type and the enum name, so a subclass needs its own keyed
            // styles. TryFindResource returns null when no such resource exists, and that null is
            // assigned to Style.
            button.Style = (Style) button.TryFindResource(new ComponentResourceKey(button.GetType(), highlight.ToString()));
        }
    }
    
    /// <summary>
    /// Maps a brightness byte to white with that alpha; for example, 128 gives #80FFFFFF. The value
    /// must be a boxed byte, or the unboxing cast throws.
    /// </summary>
    public class BrightnessToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte brightness = (byte)value;
            return Color.FromArgb(brightness, 255, 255, 255);
        }

        /// <summary>
        /// All three converters are one-way, and converting back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the brush's color with its alpha replaced by the parameter parsed as a byte. For
    /// example, parameter "64" on a red brush gives #40FF0000. Because Color is a struct, the brush
    /// itself is unchanged. A null value gives opaque black.
    /// </summary>
    public class ColorToAlphaColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush button = (SolidColorBrush)value;
            if (button != null)
            {
                Color c = button.Color;
                // The parameter must parse as 0 to 255, or byte.Parse throws.
                c.A = byte.Parse(parameter.ToString());
                return c;
            }
            return Colors.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Keeps the top corners and zeroes the bottom ones. For example, a uniform radius of 4 becomes
    /// 4,4,0,0. The bound source is unchanged because CornerRadius is a struct.
    /// </summary>
    public class HighlightCornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CornerRadius cornerRadius = (CornerRadius)value;
            cornerRadius.BottomLeft = 0;
            cornerRadius.BottomRight = 0;
            return cornerRadius;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
