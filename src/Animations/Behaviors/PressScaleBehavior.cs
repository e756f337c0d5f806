/*
 * Gives press feedback by scaling the element. Setting IsEnabled hooks or unhooks three handlers.
 * A left-button press animates the scale part of MicroInteractions.EnsureTransforms down to 0.95
 * with an ease-in. Releasing the button, or leaving the element while it is still held, animates
 * the scale back to 1.0 with a 300 ms elastic ease.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Button press: quick scale-down on mouse-down, elastic snap-back on mouse-up.
/// </summary>
public static class PressScaleBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(PressScaleBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
            return;

        if ((bool)e.NewValue)
        {
            // The tunnelling Preview events are used so the press is still seen when a child, such
            // as a Button, marks the bubbling mouse-button events as handled.
            fe.PreviewMouseLeftButtonDown += OnMouseDown;
            fe.PreviewMouseLeftButtonUp += OnMouseUp;
            fe.MouseLeave += OnMouseLeaveWhilePressed;
        }
        else
        {
            fe.PreviewMouseLeftButtonDown -= OnMouseDown;
            fe.PreviewMouseLeftButtonUp -= OnMouseUp;
            fe.MouseLeave -= OnMouseLeaveWhilePressed;
        }
    }

    private static void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not FrameworkElement fe)
            return;

        var (_, scale) = MicroInteractions.EnsureTransforms(fe);
        // A target of 0.95 shrinks the element by 5 percent on both axes while the button is held.
        var anim = MicroInteractions.CreateDoubleTo(0.95, MicroInteractions.PressDuration, MicroInteractions.EaseIn);

        scale.BeginAnimation(ScaleTransform.ScaleXProperty, anim);
        scale.BeginAnimation(ScaleTransform.ScaleYProperty, anim.Clone());
    }

    private static void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        AnimateRelease(sender as FrameworkElement);
    }

    /// <summary>
    /// Restores the size when the pointer leaves with the button still down, because the matching
    /// mouse-up would then go elsewhere. An ordinary hover exit with no button pressed does
    /// nothing.
    /// </summary>
    private static void OnMouseLeaveWhilePressed(object sender, MouseEventArgs e)
    {
        if (Mouse.LeftButton == MouseButtonState.Pressed)
            AnimateRelease(sender as FrameworkElement);
    }

    /// <summary>
    /// A null from a failed cast in either caller is ignored.
    /// </summary>
    private static void AnimateRelease(FrameworkElement? fe)
    {
        if (fe is null) return;

        var (_, scale) = MicroInteractions.EnsureTransforms(fe);
        var release = new DoubleAnimation
        {
            To = 1.0,
            Duration = TimeSpan.FromMilliseconds(300),
            EasingFunction = MicroInteractions.ElasticOut
        };

        scale.BeginAnimation(ScaleTransform.ScaleXProperty, release);
        scale.BeginAnimation(ScaleTransform.ScaleYProperty, release.Clone());
    }
}
