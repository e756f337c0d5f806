/*
 * Shared easing curves, durations and helpers for WPF micro-animations. The Create methods build
 * Double and Color animations that fall back to a cubic ease-out when no easing is passed.
 * EnsureTransforms and EnsureShadow prepare an element so animations have something to target.
 * They reuse a TransformGroup or DropShadowEffect already on the element and add only what is
 * missing, so repeated calls hand back the same objects instead of stacking new ones.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ProductionZoneTemplatesApp.Animations;

/// <summary>
/// Utility class providing static easing functions and helper methods for animations.
/// </summary>
public static partial class MicroInteractions
{
    // Nova Easing Funktionen
    public static readonly CubicEase EaseOut = new() { EasingMode = EasingMode.EaseOut };
    public static readonly CubicEase EaseIn = new() { EasingMode = EasingMode.EaseIn };
    public static readonly CubicEase EaseInOut = new() { EasingMode = EasingMode.EaseInOut };
    /// <summary>
    /// One oscillation with springiness 5 gives a single overshoot past the target before settling.
    /// </summary>
    public static readonly ElasticEase ElasticOut = new() { EasingMode = EasingMode.EaseOut, Springiness = 5, Oscillations = 1 };
    /// <summary>
    /// Two bounces with bounciness 4 on ease-out make the value hit the end twice before resting.
    /// </summary>
    public static readonly BounceEase BounceOut = new() { EasingMode = EasingMode.EaseOut, Bounces = 2, Bounciness = 4 };

    // Nova Dauern
    public static readonly Duration Fast = new(TimeSpan.FromMilliseconds(150));
    public static readonly Duration Normal = new(TimeSpan.FromMilliseconds(250));
    public static readonly Duration Slow = new(TimeSpan.FromMilliseconds(400));
    /// <summary>
    /// At 80 ms this is shorter than Fast, so press feedback finishes before most other animations.
    /// </summary>
    public static readonly Duration PressDuration = new(TimeSpan.FromMilliseconds(80));

    // ==================== NOVA-LEVEL HELPERS ====================

    /// <summary>
    /// Erstellt eine DoubleAnimation mit EaseOut.
    /// </summary>
    public static DoubleAnimation CreateDouble(double from, double to, Duration duration, IEasingFunction? ease = null) =>
        new(from, to, duration) { EasingFunction = ease ?? EaseOut };

    /// <summary>
    /// From stays unset, so WPF starts the animation at the property's current value, and an
    /// interrupted animation continues without a jump.
    /// </summary>
    public static DoubleAnimation CreateDoubleTo(double to, Duration duration, IEasingFunction? ease = null) =>
        new() { To = to, Duration = duration, EasingFunction = ease ?? EaseOut };

    /// <summary>
    /// Like CreateDoubleTo, this animates from the current colour, so only the target is needed.
    /// </summary>
    public static ColorAnimation CreateColor(Color to, Duration duration, IEasingFunction? ease = null) =>
        new() { To = to, Duration = duration, EasingFunction = ease ?? EaseOut };

    /// <summary>
    /// Stellt sicher, dass Element eine TransformGroup hat (Scale + Translate + Skew).
    /// </summary>
    public static (TranslateTransform translate, ScaleTransform scale) EnsureTransforms(UIElement element)
    {
        // A UIElement that is not a FrameworkElement gets detached transforms; animating them
        // changes nothing on screen.
        if (element is not FrameworkElement fe)
            return (new TranslateTransform(), new ScaleTransform());

        // Versuche vorhandene TransformGroup zu finden (idempotent)
        if (fe.RenderTransform is TransformGroup existing)
        {
            // Reuses the translate and scale already in the group, so repeated calls keep driving
            // the same instances.
            TranslateTransform? translate = FindTransform<TranslateTransform>(existing);
            ScaleTransform? scale = FindTransform<ScaleTransform>(existing);
            // Missing transforms are appended after the group's existing children, so their place
            // in the applied order depends on what was already there.
            if (translate == null)
            {
                translate = new TranslateTransform();
                existing.Children.Add(translate);
            }
            if (scale == null)
            {
                // Starting at scale 1,1 keeps the element's size unchanged until something
                // animates it.
                scale = new ScaleTransform(1, 1);
                existing.Children.Add(scale);
            }
            // Skew optional hinzufügen falls fehlt
            if (FindTransform<SkewTransform>(existing) == null)
            {
                // The skew is added at identity and not returned; callers who want it must look it
                // up in the group.
                existing.Children.Add(new SkewTransform());
            }
            return (translate, scale);
        }

        // Neue TransformGroup anlegen
        TransformGroup group = new();
        TranslateTransform translate2 = new();
        ScaleTransform scale2 = new(1, 1);
        SkewTransform skew = new();
        // Children apply in order, so translation comes before scaling: a translate X of 10 under
        // a scale of 2 shifts the element by 20.
        group.Children.Add(translate2);
        group.Children.Add(scale2);
        group.Children.Add(skew);
        fe.RenderTransform = group;
        // The centred origin makes scaling grow from the middle; it is only set here, so an
        // existing group keeps its own origin.
        fe.RenderTransformOrigin = new Point(0.5, 0.5);
        return (translate2, scale2);
    }

    /// <summary>
    /// Holt oder erstellt einen DropShadowEffect (Nova: sanfte Tiefe bei Hover).
    /// </summary>
    public static DropShadowEffect EnsureShadow(UIElement element, double blurRadius = 10, double opacity = 0.2, Color? color = null)
    {
        if (element is not FrameworkElement fe)
            return new DropShadowEffect();

        // An existing shadow is returned as it is, and the blurRadius, opacity and color arguments
        // are then ignored.
        if (fe.Effect is DropShadowEffect existing)
        {
            // Wenn eingefroren ⇒ klonen & neu setzen (idempotent für weitere Änderungen)
            if (existing.IsFrozen || existing.IsSealed)
            {
                // A frozen or sealed effect can't be changed or animated, so a modifiable clone
                // replaces it on the element.
                DropShadowEffect clone = existing.Clone();
                fe.Effect = clone;
                return clone;
            }
            return existing;
        }

        // A depth of 0 centres the shadow under the element, so it reads as a glow rather than an
        // offset shadow.
        DropShadowEffect shadow = new()
        {
            BlurRadius = blurRadius,
            ShadowDepth = 0, // Nova-Style: keine Verschiebung, sanfte Glüheffekt
            Opacity = opacity,
            Color = color ?? Colors.Black
        };
        fe.Effect = shadow;
        return shadow;
    }

    /// <summary>
    /// Linear interpolation helper (lerp) for smooth target approximations.
    /// </summary>
    public static double Lerp(double current, double target, double factor) => current + (target - current) * factor;
}
