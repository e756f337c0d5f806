/*
 * Loads the list of production zones, returning two fixed zones when offline mode is on. Online,
 * it tries a series of endpoint paths in turn and maps the first non-null result to ProductionZone
 * objects. If every path fails, it returns an empty list.
 */
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data;

public static class ZonesRepository
{
    public static async Task<List<ProductionZone>> GetAllAsync()
    {
        // OFFLINE MODE: Returnează zone dummy
        if (OfflineModeService.Instance.IsOfflineMode)
        {
            return new List<ProductionZone>
            {
                new ProductionZone { Id = 1, Name = "Producție Principală" },
                new ProductionZone { Id = 2, Name = "Producție Secundară" }
            };
        }

        // IMPORTANT: endpoint-ul tău oficial este /api/zones (LIST)
        // Ordinea: întâi cele /api (oficiale), apoi alternativele (legacy).
        var dtos = await TryGetAsync("/api/zones");
        // ??= moves on only when the previous result is null, so an empty list from "/api/zones"
        // stops the search and yields no zones.
        dtos ??= await TryGetAsync("/zones");
        dtos ??= await TryGetAsync("/api/production-zones");
        dtos ??= await TryGetAsync("/production-zones");
        dtos ??= await TryGetAsync("/api/production_zones");
        dtos ??= await TryGetAsync("/production_zones");

        var list = new List<ProductionZone>();
        if (dtos == null) return list;

        // A null name from the response becomes an empty string.
        foreach (var z in dtos)
            list.Add(new ProductionZone { Id = z.id, Name = z.name ?? "" });

        return list;
    }

    /// <summary>
    /// Only HttpRequestException and TaskCanceledException become null here, which lets the caller
    /// try the next path. Any other exception propagates out of GetAllAsync.
    /// </summary>
    private static async Task<List<ZoneDto>?> TryGetAsync(string path)
    {
        try
        {
            return await ApiHttp.GetAsync<List<ZoneDto>>(path);
        }
        catch (System.Net.Http.HttpRequestException)
        {
            // endpoint inexistent sau altă eroare → nu stricăm nimic, testăm următorul
            return null;
        }
        catch (TaskCanceledException)
        {
            return null;
        }
    }

    private sealed class ZoneDto
    {
        public int id { get; set; }
        public string name { get; set; } = "";
    }
}
