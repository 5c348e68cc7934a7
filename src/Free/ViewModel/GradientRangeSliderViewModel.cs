/*
 * Supplies a GradientRangeSlider's view with values derived from the control: the points and arc
 * size that outline a rounded track from SliderRangeWidth and SliderRangeHeight, a linear
 * background gradient built from GradientColors, and solid brushes for the colors at the lower and
 * upper values. Colors are looked up by the integer key 1 + 2 × value. The getters read the
 * control live and cache nothing, so the control must call the matching On…Changed method after
 * each property change to re-raise the affected notifications or rebuild the gradient.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Utilities;

namespace BrateNix.Free.ViewModel
{
    public class GradientRangeSliderViewModel : INotifyPropertyChanged
    {
        // declare fields
        private GradientRangeSlider _ctl;
        private GradientBrush _sliderBackgroundGradientBrush;

        /// <summary>
        /// Half the track height, so each end cap is a semicircle; with height 20 and width 100 the
        /// outline runs from (10,20) by arc to (10,0), along to (90,0), then by arc to (90,20),
        /// with a 10×10 arc size.
        /// </summary>
        public double SliderRangeRoundedCornerRadius { get { return _ctl.SliderRangeHeight / 2d; } }

        public Point FirstArcStartPoint { get { return new Point(SliderRangeRoundedCornerRadius, SliderRangeRoundedCornerRadius * 2d); } }

        public Point FirstArcEndPoint { get { return new Point(SliderRangeRoundedCornerRadius, 0d); } }

        public Point LineEndPoint { get { return new Point(_ctl.SliderRangeWidth - SliderRangeRoundedCornerRadius, 0d); } }

        public Point SecondArcEndPoint { get { return new Point(_ctl.SliderRangeWidth - SliderRangeRoundedCornerRadius, SliderRangeRoundedCornerRadius * 2d); } }

        public Size ArcSize { get { return new Size(SliderRangeRoundedCornerRadius, SliderRangeRoundedCornerRadius); } }

        public GradientBrush SliderBackgroundGradientBrush
        {
            get { return _sliderBackgroundGradientBrush; }
            set
            {
                // Brushes compare by reference, and ResetGradient always builds a new instance, so
                // every rebuild raises the notification.
                if (_sliderBackgroundGradientBrush != value)
                {
                    _sliderBackgroundGradientBrush = value;
                    OnPropertyChanged("SliderBackgroundGradientBrush");
                }
            }
        }

        public SolidColorBrush LowerValueBrush
        {
            get
            {
                // The key is 1 + 2 × LowerValue, rounded by Convert.ToInt32, which rounds halves
                // to even: 2 gives 5, 2.25 gives 5.5 and so 6, and 2.75 gives 6.5 and also 6. An
                // empty map or a missing key yields white.
                if (_ctl.GradientColors.Count == 0 || !_ctl.GradientColors.Keys.Any(k => k == Convert.ToInt32((1d + 2d * _ctl.LowerValue))))
                    return new SolidColorBrush(Colors.White);

                return new SolidColorBrush(_ctl.GradientColors[Convert.ToInt32(1d + 2d * _ctl.LowerValue)]);
            }
        }

        public SolidColorBrush UpperValueBrush
        {
            get
            {
                // Uses the same lookup and white fallback as LowerValueBrush, keyed on UpperValue.
                if (_ctl.GradientColors.Count == 0 || !_ctl.GradientColors.Keys.Any(k => k == Convert.ToInt32((1d + 2d * _ctl.UpperValue))))
                    return new SolidColorBrush(Colors.White);

                return new SolidColorBrush(_ctl.GradientColors[Convert.ToInt32(1d + 2d * _ctl.UpperValue)]);
            }
        }

        public GradientRangeSliderViewModel(GradientRangeSlider ctl)
        {
            _ctl = ctl;

            // set initial values
            OnPropertyChanged("SliderRangeRoundedCornerRadius");
            OnPropertyChanged("ArcSize");
            OnPropertyChanged("FirstArcStartPoint");
            OnPropertyChanged("FirstArcEndPoint");
            OnPropertyChanged("LineEndPoint");
            OnPropertyChanged("SecondArcEndPoint");
            OnPropertyChanged("LowerValueBrush");
            OnPropertyChanged("UpperValueBrush");

            ResetGradient();
        }

        private void ResetGradient()
        {

            // calculate gradient based on min, max, and gradient colors
            GradientBrush brush = null;
            // With no colors at all, the brush has no stops.
            if (_ctl.GradientColors.Keys.Count == 0)
            {
                // return a default gradient
                brush = new LinearGradientBrush();
            }
            else
            {
                // get list of colors for matching keys
                var colors = _ctl.GradientColors.Where(kv => kv.Key >= 1d + 2d * _ctl.Minimum && kv.Key <= 1d + 2d * _ctl.Maximum).OrderBy(kv => kv.Key).Select(kv => kv.Value);
                int colorsCount = colors.Count();

                if (colorsCount == 0)
                {
                    // return a default gradient
                    brush = new LinearGradientBrush();
                }
                else if (colorsCount == 1)
                {
                    // return a gradient with the single color at both stops 0 and 1
                    brush = new LinearGradientBrush(new GradientStopCollection{new GradientStop(colors.First(), 0),
                                                                                new GradientStop(colors.First(), 1)});
                }
                else
                {

                    // create the gradient stops
                    int stopsCount = colorsCount - 2;
                    // The first and last colors pin offsets 0 and 1, and the inner colors are
                    // spread evenly between them, so four colors give stops at 0, 1/3, 2/3 and 1.
                    GradientStopCollection stops = new GradientStopCollection();

                    // add the first gradient stop
                    stops.Add(new GradientStop(colors.First(), 0));

                    // calculate the offset value for subsequent color stops
                    double offset = 1d / (stopsCount + 1);
                    for (int i = 1; i <= stopsCount; i++)
                    {
                        // add a color stop
                        stops.Add(new GradientStop(colors.ElementAt(i), offset * i));
                    }

                    // add the last gradient stop
                    stops.Add(new GradientStop(colors.Last(), 1));

                    // create the gradient
                    brush = new LinearGradientBrush(stops);
                }
            }

            SliderBackgroundGradientBrush = brush;
        }

        public void OnLowerValueChanged()
        {
            OnPropertyChanged("LowerValueBrush");
        }

        public void OnUpperValueChanged()
        {
            OnPropertyChanged("UpperValueBrush");
        }

        public void OnMinimumChanged()
        {
            // Moving either bound changes which keys fall inside the gradient window; the thumb
            // brushes do not depend on the bounds.
            ResetGradient();
        }

        public void OnMaximumChanged()
        {
            ResetGradient();
        }

        public void OnTickFrequencyChanged()
        {
        }

        public void OnSliderRangeWidthChanged()
        {
            // Only these two points use the width.
            OnPropertyChanged("LineEndPoint");
            OnPropertyChanged("SecondArcEndPoint");
        }

        public void OnSliderRangeHeightChanged()
        {
            // Every geometry value depends on the radius, including the width-based points, which
            // subtract it.
            OnPropertyChanged("SliderRangeRoundedCornerRadius");
            OnPropertyChanged("ArcSize");
            OnPropertyChanged("FirstArcStartPoint");
            OnPropertyChanged("FirstArcEndPoint");
            OnPropertyChanged("LineEndPoint");
            OnPropertyChanged("SecondArcEndPoint");
        }

        public void OnGradientColorsChanged()
        {
            // Colors feed both the gradient and the thumb brushes, so both are refreshed.
            ResetGradient();
            OnPropertyChanged("LowerValueBrush");
            OnPropertyChanged("UpperValueBrush");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
