/*
 * Adds a soft radial glow that follows the mouse over an element. When IsEnabled turns true, a
 * Loaded handler injects a Rectangle with a radial gradient into the element itself or into the
 * Panel it directly hosts, and caches it in the private Overlay attached property. Mouse enter and
 * leave animate the overlay's opacity up to 1 and back to 0, while OnMouseMove moves the
 * gradient's centre to the cursor. Turning IsEnabled off collapses the cached overlay, and a later
 * load while enabled makes that overlay visible again instead of building a second one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Attached property behavior that creates an interactive spotlight effect responding to mouse position.
/// Usage: a:CursorGlowBehavior.IsEnabled="True"
/// Optional color: a:CursorGlowBehavior.GlowColor="{StaticResource AccentColorValue}"
/// </summary>
public static class CursorGlowBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(CursorGlowBehavior),
            new PropertyMetadata(false, OnIsEnabledChanged));

    /// <summary>
    /// Default glow color; only its RGB is used, because the overlay's centre stop is rebuilt with
    /// alpha 40.
    /// </summary>
    public static readonly DependencyProperty GlowColorProperty =
        DependencyProperty.RegisterAttached("GlowColor", typeof(Color), typeof(CursorGlowBehavior),
            new PropertyMetadata(Color.FromRgb(0x66, 0x7E, 0xEA)));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);
    public static Color GetGlowColor(DependencyObject obj) => (Color)obj.GetValue(GlowColorProperty);
    public static void SetGlowColor(DependencyObject obj, Color value) => obj.SetValue(GlowColorProperty, value);

    // Cache the highlight rectangle per element
    private static readonly DependencyProperty OverlayProperty =
        DependencyProperty.RegisterAttached("Overlay", typeof(Rectangle), typeof(CursorGlowBehavior));

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;

        if ((bool)e.NewValue)
        {
            // Runs on every Loaded event of the element, so it rechecks IsEnabled in case the
            // property was switched off before the element loaded.
            RoutedEventHandler onLoaded = (_, _) =>
            {
                if (!GetIsEnabled(fe)) return;
                // Injected on an earlier load: show it again instead of adding another overlay and handlers
                if (fe.GetValue(OverlayProperty) is Rectangle existing) { existing.Visibility = Visibility.Visible; return; }

                // Get the visual container to inject into. 
                Panel? panel = fe as Panel;
                // Only one level is searched: a Border or ContentControl whose direct child or
                // content is a Panel; any other element gets no glow.
                if (panel == null && fe is Border b && b.Child is Panel child) panel = child;
                if (panel == null && fe is ContentControl cc && cc.Content is Panel p) panel = p;
                if (panel == null) return; // Too complex to safely inject, skip.

                var glowColor = GetGlowColor(fe);

                // Starts invisible and ignores hit testing, so it never blocks clicks on the
                // panel's other children; the centre stop has alpha 40 of 255 and fades to
                // transparent at the edge.
                var overlay = new Rectangle
                {
                    IsHitTestVisible = false,
                    Opacity = 0,
                    Fill = new RadialGradientBrush
                    {
                        GradientOrigin = new Point(0.5, 0.5),
                        Center = new Point(0.5, 0.5),
                        RadiusX = 0.5,
                        RadiusY = 0.5,
                        GradientStops =
                        {
                            new GradientStop(Color.FromArgb(40, glowColor.R, glowColor.G, glowColor.B), 0),
                            new GradientStop(Colors.Transparent, 1)
                        }
                    }
                };

                if (panel is Grid grid)
                {
                    // Spans every row and column so the glow covers the whole Grid; Math.Max keeps
                    // each span at least 1, e.g. 3 rows and no column definitions gives RowSpan 3
                    // and ColumnSpan 1.
                    Grid.SetRowSpan(overlay, Math.Max(1, grid.RowDefinitions.Count));
                    Grid.SetColumnSpan(overlay, Math.Max(1, grid.ColumnDefinitions.Count));
                }

                panel.Children.Add(overlay);
                // Cached before the handlers are attached, since OnMouseMove and the reload check
                // both find the overlay through this property.
                fe.SetValue(OverlayProperty, overlay);

                fe.MouseMove += OnMouseMove;
                fe.MouseEnter += (_, _) => overlay.BeginAnimation(UIElement.OpacityProperty,
                    MicroInteractions.CreateDoubleTo(1, MicroInteractions.Normal));
                fe.MouseLeave += (_, _) => overlay.BeginAnimation(UIElement.OpacityProperty,
                    MicroInteractions.CreateDoubleTo(0, MicroInteractions.Slow));
            };
            fe.Loaded += onLoaded;
            // Enabled after the element has loaded: Loaded won't fire again
            if (fe.IsLoaded) onLoaded(fe, new RoutedEventArgs());
        }
        else if (fe.GetValue(OverlayProperty) is Rectangle overlay)
        {
            overlay.Visibility = Visibility.Collapsed;
        }
    }

    private static void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        if (fe.GetValue(OverlayProperty) is not Rectangle overlay) return;

        if (overlay.Fill is not RadialGradientBrush brush) return;

        var pos = e.GetPosition(fe);
        // Converts the cursor into the brush's relative 0 to 1 space: a point at (50, 25) on a 200
        // by 100 element gives (0.25, 0.25).
        var xPercent = pos.X / fe.ActualWidth;
        var yPercent = pos.Y / fe.ActualHeight;

        brush.GradientOrigin = new Point(xPercent, yPercent);
        brush.Center = new Point(xPercent, yPercent);
    }
}
