/*
 * Plays a one-time entrance for a Window's content. Enabling subscribes to ContentRendered. On the
 * first render, the handler unsubscribes itself, makes the window's content transparent and shifts
 * it 18 px down, then animates opacity to 1 and the offset to 0 using MicroInteractions' Normal
 * duration.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Attached behavior that adds a fade+slide entrance animation when a Window is shown.
/// </summary>
public static class WindowEntranceBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(WindowEntranceBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Window window) return;
        if ((bool)e.NewValue)
            window.ContentRendered += OnContentRendered;
        else
            window.ContentRendered -= OnContentRendered;
    }

    private static void OnContentRendered(object? sender, EventArgs e)
    {
        if (sender is not Window window) return;
        // Unsubscribing first makes the entrance run once for each time the behavior is enabled.
        window.ContentRendered -= OnContentRendered;

        // Content that is not a FrameworkElement, such as a plain string, gets no animation.
        if (window.Content is not FrameworkElement fe) return;

        // Set initial state
        fe.Opacity = 0;
        // Replaces any existing RenderTransform on the content with a plain TranslateTransform, so
        // the cast two lines below always succeeds.
        fe.RenderTransform = new TranslateTransform(0, 18);

        var opacityAnim = MicroInteractions.CreateDouble(0, 1, MicroInteractions.Normal);
        // Animates toward 0 from the current 18 px offset.
        var yAnim = MicroInteractions.CreateDoubleTo(0, MicroInteractions.Normal);

        fe.BeginAnimation(UIElement.OpacityProperty, opacityAnim);
        ((TranslateTransform)fe.RenderTransform).BeginAnimation(TranslateTransform.YProperty, yAnim);
    }
}
