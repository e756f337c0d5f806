/*
 * Covers rules with no server: how stock quantities are formatted, the bounds of the quantity,
 * price and name checks, and LocalSettings clamping the tile font size and writing it to
 * settings.json.
 */
using System.Globalization;
using System.Text.Json;
using ProductionZoneTemplatesApp.Data;

namespace ProductionZoneTemplatesApp.Tests;

public class RulesTests
{
    /// <summary>
    /// 1500 g gives 1.50 kg and 2500 ml gives 2.50 L, while 999 g stays in grams with no decimals.
    /// A fractional 12.5 buc keeps its unit with two decimals.
    /// </summary>
    [Theory]
    [InlineData(1500, "g", "1.50 kg")]
    [InlineData(999, "g", "999 g")]
    [InlineData(2500, "ml", "2.50 L")]
    [InlineData(12.5, "buc", "12.50 buc")]
    public void Stock_quantity_is_shown_in_the_larger_unit_and_with_decimals_only_for_fractions(decimal qty, string unit, string text)
    {
        // The invariant culture makes the decimal separator a dot, whatever the machine's culture
        // is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(text, new IngredientViewModel { StockQty = qty, Unit = unit }.StockQtyFormatted);
    }

    [Fact]
    public void Quantity_price_and_name_checks_hold_both_bounds()
    {
        // Both ends are allowed: quantity 0 to 9999, price 0 to 99999, name 2 to 100 characters.
        // Just past either end is refused with its own message.
        Assert.True(DialogHelper.ValidateQuantity(0, out _));
        Assert.True(DialogHelper.ValidateQuantity(9999, out _));
        Assert.False(DialogHelper.ValidateQuantity(-1, out var qtyLow));
        Assert.Equal("Cantitatea nu poate fi negativă", qtyLow);
        Assert.False(DialogHelper.ValidateQuantity(10000, out var qtyHigh));
        Assert.Equal("Cantitatea maximă este 9999", qtyHigh);

        Assert.True(DialogHelper.ValidatePrice(0m, out _));
        Assert.True(DialogHelper.ValidatePrice(99999m, out _));
        Assert.False(DialogHelper.ValidatePrice(-0.01m, out var priceLow));
        Assert.Equal("Prețul nu poate fi negativ", priceLow);
        Assert.False(DialogHelper.ValidatePrice(99999.01m, out var priceHigh));
        Assert.Equal("Prețul maxim este 99999", priceHigh);

        // A blank name is checked first, and the third argument gives the field name used in that
        // message.
        Assert.False(DialogHelper.ValidateName("  ", out var blank, "Zona"));
        Assert.Equal("Zona nu poate fi gol", blank);
        Assert.False(DialogHelper.ValidateName("A", out var shortName));
        Assert.Equal("Numele trebuie să aibă cel puțin 2 caractere", shortName);
        Assert.True(DialogHelper.ValidateName("Ab", out _));
        Assert.True(DialogHelper.ValidateName(new string('a', 100), out _));
        Assert.False(DialogHelper.ValidateName(new string('a', 101), out var longName));
        Assert.Equal("Numele nu poate depăși 100 de caractere", longName);
    }

    [Fact]
    public void Tile_font_size_is_clamped_and_written_to_settings_json()
    {
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "BelneVel", "ProductionZoneTemplatesApp", "settings.json");

        // The setter clamps to 12..120 (5 becomes 12, 500 becomes 120) and saves the clamped value
        // to settings.json.
        LocalSettings.TileProductNameFontSize = 5;
        Assert.Equal(12, LocalSettings.TileProductNameFontSize);
        LocalSettings.TileProductNameFontSize = 500;
        Assert.Equal(120, LocalSettings.TileProductNameFontSize);

        using var saved = JsonDocument.Parse(File.ReadAllText(file));
        Assert.Equal(120, saved.RootElement.GetProperty("TileProductNameFontSize").GetInt32());
    }
}
