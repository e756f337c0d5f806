/*
 * Sends one license check to a configured URL and turns every outcome, including transport and
 * parse failures, into a LicenseCheckResult instead of an exception. The app code, token and
 * machine GUID travel in request headers with an empty JSON object as the body. The response is
 * read as text and then judged by its status code and the JSON "ok" flag. Optional fields are
 * accepted in either camelCase or snake_case.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace ProductionZoneTemplatesApp.Data.Licensing
{
    public sealed class LicenseApiClient
    {
        private readonly HttpClient _http;
        private readonly string _checkUrl;

        /// <summary>
        /// Both arguments are checked here so CheckAsync can use them without null tests; a blank
        /// or whitespace URL throws ArgumentException.
        /// </summary>
        public LicenseApiClient(HttpClient http, string checkUrl)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _checkUrl = string.IsNullOrWhiteSpace(checkUrl) ? throw new ArgumentException("checkUrl is required", nameof(checkUrl)) : checkUrl;
        }

        public async Task<LicenseCheckResult> CheckAsync(string appCode, string token, string machineGuid, CancellationToken ct)
        {
            using var req = new HttpRequestMessage(HttpMethod.Post, _checkUrl);
            req.Headers.TryAddWithoutValidation("X-APP-CODE", appCode);
            req.Headers.TryAddWithoutValidation("X-LICENSE-TOKEN", token);
            req.Headers.TryAddWithoutValidation("X-MACHINE-GUID", machineGuid);

            // The body is always "{}"; the server receives the request data only through the three
            // headers above.
            req.Content = new StringContent("{}", Encoding.UTF8, "application/json");

            try
            {
                using var resp = await _http.SendAsync(req, ct).ConfigureAwait(false);
                var respText = await resp.Content.ReadAsStringAsync(ct).ConfigureAwait(false);

                // For a non-2xx status the raw body text becomes the error message, with a default
                // text used when the body is blank.
                if (!resp.IsSuccessStatusCode)
                    return new LicenseCheckResult(false, null, null, 0, string.IsNullOrWhiteSpace(respText) ? "License invalid." : respText);

                if (string.IsNullOrWhiteSpace(respText))
                    return new LicenseCheckResult(false, null, null, 0, "Empty response.");

                using var doc = JsonDocument.Parse(respText);
                var root = doc.RootElement;

                // Only the JSON literal true passes; "ok": "true", "ok": 1 or a missing property
                // all take the failure branch.
                if (!(root.TryGetProperty("ok", out var okEl) && okEl.ValueKind == JsonValueKind.True))
                {
                    var err = root.TryGetProperty("error", out var e) ? e.GetString() : "License invalid.";
                    return new LicenseCheckResult(false, null, null, 0, err);
                }

                // Support both camelCase and snake_case
                string? appCodeResp =
                    root.TryGetProperty("appCode", out var a1) ? a1.GetString() :
                    (root.TryGetProperty("app_code", out var a2) ? a2.GetString() : null);

                string? boundResp =
                    root.TryGetProperty("boundMachineGuid", out var b1) ? b1.GetString() :
                    (root.TryGetProperty("bound_machine_guid", out var b2) ? b2.GetString() : null);

                // The camelCase field is tried first and snake_case only if it is missing or not
                // an Int32; for example {"daysLeft": 2.5, "days_left": 3} yields 3, and with
                // neither field present the value stays 0.
                int daysLeftResp = 0;
                if (root.TryGetProperty("daysLeft", out var d1) && d1.TryGetInt32(out var dd1)) daysLeftResp = dd1;
                else if (root.TryGetProperty("days_left", out var d2) && d2.TryGetInt32(out var dd2)) daysLeftResp = dd2;

                // Each field must be a JSON string that DateTimeOffset.TryParse accepts under the
                // current culture; otherwise expiresAt stays null.
                DateTimeOffset? expiresAt = null;
                if (root.TryGetProperty("expiresAt", out var ex1) && ex1.ValueKind == JsonValueKind.String &&
                    DateTimeOffset.TryParse(ex1.GetString(), out var dto1)) expiresAt = dto1;
                else if (root.TryGetProperty("expires_at", out var ex2) && ex2.ValueKind == JsonValueKind.String &&
                         DateTimeOffset.TryParse(ex2.GetString(), out var dto2)) expiresAt = dto2;

                return new LicenseCheckResult(true, appCodeResp, boundResp, daysLeftResp, null, expiresAt);
            }
            catch (Exception ex)
            {
                // Any exception from sending, reading or parsing lands here and becomes an invalid
                // result carrying the exception message, so callers never see it thrown. This
                // includes cancellation through ct and an HttpClient timeout.
                return new LicenseCheckResult(false, null, null, 0, $"License service unavailable: {ex.Message}");
            }
        }
    }
}
