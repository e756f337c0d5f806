/*
 * Tests AuthService against a TestApi: employee login against the server, then offline login from
 * the list fetched by SyncEmployeeListAsync; owner login through the code step, then offline login
 * with the same password; and a failed result when nothing listens. Because AuthService.Instance
 * is one shared object, whatever a sync or a completed code step stores stays available for later
 * calls.
 */
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Tests;

public class AuthServiceTests
{
    private static readonly AuthService Auth = AuthService.Instance;

    [Fact]
    public async Task Employee_logs_in_online_and_offline_from_the_synced_list()
    {
        // The list marks vasile as inactive, and the login endpoint accepts only a body that
        // contains "ion", so vasile is refused by the server with 401.
        using var api = new TestApi(r => (r.Method, r.Path) switch
        {
            ("GET", "/api/auth/employees") => (200, """[{"username":"ion","active":true},{"username":"vasile","active":false}]"""),
            ("POST", "/api/auth/employee-login") => r.Body.Contains("\"ion\"") ? (200, "{}") : (401, ""),
            _ => (404, "")
        });

        Assert.True((await Auth.LoginEmployeeAsync("ion", default)).Success);
        var refused = await Auth.LoginEmployeeAsync("vasile", default);
        Assert.False(refused.Success);
        Assert.Equal("Utilizator inexistent sau dezactivat", refused.ErrorMessage);

        await Auth.SyncEmployeeListAsync(default);
        // Offline login takes only the list synced just above: "ION" matches "ion" because case is
        // ignored, while the inactive vasile and an unknown name are both refused.
        Assert.True(Auth.TryOfflineEmployeeLogin("ION"));
        Assert.False(Auth.TryOfflineEmployeeLogin("vasile"));
        Assert.False(Auth.TryOfflineEmployeeLogin("necunoscut"));
    }

    [Fact]
    public async Task Owner_passes_the_code_step_then_logs_in_offline_with_the_same_password()
    {
        using var api = new TestApi(r => r.Path switch
        {
            "/api/auth/owner-login" => r.Body.Contains("\"parola123\"") ? (200, """{"requiresTwoFactor":true}""") : (401, ""),
            "/api/auth/verify-2fa" => r.Body.Contains("\"123456\"") ? (200, "{}") : (401, ""),
            _ => (404, "")
        });

        Assert.Equal("Email sau parola incorecta", (await Auth.LoginOwnerAsync("sef@brutarie.ro", "gresita", default)).ErrorMessage);

        var first = await Auth.LoginOwnerAsync("sef@brutarie.ro", "parola123", default);
        Assert.True(first.RequiresTwoFactor);
        Assert.False(first.Success);
        // With a code still required, Success stays false and TempEmail carries the email on to
        // Complete2FAAsync.
        Assert.Equal("sef@brutarie.ro", first.TempEmail);

        var wrongCode = await Auth.Complete2FAAsync(first.TempEmail!, "000000", default);
        Assert.False(wrongCode.Success);
        Assert.Equal("Cod invalid", wrongCode.ErrorMessage);
        Assert.True((await Auth.Complete2FAAsync(first.TempEmail!, "123456", default)).Success);

        // Offline owner login succeeds only with the email and password from the step that passed
        // the code check.
        Assert.True(Auth.TryOfflineOwnerLogin("sef@brutarie.ro", "parola123"));
        Assert.False(Auth.TryOfflineOwnerLogin("sef@brutarie.ro", "gresita"));
        Assert.False(Auth.TryOfflineOwnerLogin("altul@brutarie.ro", "parola123"));

        // Every JSON file under the temporary local profile is read, to show that the plain
        // password was not written to any of them.
        var kept = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "*.json", SearchOption.AllDirectories);
        Assert.All(kept, f => Assert.DoesNotContain("parola123", File.ReadAllText(f)));
    }

    [Fact]
    public async Task Unreachable_server_gives_a_failed_result_with_a_message()
    {
        // No TestApi is created here, so the request goes to a free port where nothing listens and
        // fails to connect.
        Data.ApiHttp.BaseUrl = TestApi.UnusedUrl();

        var result = await Auth.LoginEmployeeAsync("ion", default);

        Assert.False(result.Success);
        Assert.False(string.IsNullOrWhiteSpace(result.ErrorMessage));
    }
}
