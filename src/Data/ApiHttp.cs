using System.Net.Http;
using System.Net.Http.Json;
using ProductionZoneTemplatesApp.Data.Licensing;

namespace ProductionZoneTemplatesApp.Data;

/// <summary>
/// Client HTTP comun pentru API-ul platformei: URL = BaseUrl + path, corp JSON (System.Text.Json).
/// Un răspuns fără succes aruncă HttpRequestException. Antetele de licență le pune LicenseHeadersHandler.
/// </summary>
public static class ApiHttp
{
    private static readonly HttpClient Http = new(new LicenseHeadersHandler(AppConfig.AppCode, AppConfig.AppName)
    {
        InnerHandler = new HttpClientHandler()
    });

    public static string? BaseUrl { get; set; } = AppConfig.ApiBaseUrl;

    public static async Task<T?> GetAsync<T>(string path)
    {
        using var resp = await Http.GetAsync(BaseUrl + path);
        resp.EnsureSuccessStatusCode();
        return await resp.Content.ReadFromJsonAsync<T>();
    }

    public static async Task<TResp?> PostAsync<TReq, TResp>(string path, TReq body)
    {
        using var resp = await Http.PostAsJsonAsync(BaseUrl + path, body);
        resp.EnsureSuccessStatusCode();
        return await resp.Content.ReadFromJsonAsync<TResp>();
    }

    public static async Task PostAsync<TReq>(string path, TReq body)
    {
        using var resp = await Http.PostAsJsonAsync(BaseUrl + path, body);
        resp.EnsureSuccessStatusCode();
    }
}
