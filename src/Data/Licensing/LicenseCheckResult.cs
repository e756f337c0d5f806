namespace ProductionZoneTemplatesApp.Data.Licensing
{
    /// <summary>
    /// Rezultatul verificării unui token de licență (LicenseApiClient).
    /// </summary>
    public sealed record LicenseCheckResult(
        bool Ok,
        string? AppCode,
        string? BoundMachineGuid,
        int DaysLeft,
        string? Error,
        DateTimeOffset? ExpiresAt = null);
}
