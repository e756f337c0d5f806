/*
 * Shows a loading overlay in a window while an awaited operation runs and hides it afterwards,
 * whether the operation completes or throws. Both overloads find a Border named "LoadingOverlay"
 * and a TextBlock named "LoadingText" by walking the window's visual tree. When a window lacks
 * either element, the operation still runs, just without an overlay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ProductionZoneTemplatesApp.Data;

/// <summary>
/// Helper pentru afișarea/ascunderea loading overlay-ului în ferestre.
/// </summary>
public static class LoadingHelper
{
    /// <summary>
    /// Rulează o operațiune async cu loading overlay vizibil.
    /// </summary>
    public static async Task<T> WithLoadingAsync<T>(Window owner, string loadingText, Func<Task<T>> operation) where T : class
    {
        var overlay = FindElement<Border>(owner, "LoadingOverlay");
        var textBlock = FindElement<TextBlock>(owner, "LoadingText");
        
        // The overlay is shown only when both elements are found, so it never appears with text
        // left over from an earlier operation.
        if (overlay != null && textBlock != null)
        {
            textBlock.Text = loadingText;
            overlay.Visibility = Visibility.Visible;
        }

        try
        {
            return await operation();
        }
        finally
        {
            // Hiding needs only the overlay. An exception from operation still reaches the caller
            // after this block runs.
            if (overlay != null)
            {
                overlay.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Rulează o operațiune async cu loading overlay vizibil (fără return value).
    /// </summary>
    public static async Task WithLoadingAsync(Window owner, string loadingText, Func<Task> operation)
    {
        var overlay = FindElement<Border>(owner, "LoadingOverlay");
        var textBlock = FindElement<TextBlock>(owner, "LoadingText");
        
        if (overlay != null && textBlock != null)
        {
            textBlock.Text = loadingText;
            overlay.Visibility = Visibility.Visible;
        }

        try
        {
            await operation();
        }
        finally
        {
            if (overlay != null)
            {
                overlay.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Depth-first search that tests each child before descending into it and returns the first
    /// match in that order. For example, a matching Border nested inside an earlier sibling wins
    /// over a matching later direct child. Only the visual tree is walked, so elements not yet
    /// rendered into it, such as before the window has loaded, are not found and null is returned.
    /// </summary>
    private static T? FindElement<T>(DependencyObject? parent, string name) where T : FrameworkElement
    {
        if (parent == null) return null;

        int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childCount; i++)
        {
            var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
            if (child is T fe && fe.Name == name)
                return fe;

            var result = FindElement<T>(child, name);
            if (result != null)
                return result;
        }
        return null;
    }
}
