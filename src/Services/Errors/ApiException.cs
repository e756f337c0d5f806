using System;

namespace ProductionZoneTemplatesApp.Services.Errors
{
    /// <summary>
    /// Typed exception carrying a stable error code so the UI can show consistent
    /// Romanian messages and devs can grep logs by code.
    /// </summary>
    public sealed class ApiException : Exception
    {
        public string Code { get; }
        public string FriendlyMessage { get; }
        public int? HttpStatus { get; }
        public string Url { get; }
        public string RawBody { get; }

        /// <summary>
        /// Message becomes "[Code] FriendlyMessage". HttpStatus is null when no HTTP response
        /// arrived. RawBody is kept whole, unlike the 500-character copy written to the log.
        /// </summary>
        public ApiException(
            string code,
            string friendlyMessage,
            int? httpStatus,
            string url,
            string rawBody,
            Exception? inner = null)
            : base($"[{code}] {friendlyMessage}", inner)
        {
            Code = code;
            FriendlyMessage = friendlyMessage;
            HttpStatus = httpStatus;
            Url = url;
            RawBody = rawBody;
        }
    }
}
