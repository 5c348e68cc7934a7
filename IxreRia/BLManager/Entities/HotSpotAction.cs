using System.Windows;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Base of the GUI's tree and hotspot items: caption, tooltip, font and colours as dependency properties, so that
    /// the views bound to them follow changes.
    /// </summary>
    public class HotSpotAction : DependencyObject
    {
        /// <summary>Backs <see cref="BackgroundColor"/>.</summary>
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(System.Drawing.Color), typeof(HotSpotAction), new PropertyMetadata(System.Drawing.Color.Transparent));

        /// <summary>Backs <see cref="Caption"/>.</summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(HotSpotAction), new PropertyMetadata(string.Empty));

        /// <summary>Backs <see cref="ForegroundColor"/>.</summary>
        public static readonly DependencyProperty ForegroundColorProperty = DependencyProperty.Register("ForegroundColor", typeof(System.Drawing.Color), typeof(HotSpotAction), new PropertyMetadata(System.Drawing.Color.WhiteSmoke));

        /// <summary>Backs <see cref="MyFontFamily"/>.</summary>
        public static readonly DependencyProperty MyFontFamilyProperty = DependencyProperty.Register("MyFontFamily", typeof(System.Windows.Media.FontFamily), typeof(HotSpotAction), new PropertyMetadata(null));

        /// <summary>Backs <see cref="MyFontSize"/>.</summary>
        public static readonly DependencyProperty MyFontSizeProperty = DependencyProperty.Register("MyFontSize", typeof(double), typeof(HotSpotAction), new PropertyMetadata(12.0));

        /// <summary>Backs <see cref="MyFontStyle"/>.</summary>
        public static readonly DependencyProperty MyFontStyleProperty = DependencyProperty.Register("MyFontStyle", typeof(FontStyle), typeof(HotSpotAction), new PropertyMetadata(FontStyles.Normal));

        /// <summary>Backs <see cref="MyFontWeight"/>.</summary>
        public static readonly DependencyProperty MyFontWeightProperty = DependencyProperty.Register("MyFontWeight", typeof(FontWeight), typeof(HotSpotAction), new PropertyMetadata(FontWeights.Normal));

        /// <summary>Backs <see cref="MyTooltip"/>.</summary>
        public static readonly DependencyProperty MyTooltipProperty = DependencyProperty.Register("MyTooltip", typeof(string), typeof(HotSpotAction), new PropertyMetadata(null));

        /// <summary>
        /// Background colour of the item.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return (System.Drawing.Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        /// <summary>
        /// Text of the item.
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Text colour of the item.
        /// </summary>
        public System.Drawing.Color ForegroundColor
        {
            get { return (System.Drawing.Color)GetValue(ForegroundColorProperty); }
            set { SetValue(ForegroundColorProperty, value); }
        }

        /// <summary>
        /// Font of the item.
        /// </summary>
        public System.Windows.Media.FontFamily MyFontFamily
        {
            get { return (System.Windows.Media.FontFamily)GetValue(MyFontFamilyProperty); }
            set { SetValue(MyFontFamilyProperty, value); }
        }

        /// <summary>
        /// Font size of the item.
        /// </summary>
        public double MyFontSize
        {
            get { return (double)GetValue(MyFontSizeProperty); }
            set { SetValue(MyFontSizeProperty, value); }
        }

        /// <summary>
        /// Font style of the item.
        /// </summary>
        public FontStyle MyFontStyle
        {
            get { return (FontStyle)GetValue(MyFontStyleProperty); }
            set { SetValue(MyFontStyleProperty, value); }
        }

        /// <summary>
        /// Font weight of the item.
        /// </summary>
        public FontWeight MyFontWeight
        {
            get { return (FontWeight)GetValue(MyFontWeightProperty); }
            set { SetValue(MyFontWeightProperty, value); }
        }

        /// <summary>
        /// Tooltip of the item.
        /// </summary>
        public string MyTooltip
        {
            get { return (string)GetValue(MyTooltipProperty); }
            set { SetValue(MyTooltipProperty, value); }
        }
    }
}
