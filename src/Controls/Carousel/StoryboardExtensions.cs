/*
 * Builds DoubleAnimation timelines with durations given in milliseconds and attaches each one to a
 * storyboard, targeting a property path on an element. The first three overloads only add a child
 * to a storyboard the caller owns and never call Begin, so several animations can be grouped and
 * started together. The last two create their own storyboard for each call and start it at once,
 * reporting the end only through the optional Completed handler. A duration of 300, for example,
 * becomes TimeSpan.FromMilliseconds(300), a 0.3 second animation.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

namespace SyviDex.Controls.Carousel
{
    public static class StoryboardExtensions
    {
       /// <summary>
       /// Adds a timeline of any kind exactly as built. SetTarget and SetTargetProperty store the
       /// element and path on the timeline, not on the storyboard.
       /// </summary>
       public static void AddAnimation(this Storyboard storyboard,
           DependencyObject element, Timeline timeline, string propertyPath)
        {
            storyboard.Children.Add(timeline);
            Storyboard.SetTarget(timeline, element);
            Storyboard.SetTargetProperty(timeline, propertyPath);
        }
        /// <summary>
        /// No From is set, so when the storyboard runs the animation starts from the property's
        /// current value and moves to toValue. The easing is set only when one is passed; otherwise
        /// the timeline keeps its default.
        /// </summary>
        public static void AddAnimation(this Storyboard storyboard,
            DependencyObject element, double duration, double toValue, string propertyPath, 
            EasingFunctionBase easingFunction = null)
        {
            var timeline = new DoubleAnimation();
            timeline.To = toValue;
            timeline.Duration = TimeSpan.FromMilliseconds(duration);
            if (easingFunction != null)
                timeline.EasingFunction = easingFunction;
            storyboard.Children.Add(timeline);
            Storyboard.SetTarget(timeline, element);
            Storyboard.SetTargetProperty(timeline, propertyPath);
        }
        /// <summary>
        /// Because From is set, the property jumps to fromValue when the storyboard starts. For
        /// example, fromValue 0, toValue 1 and duration 500 ramps the value from 0 to 1 over half a
        /// second.
        /// </summary>
        public static void AddAnimation(this Storyboard storyboard,
            DependencyObject element, double duration, double fromValue, double toValue, 
            string propertyPath, EasingFunctionBase easingFunction = null)
        {
            var timeline = new DoubleAnimation();
            timeline.From = fromValue;
            timeline.To = toValue;
            timeline.Duration = TimeSpan.FromMilliseconds(duration);
            if (easingFunction != null)
                timeline.EasingFunction = easingFunction;
            storyboard.Children.Add(timeline);
            Storyboard.SetTarget(timeline, element);
            Storyboard.SetTargetProperty(timeline, propertyPath);
        }
        /// <summary>
        /// Starts at once and does not return the storyboard it creates, so the caller cannot stop
        /// it and learns that it ended only through completed.
        /// </summary>
        public static void AddAnimation(this DependencyObject element,string propertyPath, 
            double duration, double toValue, EasingFunctionBase easingFunction=null,
            EventHandler<object> completed = null)
        {
            var timeline = new DoubleAnimation();
            timeline.To = toValue;
            timeline.Duration = TimeSpan.FromMilliseconds(duration);
            if (easingFunction != null)
                timeline.EasingFunction = easingFunction;
            var storyboard = new Storyboard();
            // The handler is attached before Begin is called, so the storyboard's completion is
            // never missed.
            if (completed != null)
                storyboard.Completed +=completed; 
            storyboard.Children.Add(timeline);
            Storyboard.SetTarget(timeline, element);
            Storyboard.SetTargetProperty(timeline, propertyPath);
            storyboard.Begin();
        }
        /// <summary>
        /// startingDuration delays the start through BeginTime. For example, startingDuration 200
        /// and duration 300 ends about 500 ms after Begin, and Completed fires only after that
        /// delayed end.
        /// </summary>
        public static void AddAnimation(this DependencyObject element, string propertyPath,
            double duration,double startingDuration, double toValue, EasingFunctionBase easingFunction = null,
            EventHandler<object> completed = null)
        {
            var timeline = new DoubleAnimation();
            timeline.To = toValue;
            timeline.Duration = TimeSpan.FromMilliseconds(duration);
            if (easingFunction != null)
                timeline.EasingFunction = easingFunction;
            var storyboard = new Storyboard();
            if (completed != null)
                storyboard.Completed += completed;
            storyboard.Children.Add(timeline);
            Storyboard.SetTarget(timeline, element);
            Storyboard.SetTargetProperty(timeline, propertyPath);
            timeline.BeginTime = TimeSpan.FromMilliseconds(startingDuration);
            storyboard.Begin();
        }
    }

    
}
