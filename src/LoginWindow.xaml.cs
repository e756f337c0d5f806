/*
 * Handles sign-in at this window: when it loads it probes the platform's config endpoint to decide
 * between online and offline login and starts an employee-list sync without waiting for it. An
 * identifier containing '@' is treated as an owner email and needs a password; any other
 * identifier is an employee username and needs none. A successful login opens MainWindow. An owner
 * result that asks for two-factor switches to the TOTP panel, and that step then finishes with the
 * stored email.
 */
using System.Windows;
using System.Windows.Input;
using ProductionZoneTemplatesApp.Data;
using ProductionZoneTemplatesApp.Services;
using Serilog;

namespace ProductionZoneTemplatesApp;

public partial class LoginWindow : Window
{
    /// <summary>
    /// Set once in OnLoaded. Until the probe finishes it stays false, so a submit made before then
    /// takes the online path.
    /// </summary>
    private bool _isOffline;
    /// <summary>
    /// Email returned with a two-factor request. VerifyTwoFAAsync needs it, and OnBackClick clears
    /// it.
    /// </summary>
    private string? _tempEmail;

    public LoginWindow()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        UsernameOrEmailField.Focus();

        // Check online status
        try
        {
            // The three-second timeout bounds the check. A timeout, network error or non-success
            // status all lead to offline mode.
            using var probe = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(3) };
            // Falls back to a fixed address when ApiHttp.BaseUrl is null.
            var baseUrl = ApiHttp.BaseUrl ?? "https://platform.example/platform-api";
            var resp = await probe.GetAsync($"{baseUrl}/config");
            _isOffline = !resp.IsSuccessStatusCode;
        }
        catch
        {
            _isOffline = true;
        }

        OfflineIndicator.Visibility = _isOffline ? Visibility.Visible : Visibility.Collapsed;

        // Background sync (non-blocking)
        try { _ = AuthService.Instance.SyncEmployeeListAsync(CancellationToken.None); }
        catch { }
    }

    private void OnIdentifierChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        // Only the '@' character decides the login mode. For example, "ana" hides the password
        // inputs and "ana@x" shows them.
        var showPassword = UsernameOrEmailField.Text.Contains('@');
        PasswordLabel.Visibility = showPassword ? Visibility.Visible : Visibility.Collapsed;
        PasswordField.Visibility = showPassword ? Visibility.Visible : Visibility.Collapsed;
    }

    private void OnIdentifierKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter) return;
        // Enter moves to the password when one is required; otherwise it submits at once, as
        // employee logins have no password.
        if (PasswordField.Visibility == Visibility.Visible)
            PasswordField.Focus();
        else
            _ = SubmitAsync();
    }

    private void OnPasswordKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter) _ = SubmitAsync();
    }

    private void OnSubmitClick(object sender, RoutedEventArgs e) => _ = SubmitAsync();

    private async Task SubmitAsync()
    {
        ErrorText.Text = "";
        // The button stays disabled while the login is awaited, so a second submit cannot start.
        // The finally block turns it back on on every path, including the early return for
        // two-factor.
        SubmitButton.IsEnabled = false;

        try
        {
            var identifier = UsernameOrEmailField.Text.Trim();

            LoginResult result;

            if (identifier.Contains('@'))
            {
                // Owner login with email
                var password = PasswordField.Password;
                if (_isOffline)
                {
                    // In offline mode AuthService checks the owner locally, with no network call.
                    var offlineOk = AuthService.Instance.TryOfflineOwnerLogin(identifier, password);
                    result = new LoginResult { Success = offlineOk, ErrorMessage = offlineOk ? null : "Email sau parola incorecta" };
                }
                else
                {
                    result = await AuthService.Instance.LoginOwnerAsync(identifier, password, CancellationToken.None);
                }

                // The return skips HandleResult, so no window opens until the TOTP code is
                // verified.
                if (result.RequiresTwoFactor)
                {
                    _tempEmail = result.TempEmail;
                    ShowTwoFAPanel();
                    return;
                }
            }
            else
            {
                // Employee login with username
                if (_isOffline)
                {
                    // An offline employee login checks only the username.
                    var offlineOk = AuthService.Instance.TryOfflineEmployeeLogin(identifier);
                    result = new LoginResult { Success = offlineOk, ErrorMessage = offlineOk ? null : "Utilizator inexistent sau dezactivat" };
                }
                else
                {
                    result = await AuthService.Instance.LoginEmployeeAsync(identifier, CancellationToken.None);
                }
            }

            HandleResult(result);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "[LoginWindow] Submit failed");
            ErrorText.Text = "Eroare neasteptata. Reincearca.";
        }
        finally
        {
            SubmitButton.IsEnabled = true;
        }
    }

    private void HandleResult(LoginResult result)
    {
        if (result.Success)
        {
            var mainWindow = new MainWindow();
            // The new window becomes the application's main window before this one closes.
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
            Close();
        }
        else
        {
            ErrorText.Text = result.ErrorMessage ?? "Autentificare esuata";
        }
    }

    private void ShowTwoFAPanel()
    {
        MainPanel.Visibility = Visibility.Collapsed;
        TwoFAPanel.Visibility = Visibility.Visible;
        TotpField.Focus();
    }

    private void OnTotpKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter) _ = VerifyTwoFAAsync();
    }

    private void OnVerifyClick(object sender, RoutedEventArgs e) => _ = VerifyTwoFAAsync();

    private async Task VerifyTwoFAAsync()
    {
        TwoFAError.Text = "";

        // Guards against verifying when no two-factor email was stored.
        if (string.IsNullOrEmpty(_tempEmail))
        {
            TwoFAError.Text = "Email lipsa";
            return;
        }

        var totp = TotpField.Text.Trim();
        VerifyButton.IsEnabled = false;

        try
        {
            var result = await AuthService.Instance.Complete2FAAsync(_tempEmail, totp, CancellationToken.None);
            if (result.Success)
                HandleResult(result);
            else
                TwoFAError.Text = result.ErrorMessage ?? "Cod invalid";
        }
        finally
        {
            VerifyButton.IsEnabled = true;
        }
    }

    private void OnBackClick(object sender, RoutedEventArgs e)
    {
        // Resets the two-factor state, so a later attempt starts from an empty code and no stored
        // email.
        TwoFAPanel.Visibility = Visibility.Collapsed;
        MainPanel.Visibility = Visibility.Visible;
        TotpField.Text = "";
        TwoFAError.Text = "";
        _tempEmail = null;
    }
}
