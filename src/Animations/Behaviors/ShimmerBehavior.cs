/*
 * Shows a moving shimmer in a Control's background while IsLoading is true. On true, the current
 * Background is saved in a private attached property and replaced by a horizontal three-stop
 * gradient whose stop offsets animate forever. On false, those animations are stopped and the
 * saved brush is restored, or the local Background is cleared if nothing was saved. Elements that
 * are not Controls are left unchanged either way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Animates a background shimmer for a loading state.
/// </summary>
public static class ShimmerBehavior
{
    public static readonly DependencyProperty IsLoadingProperty =
        DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(ShimmerBehavior), new PropertyMetadata(false, OnIsLoadingChanged));

    public static bool GetIsLoading(DependencyObject obj) => (bool)obj.GetValue(IsLoadingProperty);
    public static void SetIsLoading(DependencyObject obj, bool value) => obj.SetValue(IsLoadingProperty, value);

    /// <summary>
    /// Per-element storage that keeps the background between the start and the end of the loading
    /// state.
    /// </summary>
    private static readonly DependencyProperty OriginalBrushProperty =
        DependencyProperty.RegisterAttached("OriginalBrush", typeof(Brush), typeof(ShimmerBehavior));

    private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
            return;

        bool isLoading = (bool)e.NewValue;

        if (isLoading)
        {
            // Only Control exposes Background here, so other FrameworkElements get no shimmer.
            if (fe is Control control)
            {
                // Save original background
                fe.SetValue(OriginalBrushProperty, control.Background);

                // The gradient runs left to right across the vertical middle. Pad repeats the edge
                // colours outside the stop range as the stops slide past the edges.
                var shimmerBrush = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0.5),
                    EndPoint = new Point(1, 0.5),
                    SpreadMethod = GradientSpreadMethod.Pad
                };
                
                var gs0 = new GradientStop { Color = Color.FromArgb(255, 26, 35, 50), Offset = 0.0 };
                var gs1 = new GradientStop { Color = Color.FromArgb(255, 36, 48, 68), Offset = 0.4 };
                var gs2 = new GradientStop { Color = Color.FromArgb(255, 26, 35, 50), Offset = 0.8 };

                shimmerBrush.GradientStops.Add(gs0);
                shimmerBrush.GradientStops.Add(gs1);
                shimmerBrush.GradientStops.Add(gs2);

                control.Background = shimmerBrush;

                // All three stops move by exactly 1.0 in the same 1500 ms, which keeps them 0.5
                // apart. They begin at -0.5, 0.0 and 0.5 and end at 0.5, 1.0 and 1.5, so the
                // lighter middle stop sweeps from the left edge to the right edge and then
                // restarts.
                var anim = new DoubleAnimation(-0.5, 0.5, TimeSpan.FromMilliseconds(1500))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };
                
                var anim2 = new DoubleAnimation(0.0, 1.0, TimeSpan.FromMilliseconds(1500))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };
                
                var anim3 = new DoubleAnimation(0.5, 1.5, TimeSpan.FromMilliseconds(1500))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };

                gs0.BeginAnimation(GradientStop.OffsetProperty, anim);
                gs1.BeginAnimation(GradientStop.OffsetProperty, anim2);
                gs2.BeginAnimation(GradientStop.OffsetProperty, anim3);
            }
        }
        else
        {
            // Restore original background
            if (fe is Control control)
            {
                // Stop the endless offset animations of the shimmer brush
                if (control.Background is LinearGradientBrush shimmer && !shimmer.IsFrozen)
                    foreach (var gs in shimmer.GradientStops)
                        gs.BeginAnimation(GradientStop.OffsetProperty, null);

                // A missing saved brush leads to ClearValue rather than assigning null, so styled
                // or default backgrounds can apply again.
                var orig = fe.GetValue(OriginalBrushProperty) as Brush;
                if (orig != null)
                    control.Background = orig;
                else
                    control.ClearValue(Control.BackgroundProperty);
            }
        }
    }
}
