/*
 * Animates a GridLength, such as a grid row or column size, between the From and To dependency
 * properties. On each clock tick, WPF calls GetCurrentValue with the clock's progress from 0 to 1.
 * The method interpolates linearly between the numeric values of the two lengths. The result
 * always takes the unit of To, star or pixel, so the unit of From is ignored. CreateInstanceCore
 * lets the Freezable machinery make new copies of this timeline.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows;

namespace MediaSourcesTV
{
    public class GridLengthAnimation : AnimationTimeline
    {
        public GridLengthAnimation()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override Type TargetPropertyType
        {
            get
            {
                return typeof(GridLength);
            }
        }

        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

        public GridLength From
        {
            get
            {
                return (GridLength)GetValue(FromProperty);
            }
            set
            {
                SetValue(FromProperty, value);
            }
        }

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        public GridLength To
        {
            get
            {
                return (GridLength)GetValue(ToProperty);
            }
            set
            {
                SetValue(ToProperty, value);
            }
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            // Here we take the current animation progress and feed it into
            // our animation scheme. The animation progress can be seen as a
            // percentage that ranges between 0 (animation start) and 1
            // (animation end). Based on this progress, we can assign
            // current values to our animation.
            
            double originLength = ((GridLength)GetValue(FromProperty)).Value;
            // The origin and destination defaults passed in are not used; only From and To drive
            // the result.
            double destinationLength = ((GridLength)GetValue(ToProperty)).Value;

            // Shrinking case: with From 100, To 40 and progress 0.25, this gives 0.75 * 60 + 40 =
            // 85, moving from 100 toward 40.
            if (originLength > destinationLength)
            {
                return new GridLength((1-animationClock.CurrentProgress.Value) * (originLength - destinationLength) + destinationLength, To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);
            }
            else
            {
                // Growing or equal case: with From 40, To 100 and progress 0.25, this gives 0.25 *
                // 60 + 40 = 55.
                return new GridLength(animationClock.CurrentProgress.Value * (destinationLength - originLength) + originLength, To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);
            }
        }
    }
}
