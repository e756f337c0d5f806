/*
 * Gates application start on a license token. The stored token is checked first. If it is missing
 * or rejected, an activation dialog asks for one, for up to three rounds. A token that passes is
 * saved through LicenseStorage so the next start succeeds at the first check. Cancelling the
 * dialog or using up all rounds calls Application.Current.Shutdown, and an environment variable
 * can skip the whole check.
 */
using System.Net.Http;
using System.Windows;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data.Licensing
{
    public static class LicenseBootstrap
    {
        // Dev: fallback - bypass licensing for development (standalone mode)
        private static readonly bool _devBypassLicense = Environment.GetEnvironmentVariable("PRODUCTIONZONE_DEV_BYPASS_LICENSE")?.ToLower() == "true";

        public static async Task EnsureActivatedOrShutdownAsync()
        {
            var appCode = AppConfig.AppCode;
            var appName = AppConfig.AppName;

            // DEV: If bypass enabled, skip all licensing checks
            if (_devBypassLicense)
            {
                // Even in bypass mode a non-blank token file is written, so code that reads
                // LicenseStorage, such as LicenseHeadersHandler, finds a token.
                LicenseStorage.WriteToken(appName, "DEV_TOKEN_BYPASS_12345");
                LoggedMessageBox.Show("⚠️ DEV MODE: Licensing bypassed (fake token saved)", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            const int maxAttempts = 3;

            // Each round re-reads the stored token before showing the dialog. An empty entry and a
            // rejected token each use up a round, so three bad entries end in shutdown.
            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                var existing = LicenseStorage.ReadToken(appName);
                if (!string.IsNullOrWhiteSpace(existing))
                {
                    var ok = await CheckTokenAsync(appCode, existing);
                    if (ok.valid)
                        return;
                }

                var win = new LicenseActivationWindow();
                var result = win.ShowDialog();
                // ShowDialog returns bool?; a false or null result shuts down at once, with no
                // further rounds.
                if (result != true)
                {
                    System.Windows.Application.Current.Shutdown();
                    return;
                }

                var entered = win.TokenText?.Trim() ?? "";
                if (string.IsNullOrWhiteSpace(entered))
                {
                    LoggedMessageBox.Show("Token gol.", "Licență", MessageBoxButton.OK, MessageBoxImage.Warning);
                    continue;
                }

                var check = await CheckTokenAsync(appCode, entered);
                if (!check.valid)
                {
                    LoggedMessageBox.Show(check.err ?? "Token invalid.", "Licență", MessageBoxButton.OK, MessageBoxImage.Error);
                    continue;
                }

                // A token is written only after the check accepts it, so rejected entries never
                // replace the stored one.
                LicenseStorage.WriteToken(appName, entered);
                return;
            }

            LoggedMessageBox.Show("Nu s-a putut activa licența.", "Licență", MessageBoxButton.OK, MessageBoxImage.Error);
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Each check builds its own HttpClient with the configured base address and a 10-second
        /// timeout, and disposes it when the check finishes.
        /// </summary>
        private static async Task<(bool valid, DateTimeOffset? expiresAt, string? err)> CheckTokenAsync(string appCode, string token)
        {
            using var http = new HttpClient
            {
                BaseAddress = new Uri(AppConfig.LicenseApiBaseUrl)
            };
http.Timeout = TimeSpan.FromSeconds(10);

            var svc = new LicenseService(http);
            return await svc.CheckAsync(appCode, token, CancellationToken.None);
        }
    }
}
