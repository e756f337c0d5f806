/*
 * Lifts an element on hover by animating the Y of its translate transform and strengthening a
 * zero-depth drop shadow, then springs it back on leave. IsEnabled attaches or detaches the two
 * mouse handlers. The handlers get the shadow from GetAnimatableShadow and the transforms from
 * MicroInteractions.EnsureTransforms. At rest the shadow has blur 10 and opacity 0.2; on hover it
 * has blur 25 and opacity 0.35.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Attached property behavior that applies a hover lift + shadow to any element.
/// Usage: a:HoverLiftBehavior.IsEnabled="True"
/// </summary>
public static class HoverLiftBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(HoverLiftBehavior),
            new PropertyMetadata(false, OnIsEnabledChanged));

    public static readonly DependencyProperty LiftProperty =
        DependencyProperty.RegisterAttached("Lift", typeof(double), typeof(HoverLiftBehavior),
            new PropertyMetadata(-4.0));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);
    public static double GetLift(DependencyObject obj) => (double)obj.GetValue(LiftProperty);
    public static void SetLift(DependencyObject obj, double value) => obj.SetValue(LiftProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;
        
        if ((bool)e.NewValue)
        {
            fe.MouseEnter += OnMouseEnter;
            fe.MouseLeave += OnMouseLeave;
        }
        else
        {
            fe.MouseEnter -= OnMouseEnter;
            fe.MouseLeave -= OnMouseLeave;
        }
    }

    /// <summary>
    /// Uses the resting values, blur 10 and opacity 0.2, so a replacement for a frozen or sealed
    /// shadow matches the state that the leave animation returns to.
    /// </summary>
    private static DropShadowEffect GetAnimatableShadow(FrameworkElement fe)
    {
        var shadow = MicroInteractions.EnsureShadow(fe, 10, 0.2);
        
        // If the shadow was frozen by a style, we replace it with an animatable one.
        if (shadow.IsFrozen || shadow.IsSealed)
        {
            shadow = new DropShadowEffect 
            { 
                BlurRadius = 10, 
                ShadowDepth = 0, 
                Opacity = 0.2,
                Color = Colors.Black
            };
            fe.Effect = shadow;
        }
        return shadow;
    }

    private static void OnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        
        // An InvalidOperationException from the transform or shadow calls is swallowed, so
        // hovering never throws.
        try
        {
            // Lift is read on each enter, so a changed value takes effect on the next hover.
            var lift = GetLift(fe);
            var transforms = MicroInteractions.EnsureTransforms(fe);
            var shadow = GetAnimatableShadow(fe);

            transforms.translate.BeginAnimation(TranslateTransform.YProperty,
                MicroInteractions.CreateDoubleTo(lift, MicroInteractions.Normal));

            shadow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                MicroInteractions.CreateDoubleTo(25, MicroInteractions.Normal));
            shadow.BeginAnimation(DropShadowEffect.OpacityProperty,
                MicroInteractions.CreateDoubleTo(0.35, MicroInteractions.Normal));
        }
        catch (InvalidOperationException) { }
    }

    private static void OnMouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        
        try
        {
            var transforms = MicroInteractions.EnsureTransforms(fe);
            var shadow = GetAnimatableShadow(fe);

            // A springiness of 8 with one oscillation lets the element overshoot its rest position
            // once before it settles at Y 0.
            var elastic = new ElasticEase
            {
                EasingMode = EasingMode.EaseOut,
                Springiness = 8,
                Oscillations = 1
            };

            transforms.translate.BeginAnimation(TranslateTransform.YProperty,
                MicroInteractions.CreateDoubleTo(0, MicroInteractions.Slow, elastic));

            // The shadow returns on the same slow timing as the transform, back to the resting
            // blur and opacity.
            shadow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                MicroInteractions.CreateDoubleTo(10, MicroInteractions.Slow));
            shadow.BeginAnimation(DropShadowEffect.OpacityProperty,
                MicroInteractions.CreateDoubleTo(0.2, MicroInteractions.Slow));
        }
        catch (InvalidOperationException) { }
    }
}
