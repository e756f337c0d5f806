/*
 * Collects an activation token: focus moves to the token box once loaded, OK closes with
 * DialogResult true, and TokenText exposes the typed text.
 */
using System.Windows;

namespace ProductionZoneTemplatesApp;

public partial class LicenseActivationWindow : Window
{
    public LicenseActivationWindow()
    {
        InitializeComponent();
        Loaded += (_, _) => TokenField.Focus();
    }

    public string TokenText => TokenField.Text;

    // Anulează (IsCancel) închide fereastra cu DialogResult = false
    private void OnOkClick(object sender, RoutedEventArgs e) => DialogResult = true;
}
