/*
 * Tests ZonesRepository, ZoneTemplatesRepository and StoreZoneRepository against TestApi: the
 * paths they call, the JSON they send and how they map answers and errors. Handlers match on Path,
 * which includes the query string.
 */
using System.Text.Json;
using ProductionZoneTemplatesApp.Data;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Tests;

public class RepositoryTests
{
    /// <summary>
    /// Parses the JSON body a repository sent, so single fields can be checked.
    /// </summary>
    private static JsonElement Body(TestApi.Request request) => JsonDocument.Parse(request.Body).RootElement;

    [Fact]
    public async Task Zones_come_from_api_zones()
    {
        using var api = new TestApi(r => r.Path == "/api/zones" ? (200, """[{"id":1,"name":"Cuptoare"}]""") : (404, ""));

        var zone = Assert.Single(await ZonesRepository.GetAllAsync());

        Assert.Equal((1, "Cuptoare"), (zone.Id, zone.Name));
    }

    [Fact]
    public async Task Zones_come_from_the_next_endpoint_when_api_zones_is_missing()
    {
        // When /api/zones answers 404, GetAllAsync tries /zones next; the assertion checks that
        // order.
        using var api = new TestApi(r => r.Path == "/zones" ? (200, """[{"id":2,"name":"Patiserie"}]""") : (404, ""));

        var zone = Assert.Single(await ZonesRepository.GetAllAsync());

        Assert.Equal("Patiserie", zone.Name);
        Assert.Equal(new[] { "/api/zones", "/zones" }, api.Requests.Select(r => r.Path));
    }

    [Fact]
    public async Task Offline_mode_gives_its_two_zones_without_a_request()
    {
        using var api = new TestApi(_ => (500, ""));
        // The offline flag lives on a shared instance, so finally turns it off again; otherwise
        // later tests would never send a request.
        OfflineModeService.Instance.IsOfflineMode = true;
        try
        {
            var zones = await ZonesRepository.GetAllAsync();

            // In offline mode the two zones with ids 1 and 2 are returned and the server gets no
            // request, even though it would answer 500.
            Assert.Equal(new[] { 1, 2 }, zones.Select(z => z.Id));
            Assert.Empty(api.Requests);
        }
        finally
        {
            OfflineModeService.Instance.IsOfflineMode = false;
        }
    }

    [Fact]
    public async Task Zone_template_is_read_and_set()
    {
        using var api = new TestApi(r => r.Path switch
        {
            "/api/zone-templates?zoneId=3" => (200, """{"3":2}"""),
            "/api/zone-templates?zoneId=4" => (200, "{}"),
            _ => (200, "{}")
        });

        // The answer {"3":2} maps 2 to CurataenieVara, and an empty object gives Production.
        Assert.Equal(ZoneTemplateType.CurataenieVara, await ZoneTemplatesRepository.GetTemplateAsync(3));
        Assert.Equal(ZoneTemplateType.Production, await ZoneTemplatesRepository.GetTemplateAsync(4));

        await ZoneTemplatesRepository.SetTemplateAsync(3, ZoneTemplateType.ControlCalitate);
        var set = api.Requests.Last();
        Assert.Equal(("POST", "/api/zone-templates/set"), (set.Method, set.Path));
        Assert.Equal(3, Body(set).GetProperty("zoneId").GetInt32());
        // ControlCalitate is sent as templateType 3.
        Assert.Equal(3, Body(set).GetProperty("templateType").GetInt32());
    }

    [Fact]
    public async Task Store_zone_mapping_reads_lists_and_sends_changes()
    {
        // Any POST succeeds, so each change method should report true.
        using var api = new TestApi(r => (r.Method, r.Path) switch
        {
            ("GET", "/api/settings/store-zone-mapping") => (200, """{"use_store_zone_mapping":true}"""),
            ("GET", "/api/store-zones?storeId=2") => (200, """[{"id":5,"store_id":2,"zone_id":1,"zone_name":"Cuptoare","store_name":"Gara"}]"""),
            ("POST", _) => (200, """{"ok":true}"""),
            _ => (404, "")
        });

        Assert.True(await StoreZoneRepository.IsMappingEnabledAsync());
        Assert.True(await StoreZoneRepository.SetMappingEnabledAsync(false));
        Assert.False(Body(api.Requests.Last()).GetProperty("enabled").GetBoolean());

        // The handler answers only the exact path with storeId=2, so with storeId given the test
        // expects zoneId to stay out of the query.
        var link = Assert.Single(await StoreZoneRepository.GetAllAsync(storeId: 2, zoneId: 1));
        Assert.Equal((2, 1, "Cuptoare"), (link.store_id, link.zone_id, link.zone_name));

        Assert.True(await StoreZoneRepository.AddAsync(2, 3));
        Assert.True(await StoreZoneRepository.RemoveAsync(2, 1));
        Assert.True(await StoreZoneRepository.SetZonesForStoreAsync(2, new List<int> { 1, 3 }));
        var sent = api.Requests.TakeLast(3).ToList();
        Assert.Equal(new[] { "/api/store-zones/add", "/api/store-zones/remove", "/api/store-zones/set" }, sent.Select(r => r.Path));
        Assert.Equal(3, Body(sent[0]).GetProperty("zoneId").GetInt32());
        Assert.Equal(1, Body(sent[1]).GetProperty("zoneId").GetInt32());
        Assert.Equal(new[] { 1, 3 }, Body(sent[2]).GetProperty("zoneIds").EnumerateArray().Select(e => e.GetInt32()));
    }

    [Fact]
    public async Task Store_zone_mapping_server_error_fails_reads_and_gives_false_for_changes()
    {
        // With a 500 from the server, reads throw HttpRequestException while changes return false.
        using var api = new TestApi(_ => (500, ""));

        await Assert.ThrowsAsync<HttpRequestException>(StoreZoneRepository.IsMappingEnabledAsync);
        Assert.False(await StoreZoneRepository.AddAsync(2, 3));
        await Assert.ThrowsAsync<HttpRequestException>(() => StoreZoneRepository.GetAllAsync(storeId: 2));
    }
}
