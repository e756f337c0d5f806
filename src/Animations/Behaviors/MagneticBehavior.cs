/*
 * Attracts the element toward the cursor while the mouse moves over it. Setting IsEnabled hooks or
 * unhooks the mouse handlers. Each MouseMove scales the cursor's distance from the element's
 * centre by Strength, clamps it to ±6 pixels, and animates the translate part of the transforms
 * returned by MicroInteractions.EnsureTransforms toward that offset. MouseLeave animates both axes
 * back to 0 with an elastic ease.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Magnetic hover: element drifts subtly toward the mouse cursor, then snaps back elastically on leave.
/// </summary>
public static class MagneticBehavior
{
    /// <summary>
    /// WPF only calls OnIsEnabledChanged when the value actually changes, so setting true twice
    /// does not subscribe the handlers twice.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(MagneticBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    /// <summary>
    /// Multiplier applied to the pixel distance between the cursor and the centre; the default is
    /// 0.2.
    /// </summary>
    public static readonly DependencyProperty StrengthProperty =
        DependencyProperty.RegisterAttached("Strength", typeof(double), typeof(MagneticBehavior), new PropertyMetadata(0.2));

    public static double GetStrength(DependencyObject obj) => (double)obj.GetValue(StrengthProperty);
    public static void SetStrength(DependencyObject obj, double value) => obj.SetValue(StrengthProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only FrameworkElements are handled, because the move handler needs ActualWidth and
        // ActualHeight.
        if (d is not FrameworkElement fe)
            return;

        if ((bool)e.NewValue)
        {
            fe.MouseMove += OnMouseMove;
            fe.MouseLeave += OnMouseLeave;
        }
        else
        {
            fe.MouseMove -= OnMouseMove;
            fe.MouseLeave -= OnMouseLeave;
        }
    }

    private static void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe)
            return;

        var pos = e.GetPosition(fe);
        var centerX = fe.ActualWidth / 2;
        var centerY = fe.ActualHeight / 2;

        var strength = GetStrength(fe);
        // Example: on a 200-pixel-wide element with the cursor at X=110, (110-100)*0.2 gives 2 px;
        // at X=180, (180-100)*0.2 gives 16, which is clamped to 6.
        var offsetX = Math.Clamp((pos.X - centerX) * strength, -6, 6);
        var offsetY = Math.Clamp((pos.Y - centerY) * strength, -6, 6);

        var (translate, _) = MicroInteractions.EnsureTransforms(fe);
        // Each move starts a new animation toward the latest target, replacing the running one, so
        // fast mouse movement is followed smoothly instead of jumping.
        translate.BeginAnimation(TranslateTransform.XProperty,
            MicroInteractions.CreateDoubleTo(offsetX, MicroInteractions.Fast));
        translate.BeginAnimation(TranslateTransform.YProperty,
            MicroInteractions.CreateDoubleTo(offsetY, MicroInteractions.Fast));
    }

    private static void OnMouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe)
            return;

        var (translate, _) = MicroInteractions.EnsureTransforms(fe);
        
        // The same 500 ms elastic settings drive both axes; Y gets a clone so each axis runs its
        // own animation object.
        var snapBack = new DoubleAnimation
        {
            To = 0,
            Duration = TimeSpan.FromMilliseconds(500),
            EasingFunction = MicroInteractions.ElasticOut
        };

        translate.BeginAnimation(TranslateTransform.XProperty, snapBack);
        translate.BeginAnimation(TranslateTransform.YProperty, snapBack.Clone());
    }
}
