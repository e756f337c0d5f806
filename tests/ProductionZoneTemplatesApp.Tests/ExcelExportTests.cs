/*
 * Builds production and delivery workbooks with ExcelExportService, reads them back with ClosedXML
 * and checks headers, cells, totals and the sheet name, then saves and reloads export settings
 * from disk. In every sheet, row 2 holds the headers and data starts on row 3.
 */
using ClosedXML.Excel;
using ProductionZoneTemplatesApp.Data;
using ProductionZoneTemplatesApp.Data.Models;

namespace ProductionZoneTemplatesApp.Tests;

public class ExcelExportTests
{
    private static string TempXlsx() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

    /// <summary>
    /// Reads cells as text, so an empty cell comes back as "" and can be compared with the expected
    /// arrays.
    /// </summary>
    private static object[] Row(IXLWorksheet ws, int row, int cols) =>
        Enumerable.Range(1, cols).Select(c => (object)ws.Cell(row, c).Value.ToString()).ToArray();

    [Fact]
    public void Production_export_writes_visible_columns_and_applies_zero_rules()
    {
        // Hiding stock removes its column, and Order -1 puts TOTAL before every other column.
        var settings = new ExcelExportSettings();
        settings.Columns.Single(c => c.Key == "stock").Visible = false;
        settings.Columns.Single(c => c.Key == "total").Order = -1;
        var products = new List<ProductLite>
        {
            new() { Id = 1, Name = "Paine" },
            new() { Id = 2, Name = "Covrig" },
            new() { Id = 3, Name = "Chifla" }
        };
        var path = TempXlsx();

        // The zone name "Zona/1: [A]" becomes the sheet name "Zona1 A", with the slash, colon and
        // brackets removed.
        ExcelExportService.Instance.ExportProduction(path, settings, "Zona/1: [A]", products,
            demand: new() { [1] = 5 }, remaining: new() { [1] = 3 }, stock: new() { [3] = 2 }, produced: new());

        using var wb = new XLWorkbook(path);
        var ws = wb.Worksheet(1);
        Assert.Equal("Zona1 A", ws.Name);
        Assert.Equal(new object[] { "TOTAL", "Produs", "Cerere", "Ramas", "Produs" }, Row(ws, 2, 5));
        // Paine's TOTAL of 8 equals demand 5 plus remaining 3. Chifla, whose only value is the
        // hidden stock, keeps a row of blanks, while Covrig, with no values at all, gets no row.
        Assert.Equal(new object[] { "8", "Paine", "5", "3", "" }, Row(ws, 3, 5));
        Assert.Equal(new object[] { "", "Chifla", "", "", "" }, Row(ws, 4, 5));
        Assert.True(ws.Cell(5, 2).IsEmpty());
    }

    [Fact]
    public void Delivery_export_totals_each_product_and_each_shown_route()
    {
        var settings = new ExcelExportSettings { BlankForZero = false };
        var routes = new List<RouteLite> { new() { Id = 10, Name = "Ruta Nord" }, new() { Id = 20, Name = "Ruta Sud" } };
        var products = new List<ProductLite>
        {
            new() { Id = 1, Name = "Paine" }, new() { Id = 2, Name = "Covrig" }, new() { Id = 3, Name = "Chifla" }
        };
        var routeData = new Dictionary<int, Dictionary<int, int>>
        {
            [10] = new() { [1] = 2, [2] = 3 },
            [20] = new() { [1] = 4 },
            [30] = new() { [1] = 7, [3] = 1 } // rută care nu e afișată
        };
        var path = TempXlsx();

        // Route 30 is not in the routes list, so its quantities are left out of both the columns
        // and the totals. Chifla appears only there, so it gets no row.
        ExcelExportService.Instance.ExportDelivery(path, settings, routes, products, routeData);

        using var wb = new XLWorkbook(path);
        var ws = wb.Worksheet("Livrari");
        Assert.Equal(new object[] { "Produs", "Ruta Nord", "Ruta Sud", "TOTAL" }, Row(ws, 2, 4));
        Assert.Equal(new object[] { "Paine", "2", "4", "6" }, Row(ws, 3, 4));
        // With BlankForZero set to false, Covrig's missing quantity on Ruta Sud is written as 0.
        // The TOTAL row adds 2+3=5, 4 and 6+3=9.
        Assert.Equal(new object[] { "Covrig", "3", "0", "3" }, Row(ws, 4, 4));
        Assert.Equal(new object[] { "TOTAL", "5", "4", "9" }, Row(ws, 5, 4));
    }

    [Fact]
    public void Export_settings_round_trip_and_fall_back_to_defaults_on_an_unreadable_file()
    {
        var service = ExcelExportSettingsService.Instance;
        service.Save(new ExcelExportSettings { FontSize = 14, PageOrientation = "portrait" });
        // Reload makes Load read the file again instead of returning what Save just passed in.
        service.Reload();

        var loaded = service.Load();
        Assert.Equal(14, loaded.FontSize);
        Assert.Equal("portrait", loaded.PageOrientation);

        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "BelneVel", "ProductionZone", "excel_export_settings.json");
        // A file that is not valid JSON makes Load fall back to the default settings.
        File.WriteAllText(file, "{ nu este json");
        service.Reload();
        Assert.Equal(new ExcelExportSettings().FontSize, service.Load().FontSize);
    }
}
