/*
 * Checks that ErrorCodes.Resolve picks a code from the HTTP status and URL, matching /api/zones
 * even with a trailing slash and a query, giving E9001 when the status is null and E9999 when
 * nothing matches, and that Build wraps that entry in an exception.
 */
using ProductionZoneTemplatesApp.Services.Errors;

namespace ProductionZoneTemplatesApp.Tests;

public class ErrorCodesTests
{
    [Theory]
    [InlineData(404, "/api/recipes/product/7", "E2101")]
    [InlineData(500, "/api/zones", "E3001")]
    [InlineData(500, "/api/stores", "E9500")]
    [InlineData(500, "/api/zones/?sort=name", "E3001")]
    [InlineData(null, "/api/zones", "E9001")]
    [InlineData(409, "/api/stores", "E9999")]
    public void Resolve_picks_the_most_specific_entry(int? status, string url, string code)
    {
        Assert.Equal(code, ErrorCodes.Resolve(status, url).Code);
    }

    [Fact]
    public void Build_returns_an_exception_carrying_code_message_status_and_url()
    {
        var ex = ErrorCodes.Build(500, "/api/zones", "boom");

        Assert.Equal("E3001", ex.Code);
        Assert.Equal("Nu am putut încărca zonele de producție.", ex.FriendlyMessage);
        Assert.Equal(500, ex.HttpStatus);
        Assert.Equal("/api/zones", ex.Url);
        Assert.Equal("[E3001] Nu am putut încărca zonele de producție.", ex.Message);
    }
}
