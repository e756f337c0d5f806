/*
 * Fades an element in or out whenever the attached IsVisible flag changes, animating Opacity with
 * MicroInteractions helpers and switching Visibility at the right end of each fade.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Attached behavior that fades elements in/out based on Visibility changes.
/// Usage: a:FadeVisibilityBehavior.IsVisible="True"
/// </summary>
public static class FadeVisibilityBehavior
{
    public static readonly DependencyProperty IsVisibleProperty =
        DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(FadeVisibilityBehavior),
            new PropertyMetadata(true, OnIsVisibleChanged));

    public static readonly DependencyProperty DurationMsProperty =
        DependencyProperty.RegisterAttached("DurationMs", typeof(double), typeof(FadeVisibilityBehavior),
            new PropertyMetadata(200.0));

    public static bool GetIsVisible(DependencyObject obj) => (bool)obj.GetValue(IsVisibleProperty);
    public static void SetIsVisible(DependencyObject obj, bool value) => obj.SetValue(IsVisibleProperty, value);
    public static double GetDurationMs(DependencyObject obj) => (double)obj.GetValue(DurationMsProperty);
    public static void SetDurationMs(DependencyObject obj, double value) => obj.SetValue(DurationMsProperty, value);

    private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;

        var duration = new Duration(TimeSpan.FromMilliseconds(GetDurationMs(fe)));

        if ((bool)e.NewValue)
        {
            // Made visible first so the fade from 0 to 1 can be seen; the duration defaults to 200
            // ms.
            fe.Visibility = Visibility.Visible;
            fe.BeginAnimation(UIElement.OpacityProperty,
                MicroInteractions.CreateDouble(0, 1, duration));
        }
        else
        {
            var animation = MicroInteractions.CreateDouble(1, 0, duration, MicroInteractions.EaseIn);
            // Collapsing waits until the fade-out finishes; removing the animation afterwards
            // stops the finished animation from holding Opacity at 0, so the property returns to
            // its non-animated value.
            animation.Completed += (_, _) =>
            {
                fe.Visibility = Visibility.Collapsed;
                fe.BeginAnimation(UIElement.OpacityProperty, null);
            };
            fe.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
