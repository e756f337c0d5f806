namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// Starea modului offline al aplicației (citită de ZonesRepository).
/// </summary>
public sealed class OfflineModeService
{
    public static OfflineModeService Instance { get; } = new();

    public bool IsOfflineMode { get; set; }
}
