/*
 * Message handler that stamps the stored license token and app code onto each outgoing request
 * that passes through it. The token file is read on every send, so a token written or deleted
 * through LicenseStorage applies to the next request without rebuilding the client.
 */
using System.Net.Http;
using System.Net.Http.Headers;
namespace ProductionZoneTemplatesApp.Data.Licensing
{
    public sealed class LicenseHeadersHandler : DelegatingHandler
    {
        private readonly string _appCode;
        private readonly string _appName;

        public LicenseHeadersHandler(string appCode, string appName)
        {
            _appCode = string.IsNullOrWhiteSpace(appCode) ? throw new ArgumentException("appCode required", nameof(appCode)) : appCode;
            _appName = string.IsNullOrWhiteSpace(appName) ? throw new ArgumentException("appName required", nameof(appName)) : appName;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = LicenseStorage.ReadToken(_appName);
            // With no stored token the request passes through unchanged. Removing the headers
            // first makes these values replace any set by the caller rather than add a second
            // value.
            if (!string.IsNullOrWhiteSpace(token))
            {
                request.Headers.Remove("X-APP-CODE");
                request.Headers.Remove("X-LICENSE-TOKEN");

                request.Headers.TryAddWithoutValidation("X-APP-CODE", _appCode);
                request.Headers.TryAddWithoutValidation("X-LICENSE-TOKEN", token);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
