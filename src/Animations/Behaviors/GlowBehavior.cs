/*
 * Adds a colored glow on hover by animating a DropShadowEffect with zero depth. Setting IsEnabled
 * attaches or detaches the mouse enter and leave handlers. Both handlers get their shadow through
 * GetAnimatableShadow, which swaps in a fresh effect when the element's current one is frozen or
 * sealed. Enter grows the blur to 25 and the opacity to 0.6 in the glow color, and leave shrinks
 * them back to 5 and 0.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Attached property behavior that adds a glow effect on hover.
/// Usage: a:GlowBehavior.IsEnabled="True" a:GlowBehavior.GlowColor="#66FFFFFF"
/// </summary>
public static class GlowBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(GlowBehavior),
            new PropertyMetadata(false, OnIsEnabledChanged));

    public static readonly DependencyProperty GlowColorProperty =
        DependencyProperty.RegisterAttached("GlowColor", typeof(Color), typeof(GlowBehavior),
            new PropertyMetadata(Color.FromRgb(0x66, 0x7E, 0xEA)));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);
    public static Color GetGlowColor(DependencyObject obj) => (Color)obj.GetValue(GlowColorProperty);
    public static void SetGlowColor(DependencyObject obj, Color value) => obj.SetValue(GlowColorProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;

        if ((bool)e.NewValue)
        {
            fe.MouseEnter += OnEnter;
            fe.MouseLeave += OnLeave;
        }
        else
        {
            fe.MouseEnter -= OnEnter;
            fe.MouseLeave -= OnLeave;
        }
    }

    /// <summary>
    /// Takes the element's shadow from MicroInteractions.EnsureShadow and checks it: a frozen or
    /// sealed effect cannot be animated, so a new effect with the same settings replaces it on the
    /// element, using black when no color is given.
    /// </summary>
    private static DropShadowEffect GetAnimatableShadow(FrameworkElement fe, double blurRadius = 5, double opacity = 0, Color? color = null)
    {
        var shadow = MicroInteractions.EnsureShadow(fe, blurRadius, opacity, color);
        
        // If the shadow was frozen by a style, we replace it with an animatable one.
        if (shadow.IsFrozen || shadow.IsSealed)
        {
            shadow = new DropShadowEffect 
            { 
                BlurRadius = blurRadius, 
                ShadowDepth = 0, 
                Opacity = opacity,
                Color = color ?? Colors.Black
            };
            fe.Effect = shadow;
        }
        return shadow;
    }

    private static void OnEnter(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        
        // Any InvalidOperationException raised while getting or animating the shadow is swallowed,
        // so this hover gets no glow instead of the error propagating.
        try
        {
            var glowColor = GetGlowColor(fe);
            // Passes the glow color so that a replacement shadow already has it; the color
            // animation below still moves a shadow that existed before toward that color.
            var shadow = GetAnimatableShadow(fe, 5, 0, glowColor);

            shadow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                MicroInteractions.CreateDoubleTo(25, MicroInteractions.Normal));
            shadow.BeginAnimation(DropShadowEffect.OpacityProperty,
                MicroInteractions.CreateDoubleTo(0.6, MicroInteractions.Normal));
            shadow.BeginAnimation(DropShadowEffect.ColorProperty,
                MicroInteractions.CreateColor(glowColor, MicroInteractions.Normal));
        }
        catch (InvalidOperationException) { }
    }

    private static void OnLeave(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        
        try
        {
            // No color is passed, so a replacement shadow made here is black; the color is not
            // animated back, but at opacity 0 it does not show.
            var shadow = GetAnimatableShadow(fe, 5, 0);

            shadow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                MicroInteractions.CreateDoubleTo(5, MicroInteractions.Slow));
            shadow.BeginAnimation(DropShadowEffect.OpacityProperty,
                MicroInteractions.CreateDoubleTo(0, MicroInteractions.Slow));
        }
        catch (InvalidOperationException) { }
    }
}
