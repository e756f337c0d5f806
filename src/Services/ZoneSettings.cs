namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// Setările unei zone (ISettingsManager).
/// </summary>
public class ZoneSettings
{
}
