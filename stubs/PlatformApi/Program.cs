// Stand-in pentru API-ul platformei FlowZone (serverul din spatele ApiBaseUrl și serverul de licențe
// din spatele LicenseApiBaseUrl), care nu pot fi folosite aici. Starea stă în memorie, pornită din data.json.
// Autentificarea compară doar cu data.json; verificarea licenței refuză mereu orice token.
using System.Text.Json;

// An ASP.NET Core app that keeps all its state in memory, loaded once from data.json beside the
// binary, and answers the auth, zone, zone-template and store-zone routes from that state.
// Employee login checks only that an active employee has the given username, owner login compares
// email and password as stored, and the license check answers 403 with ok false for any request.
// Store-zone rows get ids from their 1-based position in the list, so the ids shift when earlier
// links are removed.
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var state = JsonSerializer.Deserialize<PlatformState>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
    new JsonSerializerOptions(JsonSerializerDefaults.Web))!;

object StoreZoneRows(Func<StoreZone, bool> filter) => state.StoreZones
    .Select((l, i) => (link: l, id: i + 1))
    .Where(t => filter(t.link))
    .Select(t => new
    {
        id = t.id,
        store_id = t.link.StoreId,
        zone_id = t.link.ZoneId,
        zone_name = state.Zones.FirstOrDefault(z => z.Id == t.link.ZoneId)?.Name ?? "",
        store_name = state.Stores.FirstOrDefault(s => s.Id == t.link.StoreId)?.Name ?? ""
    }).ToList();

var ok = new { ok = true };

app.MapGet("/config", () => new { appName = "FlowZone" });

// Autentificare
app.MapGet("/api/auth/employees", () => state.Employees);
app.MapPost("/api/auth/employee-login", (EmployeeLogin req) =>
    state.Employees.Any(e => e.Active && string.Equals(e.Username, req.Username, StringComparison.OrdinalIgnoreCase))
        ? Results.Ok(ok) : Results.Unauthorized());
app.MapPost("/api/auth/owner-login", (OwnerLogin req) =>
{
    var owner = state.Owners.FirstOrDefault(o => string.Equals(o.Email, req.Email, StringComparison.OrdinalIgnoreCase));
    if (owner == null || owner.Password != req.Password) return Results.Unauthorized();
    return Results.Ok(new { requiresTwoFactor = owner.Code != null });
});
app.MapPost("/api/auth/verify-2fa", (CodeCheck req) =>
    state.Owners.Any(o => string.Equals(o.Email, req.Email, StringComparison.OrdinalIgnoreCase) && o.Code != null && o.Code == req.Code)
        ? Results.Ok(ok) : Results.Unauthorized());

// Zone și template-uri
app.MapGet("/api/zones", () => state.Zones);
app.MapGet("/api/zone-templates", (int zoneId) =>
{
    lock (state)
        return state.ZoneTemplates.TryGetValue(zoneId, out var t)
            ? new Dictionary<string, int> { [zoneId.ToString()] = t }
            : new Dictionary<string, int>();
});
app.MapPost("/api/zone-templates/set", (TemplateSet req) =>
{
    lock (state) state.ZoneTemplates[req.ZoneId] = req.TemplateType;
    return ok;
});

// Maparea magazin-zonă
app.MapGet("/api/settings/store-zone-mapping", () => new { use_store_zone_mapping = state.UseStoreZoneMapping });
app.MapPost("/api/settings/store-zone-mapping", (MappingSet req) =>
{
    state.UseStoreZoneMapping = req.Enabled;
    return ok;
});
app.MapGet("/api/store-zones", (int? storeId, int? zoneId) =>
{
    lock (state)
        return StoreZoneRows(l => storeId.HasValue ? l.StoreId == storeId : !zoneId.HasValue || l.ZoneId == zoneId);
});
app.MapGet("/api/stores/{id:int}/zones", (int id) =>
{
    lock (state)
        return state.Zones.Where(z => state.StoreZones.Contains(new StoreZone(id, z.Id))).ToList();
});
app.MapPost("/api/store-zones/add", (StoreZone req) =>
{
    lock (state)
        if (!state.StoreZones.Contains(req)) state.StoreZones.Add(req);
    return ok;
});
app.MapPost("/api/store-zones/remove", (StoreZone req) =>
{
    lock (state) state.StoreZones.Remove(req);
    return ok;
});
app.MapPost("/api/store-zones/set", (StoreZonesSet req) =>
{
    lock (state)
    {
        state.StoreZones.RemoveAll(l => l.StoreId == req.StoreId);
        state.StoreZones.AddRange(req.ZoneIds.Distinct().Select(z => new StoreZone(req.StoreId, z)));
    }
    return ok;
});

// Licențe: stand-in-ul nu validează niciun token
app.MapPost("/api/licenses/check", () =>
    Results.Json(new { ok = false, error = "Licența nu poate fi validată de serverul stand-in." }, statusCode: 403));

app.Run();

record Employee(string Username, bool Active);
record Owner(string Email, string Password, string? Code);
record Zone(int Id, string Name);
record Store(int Id, string Name);
record StoreZone(int StoreId, int ZoneId);
record EmployeeLogin(string Username);
record OwnerLogin(string Email, string Password);
record CodeCheck(string Email, string Code);
record TemplateSet(int ZoneId, int StoreId, int TemplateType);
record MappingSet(bool Enabled);
record StoreZonesSet(int StoreId, List<int> ZoneIds);

class PlatformState
{
    public List<Employee> Employees { get; set; } = new();
    public List<Owner> Owners { get; set; } = new();
    public List<Zone> Zones { get; set; } = new();
    public List<Store> Stores { get; set; } = new();
    public List<StoreZone> StoreZones { get; set; } = new();
    public Dictionary<int, int> ZoneTemplates { get; set; } = new();
    public bool UseStoreZoneMapping { get; set; }
}
