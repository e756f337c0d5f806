using System.Windows;
using Serilog;

namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// MessageBox care scrie mesajul în log înainte de a-l afișa.
/// </summary>
public static class LoggedMessageBox
{
    public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image,
        MessageBoxResult defaultResult = MessageBoxResult.None)
    {
        Log.Information("[MessageBox] {Caption}: {Text}", caption, text);
        return MessageBox.Show(text, caption, button, image, defaultResult);
    }
}
