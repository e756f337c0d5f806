namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// Result from license check endpoint
/// </summary>
public class LicenseCheckResult
{
    public bool Success { get; set; }
    /// <summary>
    /// Starts empty rather than null, so it can be shown without a null check.
    /// </summary>
    public string Message { get; set; } = "";
    public bool IsBlocked { get; set; }
    public string? BlockReason { get; set; }
    public string? PackageName { get; set; }
    public string? SubscriptionStatus { get; set; }
    /// <summary>
    /// Nullable so that a missing value stays distinct from zero days.
    /// </summary>
    public int? DaysRemaining { get; set; }
    public bool GracePeriod { get; set; }
    /// <summary>
    /// Defaults to 0 when unset, so read it only together with GracePeriod.
    /// </summary>
    public int GraceDaysRemaining { get; set; }
}

/// <summary>
/// Result from activation endpoint
/// </summary>
public class ActivationResult
{
    public bool Success { get; set; }
    public string CompanyName { get; set; } = "";
    public string Message { get; set; } = "";
}

/// <summary>
/// Argumentele evenimentului ILicenseService.LicenseStatusChanged
/// </summary>
public class LicenseStatusEventArgs : EventArgs
{
}

/// <summary>
/// Argumentele evenimentului ILicenseService.ApplicationBlocked
/// </summary>
public class BlockEventArgs : EventArgs
{
}
