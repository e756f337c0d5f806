/*
 * Reveals the items of an ItemsControl one after another. Enabling subscribes to the container
 * generator's StatusChanged. Each time generation completes, a pass queued at Loaded priority
 * takes the first containers, up to 20. It hides each one, moves it 20 px down, and fades and
 * slides it into place, with start times staggered by DelayMs per index. Only the change to true
 * attaches anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProductionZoneTemplatesApp.Animations.Behaviors;

/// <summary>
/// Staggers children of an ItemsControl with a fade+slide reveal on load.
/// </summary>
public static class StaggerRevealBehavior
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(StaggerRevealBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

    /// <summary>
    /// Gap in milliseconds between successive items' start times; the default is 80.
    /// </summary>
    public static readonly DependencyProperty DelayMsProperty =
        DependencyProperty.RegisterAttached("DelayMs", typeof(double), typeof(StaggerRevealBehavior), new PropertyMetadata(80d));

    public static double GetDelayMs(DependencyObject obj) => (double)obj.GetValue(DelayMsProperty);
    public static void SetDelayMs(DependencyObject obj, double value) => obj.SetValue(DelayMsProperty, value);

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ItemsControl ic) return;
        if ((bool)e.NewValue)
        {
            // Runs on every status change, so each completed regeneration of containers plays the
            // reveal again.
            ic.ItemContainerGenerator.StatusChanged += (_, _) => OnItemsGenerated(ic);
        }
    }

    private static void OnItemsGenerated(ItemsControl ic)
    {
        // Intermediate statuses such as generation still in progress are ignored.
        if (ic.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            return;

        // Queued at Loaded priority so it runs after pending higher-priority layout work.
        ic.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, () =>
        {
            var delay = GetDelayMs(ic);
            // Example: with the 80 ms delay, the 20th item (index 19) starts at 1520 ms. Items
            // past index 19 are not hidden or animated.
            var count = Math.Min(ic.Items.Count, 20);

            for (int i = 0; i < count; i++)
            {
                // Containers that have not been created, or are not FrameworkElements, are
                // skipped.
                if (ic.ItemContainerGenerator.ContainerFromIndex(i) is not FrameworkElement container)
                    continue;

                // During an animation's BeginTime delay the property shows its base value, so this
                // 0 keeps the item hidden until its turn.
                container.Opacity = 0;
                var (translate, _) = MicroInteractions.EnsureTransforms(container);
                translate.Y = 20;

                // Example: index 3 with an 80 ms delay starts at 240 ms.
                var beginTime = TimeSpan.FromMilliseconds(delay * i);

                var opacityAnim = MicroInteractions.CreateDouble(0, 1, MicroInteractions.Normal);
                opacityAnim.BeginTime = beginTime;

                var yAnim = MicroInteractions.CreateDoubleTo(0, MicroInteractions.Normal);
                yAnim.BeginTime = beginTime;

                container.BeginAnimation(UIElement.OpacityProperty, opacityAnim);
                translate.BeginAnimation(TranslateTransform.YProperty, yAnim);
            }
        });
    }
}
