using System.Windows.Media;

namespace ProductionZoneTemplatesApp.Animations;

public static partial class MicroInteractions
{
    /// <summary>
    /// Primul transform de tip T din grup, altfel null.
    /// </summary>
    public static T? FindTransform<T>(TransformGroup group) where T : Transform =>
        group.Children.OfType<T>().FirstOrDefault();
}
