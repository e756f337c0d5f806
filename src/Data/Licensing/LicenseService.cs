/*
 * Asks a remote license endpoint whether an app code and token are valid and returns validity, an
 * optional expiry and an error message. Blank input, transport errors, non-success status codes
 * and unreadable JSON all become a false result with a message instead of an exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace ProductionZoneTemplatesApp.Data.Licensing;

public sealed class LicenseService
{
    private readonly HttpClient _http;

    public LicenseService(HttpClient http)
    {
        _http = http ?? throw new ArgumentNullException(nameof(http));
    }

    public async Task<(bool ok, DateTimeOffset? expiresAt, string? message)> CheckAsync(string appCode, string token, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(appCode)) return (false, null, "appCode required");
        if (string.IsNullOrWhiteSpace(token)) return (false, null, "token required");

        // The path is relative, so the injected HttpClient needs a BaseAddress; without one
        // SendAsync throws and the general catch reports the service as unavailable.
        using var req = new HttpRequestMessage(HttpMethod.Post, "/api/licenses/check");
        // Values are trimmed, and TryAddWithoutValidation skips the header format checks.
        req.Headers.TryAddWithoutValidation("X-APP-CODE", appCode.Trim());
        req.Headers.TryAddWithoutValidation("X-LICENSE-TOKEN", token.Trim());

        HttpResponseMessage resp;
        try
        {
            resp = await _http.SendAsync(req, ct).ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            // Both an HttpClient timeout and cancellation through ct raise TaskCanceledException,
            // so a caller's cancel also comes back as a timeout result.
            return (false, null, $"license service timeout: {ex.Message}");
        }
        catch (Exception ex)
        {
            return (false, null, $"license service unavailable: {ex.GetType().Name} - {ex.Message}");
        }

        if (!resp.IsSuccessStatusCode)
        {
            var raw = await resp.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
            // Any non-success status is reported as invalid, with only the numeric status in the
            // message.
            return (false, null, $"license invalid (status {(int)resp.StatusCode})");
        }

        try
        {
            var content = await resp.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
            using var doc = JsonDocument.Parse(content);

            // Only a JSON true literal counts; a missing property or a string "true" yields false.
            bool ok = doc.RootElement.TryGetProperty("ok", out var okProp) && okProp.ValueKind == JsonValueKind.True;

            DateTimeOffset? exp = null;
            if (doc.RootElement.TryGetProperty("expiresAt", out var expProp) && expProp.ValueKind == JsonValueKind.String)
            {
                // An unparsable expiresAt leaves the expiry null without failing the check.
                if (DateTimeOffset.TryParse(expProp.GetString(), out var dt))
                    exp = dt;
            }

            // The expiry is still returned when the license is invalid.
            if (!ok) return (false, exp, "license invalid");
            return (true, exp, null);
        }
        catch (Exception ex)
        {
            return (false, null, $"Failed to parse response: {ex.Message}");
        }
    }
}
