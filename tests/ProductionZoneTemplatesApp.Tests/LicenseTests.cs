/*
 * Tests the license parts: LicenseService and LicenseApiClient results on refusal, no server or an
 * empty token; the stored token and app code that LicenseHeadersHandler adds to ApiHttp requests;
 * the second LicenseStorage; and the machine GUID file. The two LicenseStorage classes, from
 * different namespaces, are told apart by the aliases above.
 */
using ProductionZoneTemplatesApp.Data;
using ProductionZoneTemplatesApp.Data.Licensing;
using TokenStore = ProductionZoneTemplatesApp.Data.Licensing.LicenseStorage;
using OtherTokenStore = ProductionZoneTemplatesApp.Data.LicenseStorage;

namespace ProductionZoneTemplatesApp.Tests;

public class LicenseTests
{
    [Fact]
    public async Task License_check_is_not_valid_on_refusal_unreachable_server_or_empty_token()
    {
        // This server answers 403 to every request, while down points to a port where nothing
        // listens.
        using var api = new TestApi(_ => (403, """{"ok":false}"""));
        using var http = new HttpClient { BaseAddress = new Uri(api.BaseUrl) };
        using var down = new HttpClient { BaseAddress = new Uri(TestApi.UnusedUrl()) };

        var refused = await new LicenseService(http).CheckAsync(AppConfig.AppCode, "tok", default);
        Assert.False(refused.ok);
        Assert.Equal("license invalid (status 403)", refused.message);
        // The token is sent in the X-LICENSE-TOKEN header to /api/licenses/check, relative to the
        // client's BaseAddress.
        Assert.Equal(("/api/licenses/check", "tok"), (api.Requests[0].Path, api.Requests[0].Headers["X-LICENSE-TOKEN"]));

        var unreachable = await new LicenseService(down).CheckAsync(AppConfig.AppCode, "tok", default);
        Assert.False(unreachable.ok);
        Assert.StartsWith("license service unavailable", unreachable.message);

        // A token of only whitespace gives "token required".
        var empty = await new LicenseService(http).CheckAsync(AppConfig.AppCode, " ", default);
        Assert.False(empty.ok);
        Assert.Equal("token required", empty.message);
    }

    [Fact]
    public async Task License_api_client_gives_the_server_error_on_refusal_status_or_ok_false()
    {
        // The error text is taken from the plain body of a 403 and from the error field of a 200
        // body with ok false. The client is given the full check URL.
        using var api = new TestApi(r => r.Headers["X-LICENSE-TOKEN"] == "revocat"
            ? (403, "Licenta revocata")
            : (200, """{"ok":false,"error":"Licenta expirata"}"""));
        var client = new LicenseApiClient(new HttpClient(), api.BaseUrl + "/api/licenses/check");

        var refused = await client.CheckAsync(AppConfig.AppCode, "revocat", "guid", default);
        var expired = await client.CheckAsync(AppConfig.AppCode, "vechi", "guid", default);

        Assert.Equal((false, "Licenta revocata"), (refused.Ok, refused.Error));
        Assert.Equal((false, "Licenta expirata"), (expired.Ok, expired.Error));
    }

    [Fact]
    public async Task Stored_token_goes_with_api_requests_until_it_is_deleted()
    {
        using var api = new TestApi(_ => (200, "[]"));

        // Spaces around the token are trimmed, so " tok-1 " is read back as "tok-1".
        TokenStore.WriteToken(AppConfig.AppName, " tok-1 ");
        Assert.Equal("tok-1", TokenStore.ReadToken(AppConfig.AppName));
        await ApiHttp.GetAsync<List<int>>("/api/zones");

        TokenStore.DeleteToken(AppConfig.AppName);
        Assert.Null(TokenStore.ReadToken(AppConfig.AppName));
        await ApiHttp.GetAsync<List<int>>("/api/zones");

        // Both headers go with the request only while a token is stored, so after DeleteToken even
        // X-APP-CODE is missing.
        Assert.Equal(AppConfig.AppCode, api.Requests[0].Headers["X-APP-CODE"]);
        Assert.Equal("tok-1", api.Requests[0].Headers["X-LICENSE-TOKEN"]);
        Assert.Null(api.Requests[1].Headers["X-APP-CODE"]);
        Assert.Null(api.Requests[1].Headers["X-LICENSE-TOKEN"]);
    }

    [Fact]
    public void Other_token_storage_saves_loads_deletes_and_needs_an_app_name()
    {
        OtherTokenStore.SaveToken("AltaAplicatie", "tok-2");
        Assert.Equal("tok-2", OtherTokenStore.TryLoadToken("AltaAplicatie"));

        OtherTokenStore.DeleteToken("AltaAplicatie");
        Assert.Null(OtherTokenStore.TryLoadToken("AltaAplicatie"));
        // A blank app name throws ArgumentException.
        Assert.Throws<ArgumentException>(() => OtherTokenStore.SaveToken(" ", "tok-2"));
    }

    [Fact]
    public void Machine_guid_stays_the_same_and_an_unreadable_file_is_replaced()
    {
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelneVel", "machine.guid");

        var first = MachineGuidProvider.GetOrCreate();
        Assert.Equal(first, MachineGuidProvider.GetOrCreate());

        // Content that is not a GUID makes GetOrCreate make a new one and write it over the file.
        File.WriteAllText(file, "stricat");
        var replaced = MachineGuidProvider.GetOrCreate();
        Assert.NotEqual(first, replaced);
        Assert.Equal(replaced, File.ReadAllText(file));
    }
}
