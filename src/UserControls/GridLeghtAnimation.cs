/*
 * Animates a GridLength from the From value to the To value, so a grid row or column size can be
 * tweened by the WPF animation system. The clock's progress, from 0 to 1, maps linearly onto the
 * two numeric values. The result takes its unit from To: star if To is star, pixel otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BrateNix.UserControls
{
    internal class GridLeghtAnimation : AnimationTimeline
    {
        public static DependencyProperty FromProperty;
        public static DependencyProperty ToProperty;

        /// <summary>
        /// Both properties are registered without metadata, so neither has a default value or a
        /// change callback of its own.
        /// </summary>
        static GridLeghtAnimation()
        {
            FromProperty = DependencyProperty.Register("From", typeof (GridLength), typeof (GridLeghtAnimation));
            ToProperty = DependencyProperty.Register("To", typeof (GridLength), typeof (GridLeghtAnimation));
        }

        /// <summary>
        /// Freezable needs this factory to create the new instance when the timeline is cloned or
        /// frozen.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLeghtAnimation();
        }

        /// <summary>
        /// Limits this timeline to properties of type GridLength.
        /// </summary>
        public override Type TargetPropertyType
        {
            get { return typeof (GridLength); }
        }

        public GridLength From
        {
            get
            {
                return (GridLength) this.GetValue(FromProperty);
            }
            set
            {
                this.SetValue(FromProperty, value);
            }
        }

        public GridLength To
        {
            get
            {
                return (GridLength)this.GetValue(ToProperty);
            }
            set
            {
                this.SetValue(ToProperty, value);
            }
        }

        /// <summary>
        /// The start and end come only from From and To; the two default values passed in are not
        /// read, and From's unit plays no part. Both branches give the same linear value: with from
        /// 100, to 40 and progress 0.25, the first gives 0.75*60+40 = 85 and the second would give
        /// 0.25*(-60)+100 = 85.
        /// </summary>
        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            double from, to;
            GridLength fromLen = (GridLength)this.GetValue(FromProperty);
            from = fromLen.Value;
            GridLength toLen = (GridLength)this.GetValue(ToProperty);
            to = toLen.Value;
            if( from > to)
                return new GridLength((1 - animationClock.CurrentProgress.Value)*(from - to) + to, 
                    To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);
            return new GridLength(animationClock.CurrentProgress.Value * (to - from) + from, 
                To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);  
        }
    }
}
