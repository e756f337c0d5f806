/*
 * Reads config.json from the executable's folder once, when the class is first used, into a
 * string-to-string map, and exposes the API addresses from it next to the fixed application code
 * and name.
 */
using System.IO;
using System.Text.Json;

namespace ProductionZoneTemplatesApp;

/// <summary>
/// Configurația aplicației: codul și numele ei, plus adresele API citite din config.json (lângă executabil).
/// </summary>
public static class AppConfig
{
    public const string AppCode = "PRODUCTIONZONE";
    public const string AppName = "ProductionZoneTemplatesApp";

    private static readonly Dictionary<string, string> Values = Load();

    public static string? ApiBaseUrl => Values.GetValueOrDefault("ApiBaseUrl");
    public static string LicenseApiBaseUrl => Values.GetValueOrDefault("LicenseApiBaseUrl") ?? "";

    private static Dictionary<string, string> Load()
    {
        var path = Path.Combine(AppContext.BaseDirectory, "config.json");
        // A missing file yields an empty map, so ApiBaseUrl is null and LicenseApiBaseUrl is an
        // empty string.
        if (!File.Exists(path)) return new();
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new();
    }
}
