using System;
using System.Threading.Tasks;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data.Interfaces;

/// <summary>
/// Interface pentru serviciul de licențiere
/// </summary>
public interface ILicenseService : IDisposable
{
    /// <summary>
    /// Indică dacă licența este validă
    /// </summary>
    bool IsLicenseValid { get; }

    /// <summary>
    /// Indică dacă aplicația este blocată din cauza licenței
    /// </summary>
    bool IsBlocked { get; }

    /// <summary>
    /// Motivul blocării (dacă IsBlocked = true)
    /// </summary>
    string? BlockReason { get; }

    /// <summary>
    /// Numele companiei licențiate
    /// </summary>
    string? CompanyName { get; }

    /// <summary>
    /// Cheia de licență curentă
    /// </summary>
    string? LicenseKey { get; }

    /// <summary>
    /// Ultima verificare
    /// </summary>
    DateTime? LastCheck { get; }

    /// <summary>
    /// Eveniment declanșat când se schimbă starea licenței
    /// </summary>
    event EventHandler<LicenseStatusEventArgs>? LicenseStatusChanged;

    /// <summary>
    /// Eveniment declanșat când aplicația este blocată
    /// </summary>
    event EventHandler<BlockEventArgs>? ApplicationBlocked;

    /// <summary>
    /// Eveniment declanșat la primirea unui avertisment de abonament expirat.
    /// </summary>
    event EventHandler<SubscriptionWarningEventArgs>? SubscriptionWarning;

    /// <summary>
    /// Inițializează serviciul și încarcă licența salvată
    /// </summary>
    Task InitializeAsync();

    /// <summary>
    /// Verifică licența cu serverul
    /// </summary>
    /// <param name="isStartup">true = blochează DOAR pe erori fatale (licență ștearsă/revocată).
    /// false = blochează și pe erori de grace period.</param>
    Task<LicenseCheckResult> VerifyLicenseAsync(bool isStartup = false);

    /// <summary>
    /// Activează o licență nouă
    /// </summary>
    Task<ActivationResult> ActivateLicenseAsync(string licenseKey);

    /// <summary>
    /// Șterge licența locală (dezactivare)
    /// </summary>
    void ClearLicense();
}
