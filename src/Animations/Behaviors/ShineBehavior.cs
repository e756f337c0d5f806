/*
 * Sweeps a faint diagonal highlight across a panel on each mouse enter. Enabling defers setup
 * until the element has loaded. It then finds a panel (the element itself, a Border's child, or a
 * ContentControl's content) and adds a non-hit-testable gradient Rectangle to it. It stores that
 * Rectangle in the private ShineRect property and subscribes MouseEnter. Each mouse enter animates
 * the Rectangle's X from -1.5 to +1.5 times the element width. Disabling only collapses the
 * Rectangle, and a later load shows it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Subtle diagonal shine sweeping across the element on hover.
/// </summary>
public static class ShineBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ShineBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    private static readonly DependencyProperty ShineRectProperty =
        DependencyProperty.RegisterAttached("ShineRect", typeof(Rectangle), typeof(ShineBehavior));

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
            return;

        // Disabling hides the Rectangle but leaves it in the panel and stored, so re-enabling can
        // reuse it.
        if ((bool)e.NewValue is false)
        {
            if (fe.GetValue(ShineRectProperty) is Rectangle hidden)
                hidden.Visibility = Visibility.Collapsed;
            return;
        }

        // The lambda captures fe and runs on every Loaded, so it has to cope with later loads and
        // with the behavior having been turned off.
        RoutedEventHandler onLoaded = (_, _) =>
        {
            // The Loaded subscription is never removed, so this check stops a load that happens
            // after disabling from showing or adding the shine.
            if (!GetIsEnabled(fe))
                return;

            // Added on an earlier load: show it again instead of adding another rectangle and handler
            if (fe.GetValue(ShineRectProperty) is Rectangle existing)
            {
                existing.Visibility = Visibility.Visible;
                return;
            }

            // Find the grid/panel to overlay the shine rectangle onto
            Panel? panel = fe as Panel;
            // The search order is the element itself, then a Border's direct child panel, then a
            // ContentControl's content panel.
            if (panel is null)
            {
                if (fe is Border border && border.Child is Panel p)
                    panel = p;
            }
            if (panel is null)
            {
                if (fe is ContentControl cc && cc.Content is Panel p2)
                    panel = p2;
            }
            // Without a panel, nothing is added and MouseEnter is not subscribed, so hovering has
            // no effect.
            if (panel is null) return;

            // IsHitTestVisible is false so the overlay does not block clicks or hover on the
            // content below. The translucent white band sits between offsets 0.35 and 0.65 (alpha
            // 20 of 255), and the band starts shifted 300 px left until the first hover.
            var shine = new Rectangle
            {
                IsHitTestVisible = false,
                Fill = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops =
                    {
                        new GradientStop(Colors.Transparent, 0),
                        new GradientStop(Colors.Transparent, 0.35),
                        new GradientStop(Color.FromArgb(20, 255, 255, 255), 0.45),
                        new GradientStop(Color.FromArgb(20, 255, 255, 255), 0.55),
                        new GradientStop(Colors.Transparent, 0.65),
                        new GradientStop(Colors.Transparent, 1)
                    }
                },
                RenderTransform = new TranslateTransform(-300, 0),
                Opacity = 1
            };

            if (panel is Grid grid)
            {
                // A Grid with no definitions still has one implicit row and column while Count is
                // 0, so Math.Max keeps the span at least 1 and the overlay covers the whole grid.
                Grid.SetRowSpan(shine, Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(shine, Math.Max(1, grid.ColumnDefinitions.Count));
            }

            panel.Children.Add(shine);
            // The stored Rectangle lets later loads find it and return early, so MouseEnter is
            // subscribed only once.
            fe.SetValue(ShineRectProperty, shine);

            fe.MouseEnter += OnMouseEnter;
        };
        fe.Loaded += onLoaded;
        // Enabled after the element has loaded: Loaded won't fire again
        if (fe.IsLoaded)
            onLoaded(fe, new RoutedEventArgs());
    }

    private static void OnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is not FrameworkElement fe)
            return;

        if (fe.GetValue(ShineRectProperty) is not Rectangle shine)
            return;

        if (shine.RenderTransform is not TranslateTransform tt)
            return;

        // Example: on a 200-pixel-wide element the sweep runs from -300 to 300 in 600 ms. Each
        // enter restarts it from the left.
        var anim = new DoubleAnimation
        {
            From = -fe.ActualWidth * 1.5,
            To = fe.ActualWidth * 1.5,
            Duration = TimeSpan.FromMilliseconds(600),
            EasingFunction = MicroInteractions.EaseInOut
        };

        tt.BeginAnimation(TranslateTransform.XProperty, anim);
    }
}
