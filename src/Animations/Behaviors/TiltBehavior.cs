/*
 * Tilts and slightly enlarges an element toward the cursor, easing each frame instead of
 * animating. Enabling creates a per-element TiltState that holds the skew and scale transforms
 * together with target and current values. The mouse handlers only change the targets: skew from
 * the cursor position, scale 1.02 on enter, and everything reset on leave. A
 * CompositionTarget.Rendering handler moves the current values toward the targets every frame and
 * writes them to the transforms. Loaded and Unloaded attach and detach that frame handler, and
 * disabling removes all handlers and the state.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Skew-based tilt effect that follows mouse position on hover with a slower snap-back.
/// </summary>
public static class TiltBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached(
            "IsEnabled",
            typeof(bool),
            typeof(TiltBehavior),
            new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    /// <summary>
    /// Skew in degrees when the cursor is at an edge of the element; the default is 6.
    /// </summary>
    public static readonly DependencyProperty MaxAngleProperty =
        DependencyProperty.RegisterAttached("MaxAngle", typeof(double), typeof(TiltBehavior), new PropertyMetadata(6d));

    public static double GetMaxAngle(DependencyObject obj) => (double)obj.GetValue(MaxAngleProperty);
    public static void SetMaxAngle(DependencyObject obj, double value) => obj.SetValue(MaxAngleProperty, value);

    private static readonly DependencyProperty TiltStateProperty =
        DependencyProperty.RegisterAttached("TiltState", typeof(TiltState), typeof(TiltBehavior));

    /// <summary>
    /// Per-element mutable state, stored in the private TiltState attached property, that is shared
    /// between the mouse handlers and the frame handler.
    /// </summary>
    private class TiltState
    {
        public double TargetSkewX, TargetSkewY, TargetScale;
        /// <summary>
        /// CurrentScale starts at 1.0 so the first frames do not ease up from 0; the current skews
        /// start at 0.
        /// </summary>
        public double CurrentSkewX, CurrentSkewY, CurrentScale = 1.0;
        public SkewTransform? Skew;
        public ScaleTransform? Scale;
        public bool IsHovering;
        public FrameworkElement? Element;
        /// <summary>
        /// Holds the one delegate instance added to CompositionTarget.Rendering. A newly created
        /// lambda would not match it on removal.
        /// </summary>
        public EventHandler? Render;
    }

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
            return;

        if ((bool)e.NewValue)
        {
            // Ensure transforms are ready
            var (_, scale) = MicroInteractions.EnsureTransforms(fe);
            // Relies on RenderTransform being a TransformGroup that contains a SkewTransform after
            // EnsureTransforms runs. The cast and First() throw otherwise.
            var skew = ((TransformGroup)fe.RenderTransform).Children.OfType<SkewTransform>().First();

            var state = new TiltState
            {
                Skew = skew,
                Scale = scale,
                TargetScale = 1.0,
                Element = fe
            };
            // The lambda captures this state, so each element's frame handler updates only its own
            // transforms.
            state.Render = (s, _) => OnRender(state);
            fe.SetValue(TiltStateProperty, state);

            fe.MouseMove += OnMouseMove;
            fe.MouseEnter += OnMouseEnter;
            fe.MouseLeave += OnMouseLeave;
            fe.Loaded += OnLoaded;
            fe.Unloaded += OnUnloaded;

            // Use composition target rendering for smooth lerping (detached while unloaded)
            CompositionTarget.Rendering += state.Render;
        }
        else if (fe.GetValue(TiltStateProperty) is TiltState state)
        {
            // Removal works only because the same stored delegate that was added is used here.
            CompositionTarget.Rendering -= state.Render;
            fe.MouseMove -= OnMouseMove;
            fe.MouseEnter -= OnMouseEnter;
            fe.MouseLeave -= OnMouseLeave;
            fe.Loaded -= OnLoaded;
            fe.Unloaded -= OnUnloaded;
            fe.ClearValue(TiltStateProperty);
        }
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe && fe.GetValue(TiltStateProperty) is TiltState state)
        {
            // Removing before adding keeps a single subscription. The handler was already added
            // when the behavior was enabled, and the element can load without an unload in
            // between.
            CompositionTarget.Rendering -= state.Render;
            CompositionTarget.Rendering += state.Render;
        }
    }

    private static void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe && fe.GetValue(TiltStateProperty) is TiltState state)
            CompositionTarget.Rendering -= state.Render;
    }

    private static void OnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is FrameworkElement fe && fe.GetValue(TiltStateProperty) is TiltState state)
        {
            state.IsHovering = true;
            // Grows the element by 2 percent while hovered; OnRender eases toward this value.
            state.TargetScale = 1.02;
        }
    }

    private static void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe)
            return;

        if (fe.GetValue(TiltStateProperty) is not TiltState state)
            return;

        var pos = e.GetPosition(fe);
        var maxAngle = GetMaxAngle(fe);
        // Maps the cursor position to the range -1 to 1 across the element. Example: on a
        // 200-pixel-wide element with X=150, (0.75-0.5)*2 gives 0.5, so with MaxAngle 6 the target
        // AngleX is 3 degrees.
        var rotX = (pos.X / fe.ActualWidth - 0.5) * 2;
        var rotY = (pos.Y / fe.ActualHeight - 0.5) * 2;

        state.TargetSkewX = rotX * maxAngle;
        // The vertical term is negated, so a cursor below the centre gives a negative AngleY.
        state.TargetSkewY = -rotY * maxAngle;
    }

    private static void OnMouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is FrameworkElement fe && fe.GetValue(TiltStateProperty) is TiltState state)
        {
            state.IsHovering = false;
            state.TargetSkewX = 0;
            state.TargetSkewY = 0;
            state.TargetScale = 1.0;
        }
    }

    /// <summary>
    /// Runs once per rendered frame for each enabled element. It only writes to the transforms and
    /// never starts animations.
    /// </summary>
    private static void OnRender(TiltState state)
    {
        // Only render while attached and loaded to save CPU
        if (state.Element is null || !state.Element.IsLoaded)
            return;

        // Lerp factor: faster while hovering (0.12), slower back (0.08)
        double lerpFactor = state.IsHovering ? 0.12 : 0.08;

        state.CurrentSkewX = MicroInteractions.Lerp(state.CurrentSkewX, state.TargetSkewX, lerpFactor);
        state.CurrentSkewY = MicroInteractions.Lerp(state.CurrentSkewY, state.TargetSkewY, lerpFactor);
        state.CurrentScale = MicroInteractions.Lerp(state.CurrentScale, state.TargetScale, lerpFactor);

        // Skew and Scale are always set when the state is created, so the null-forgiving operators
        // hold.
        state.Skew!.AngleX = state.CurrentSkewX;
        state.Skew!.AngleY = state.CurrentSkewY;
        state.Scale!.ScaleX = state.CurrentScale;
        state.Scale!.ScaleY = state.CurrentScale;
    }
}
