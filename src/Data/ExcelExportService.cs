/*
 * Builds single-sheet Excel workbooks with ClosedXML from quantities passed in by the caller, then
 * saves them to the given path. ExportProduction writes one row per product and one column per
 * visible configured column. ExportDelivery writes one row per product and one column per route,
 * with an optional total column and total row. Both build the sheet in the same order: optional
 * logo, title row, header row, data rows, data formatting, conditional highlighting, then
 * sheet-wide settings. The row counter passes through InsertLogo, so all later rows shift down
 * when a logo is placed. Quantities missing from the dictionaries count as zero, and any failure
 * is logged and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ClosedXML.Excel;
using ProductionZoneTemplatesApp.Data.Interfaces;
using ProductionZoneTemplatesApp.Data.Models;
using Serilog;

namespace ProductionZoneTemplatesApp.Data
{
    /// <summary>
    /// Serviciu de export Excel pentru produceri.
    /// Suportă: date live din UI, layout configurabil, formatare avansată.
    /// </summary>
    public class ExcelExportService : IExcelExportService
    {
        /// <summary>
        /// Created eagerly and shared. The class has no other fields, so each export works only
        /// from its own arguments.
        /// </summary>
        private static readonly ExcelExportService _instance = new ExcelExportService();
        public static ExcelExportService Instance => _instance;

        /// <summary>
        /// Exportă producția actuală din UI într-un fișier Excel.
        /// ⚠️ Folosește produsele vizibile în UI (pot fi filtrate de search)
        /// </summary>
        public void ExportProduction(string filePath, ExcelExportSettings settings, string zoneName,
            List<ProductLite> products, Dictionary<int, int> demand, Dictionary<int, int> remaining,
            Dictionary<int, int> stock, Dictionary<int, int> produced)
        {
            // Any failure, including the final save to filePath, reaches the catch below, where it
            // is logged and rethrown with its original stack trace.
            try
            {
                // The workbook is disposed when the method returns, after SaveAs has written it.
                using var workbook = new XLWorkbook();
                var sheetName = SanitizeSheetName(zoneName);
                var ws = workbook.Worksheets.Add(sheetName);
                // One-based row cursor. Each block below writes at currentRow and then advances
                // it, so every row position depends on whether a logo was inserted.
                int currentRow = 1;

                // 🎨 Determinăm coloanele vizibile
                var visibleCols = (settings.Columns ?? ExcelExportSettings.GetDefaultColumns())
                    .Where(c => c.Visible).OrderBy(c => c.Order).ToList();

                // Falls back when the configured list is empty or every column is hidden. The
                // default list needs no filtering or sorting because all its entries are visible
                // and already in Order sequence.
                if (visibleCols.Count == 0)
                    visibleCols = ExcelExportSettings.GetDefaultColumns();

                // Without HideZeroProducts the caller's list is used as given, keeping its order
                // and any filtering done before the call.
                var displayProducts = products;
                if (settings.HideZeroProducts)
                {
                    // A product stays when at least one of its four quantities is positive.
                    // Example: demand 0, remaining 0, stock -2 and produced 0 drops the product,
                    // because missing, zero and negative values all fail the test.
                    displayProducts = products.Where(p =>
                        GetQty(demand, p.Id) > 0 ||
                        GetQty(remaining, p.Id) > 0 ||
                        GetQty(stock, p.Id) > 0 ||
                        GetQty(produced, p.Id) > 0
                    ).ToList();
                }

                // 📋 Logo companie (dacă activat)
                currentRow = InsertLogo(ws, settings, currentRow);

                // 📋 Titlu
                ws.Cell(currentRow, 1).Value = $"{zoneName} - {DateTime.Now:dd.MM.yyyy}";
                ws.Cell(currentRow, 1).Style.Font.Bold = true;
                // The title is two points larger than the data text, e.g. 11 when FontSize is 9.
                ws.Cell(currentRow, 1).Style.Font.FontSize = settings.FontSize + 2;
                // Gets the column count so the title background spans the full table width.
                ApplyTitleStyling(ws, currentRow, visibleCols.Count, settings);
                currentRow++;

                // Kept so ApplySheetSettings can freeze every row from the top down to this
                // header, including the title and any logo space.
                int headerRow = currentRow;

                // 🏷️ Header coloane
                for (int c = 0; c < visibleCols.Count; c++)
                    ws.Cell(currentRow, c + 1).Value = visibleCols[c].Label;
                ApplyHeaderStyling(ws, currentRow, visibleCols.Count, settings);
                currentRow++;

                // If displayProducts is empty, currentRow never advances past this row, so
                // lastDataRow ends up one less than firstDataRow and the range checks below skip
                // both formatting passes.
                int firstDataRow = currentRow;

                // 📊 Date produse
                foreach (var p in displayProducts)
                {
                    for (int c = 0; c < visibleCols.Count; c++)
                    {
                        var col = visibleCols[c];
                        int colIndex = c + 1;

                        // Keys not matched here leave their data cells empty, while the header
                        // label for that column is still written.
                        switch (col.Key)
                        {
                            case "product":
                                ws.Cell(currentRow, colIndex).Value = p.Name;
                                break;
                            case "demand":
                                WriteQtyCell(ws, currentRow, colIndex, GetQty(demand, p.Id), settings);
                                break;
                            case "remaining":
                                WriteQtyCell(ws, currentRow, colIndex, GetQty(remaining, p.Id), settings);
                                break;
                            case "stock":
                                WriteQtyCell(ws, currentRow, colIndex, GetQty(stock, p.Id), settings);
                                break;
                            case "produced":
                                WriteQtyCell(ws, currentRow, colIndex, GetQty(produced, p.Id), settings);
                                break;
                            case "total":
                                // The total is demand plus remaining only; stock and produced are
                                // not included. Example: demand 5 and remaining 3 write 8.
                                var totalVal = GetQty(demand, p.Id) + GetQty(remaining, p.Id);
                                WriteQtyCell(ws, currentRow, colIndex, totalVal, settings);
                                break;
                        }
                    }
                    currentRow++;
                }

                int lastDataRow = currentRow - 1;

                // 🎨 Formatare date
                if (firstDataRow <= lastDataRow)
                    ApplyDataFormatting(ws, firstDataRow, lastDataRow, visibleCols.Count, settings);

                // 🎨 Formatare condiționată
                if (firstDataRow <= lastDataRow)
                    ApplyConditionalFormatting(ws, firstDataRow, lastDataRow, visibleCols, settings);

                // 🎨 Setări sheet (borduri, freeze, orientare)
                ApplySheetSettings(ws, headerRow, visibleCols.Count, settings);

                // Called only after every formatting pass, because the whole workbook is
                // serialized at this point.
                workbook.SaveAs(filePath);
                Log.Information("[ExcelExportService] Production export saved to {FilePath}", filePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[ExcelExportService] ExportProduction error");
                throw;
            }
        }

        /// <summary>
        /// Exportă datele de distribuție (livrări) într-un fișier Excel.
        /// </summary>
        public void ExportDelivery(string filePath, ExcelExportSettings settings, List<RouteLite> routes,
            List<ProductLite> products, Dictionary<int, Dictionary<int, int>> routeData)
        {
            // Uses the same log-and-rethrow handling as ExportProduction.
            try
            {
                using var workbook = new XLWorkbook();
                // The sheet name is a fixed literal, so it skips SanitizeSheetName.
                var ws = workbook.Worksheets.Add("Livrari");

                // Filtrare produse
                var displayProducts = products;
                if (settings.HideZeroProducts)
                {
                    // A product stays when any route has a positive quantity for it. A route
                    // missing from routeData, or a route without the product, counts as zero.
                    displayProducts = products.Where(p =>
                        routes.Any(r => routeData.TryGetValue(r.Id, out var rd) && rd.ContainsKey(p.Id) && rd[p.Id] > 0)
                    ).ToList();
                }

                // One product column, one column per route, plus an optional TOTAL column.
                // Example: 3 routes with ShowTotal give 5 columns, with the total in column 5.
                int colCount = 1 + routes.Count + (settings.ShowTotal ? 1 : 0);
                int currentRow = 1;

                // 📋 Logo
                currentRow = InsertLogo(ws, settings, currentRow);

                // 📋 Titlu
                ws.Cell(currentRow, 1).Value = $"Livrari - {DateTime.Now:dd.MM.yyyy}";
                ws.Cell(currentRow, 1).Style.Font.Bold = true;
                ws.Cell(currentRow, 1).Style.Font.FontSize = settings.FontSize + 2;
                ApplyTitleStyling(ws, currentRow, colCount, settings);
                currentRow++;

                int headerRow = currentRow;

                // 🏷️ Header
                ws.Cell(currentRow, 1).Value = "Produs";
                // Route headers start at column 2 in list order, so route r's quantities always go
                // to column r + 2 below.
                for (int r = 0; r < routes.Count; r++)
                    ws.Cell(currentRow, r + 2).Value = routes[r].Name;
                if (settings.ShowTotal)
                    ws.Cell(currentRow, routes.Count + 2).Value = "TOTAL";

                ApplyHeaderStyling(ws, currentRow, colCount, settings);

                // 📋 Header vertical pentru magazine
                if (settings.VerticalStoreHeaders)
                {
                    for (int r = 0; r < routes.Count; r++)
                    {
                        // Applied after ApplyHeaderStyling, so the rotation and bottom alignment
                        // are set last on the route header cells only; the product and TOTAL
                        // headers are not rotated.
                        ws.Cell(currentRow, r + 2).Style.Alignment.TextRotation = 90;
                        ws.Cell(currentRow, r + 2).Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                    }
                }

                currentRow++;

                int firstDataRow = currentRow;

                // 📊 Date
                foreach (var p in displayProducts)
                {
                    ws.Cell(currentRow, 1).Value = p.Name;
                    // Sums the quantities written across this row and feeds the TOTAL column.
                    int rowTotal = 0;

                    for (int r = 0; r < routes.Count; r++)
                    {
                        int qty = 0;
                        // A missing route entry or missing product leaves qty at 0, which is still
                        // written, as a blank when BlankForZero is set.
                        if (routeData.TryGetValue(routes[r].Id, out var rd) && rd.TryGetValue(p.Id, out int q))
                            qty = q;
                        WriteQtyCell(ws, currentRow, r + 2, qty, settings);
                        rowTotal += qty;
                    }

                    if (settings.ShowTotal)
                        WriteQtyCell(ws, currentRow, routes.Count + 2, rowTotal, settings);

                    currentRow++;
                }

                int lastDataRow = currentRow - 1;

                // 🧮 Rândul TOTAL
                if (settings.ShowTotal && firstDataRow <= lastDataRow)
                {
                    // Written below the last data row, and only when at least one product row
                    // exists. Because it sits outside firstDataRow..lastDataRow, the data font
                    // size, row height, stripes and highlighting do not reach it.
                    ws.Cell(currentRow, 1).Value = "TOTAL";
                    ws.Cell(currentRow, 1).Style.Font.Bold = true;

                    int grandTotal = 0;
                    for (int r = 0; r < routes.Count; r++)
                    {
                        int colTotal = 0;
                        // Column totals sum only the products listed on the sheet, so each total
                        // matches the visible rows above it.
                        foreach (var p in displayProducts)
                        {
                            if (routeData.TryGetValue(routes[r].Id, out var rd) && rd.TryGetValue(p.Id, out int qty))
                                colTotal += qty;
                        }
                        WriteQtyCell(ws, currentRow, r + 2, colTotal, settings);
                        ws.Cell(currentRow, r + 2).Style.Font.Bold = true;
                        // The grand total is the sum of the column totals, so it equals the sum of
                        // all row totals.
                        grandTotal += colTotal;
                    }

                    WriteQtyCell(ws, currentRow, routes.Count + 2, grandTotal, settings);
                    ws.Cell(currentRow, routes.Count + 2).Style.Font.Bold = true;

                    currentRow++;
                }

                // 🎨 Formatare sheet
                if (firstDataRow <= lastDataRow)
                    ApplyDataFormatting(ws, firstDataRow, lastDataRow, colCount, settings);

                // Highlighting covers columns 2 through colCount, so it includes route columns and
                // the TOTAL column but excludes the product names.
                if (firstDataRow <= lastDataRow)
                    ApplyConditionalFormattingRange(ws, firstDataRow, lastDataRow, 2, colCount, settings);

                ApplySheetSettings(ws, headerRow, colCount, settings);

                workbook.SaveAs(filePath);
                Log.Information("[ExcelExportService] Delivery export saved to {FilePath}", filePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[ExcelExportService] ExportDelivery error");
                throw;
            }
        }

        // ═══════════════════════════════════════════════
        //  FORMATARE AVANSATĂ
        // ═══════════════════════════════════════════════

        private static int GetQty(Dictionary<int, int> dict, int key)
        {
            // Missing keys read as zero, so the dictionaries only need entries for products that
            // actually have a quantity.
            return dict.TryGetValue(key, out int v) ? v : 0;
        }

        private static void WriteQtyCell(IXLWorksheet ws, int row, int col, int value, ExcelExportSettings settings)
        {
            // With BlankForZero, a zero becomes an empty cell instead of 0. The number format
            // below is applied either way.
            if (settings.BlankForZero && value == 0)
                ws.Cell(row, col).Value = Blank.Value;
            else
                ws.Cell(row, col).Value = value;

            // Număr cu format personalizat (ex: #,##0 — zero trailing decimals)
            if (!string.IsNullOrEmpty(settings.NumberFormatQuantity))
                ws.Cell(row, col).Style.NumberFormat.Format = settings.NumberFormatQuantity;
        }

        /// <summary>
        /// Returns the row where the title should go: unchanged when no logo is placed, or four
        /// rows further down when one is.
        /// </summary>
        private static int InsertLogo(IXLWorksheet ws, ExcelExportSettings settings, int row)
        {
            // Skips the logo when it is turned off or no path is set.
            if (!settings.ShowCompanyLogo || string.IsNullOrEmpty(settings.CompanyLogoPath))
                return row;

            try
            {
                if (File.Exists(settings.CompanyLogoPath))
                {
                    // The picture is anchored at column 1 of the current row and scaled to half
                    // size. The four-row gap is fixed and does not depend on the image height.
                    var picture = ws.AddPicture(settings.CompanyLogoPath);
                    picture.MoveTo(ws.Cell(row, 1));
                    // Scalare la jumătate
                    picture.Scale(0.5);
                    return row + 4; // space după logo
                }
            }
            catch (Exception ex)
            {
                // A failed insert only logs a warning and the export goes on without a logo. A
                // missing file also falls through to return the row unchanged.
                Log.Warning("[ExcelExportService] Logo insert failed: {Error}", ex.Message);
            }

            return row;
        }

        private static void ApplyTitleStyling(IXLWorksheet ws, int row, int colCount, ExcelExportSettings settings)
        {
            // XLColor.FromHtml throws on an unparsable color string. The empty catch keeps the
            // export going with whatever styling was applied before the failure.
            try
            {
                if (!string.IsNullOrEmpty(settings.TitleFontColor))
                    ws.Cell(row, 1).Style.Font.FontColor = XLColor.FromHtml(settings.TitleFontColor);

                if (!string.IsNullOrEmpty(settings.TitleBackgroundColor))
                {
                    // Math.Max keeps the range at least one column wide even when colCount is 0.
                    var titleRange = ws.Range(row, 1, row, Math.Max(colCount, 1));
                    titleRange.Style.Fill.BackgroundColor = XLColor.FromHtml(settings.TitleBackgroundColor);
                }
            }
            catch { }
        }

        private static void ApplyHeaderStyling(IXLWorksheet ws, int row, int colCount, ExcelExportSettings settings)
        {
            // With no columns, the header gets no styling at all.
            if (colCount <= 0) return;

            var headerRange = ws.Range(row, 1, row, colCount);

            if (settings.BoldHeaders)
                headerRange.Style.Font.Bold = true;

            // The header fill color is fixed and ignores the settings.
            headerRange.Style.Fill.BackgroundColor = XLColor.FromHtml("#E8F0FE");
            // A HeaderFontSize of 0 or less means the header inherits FontSize.
            var headerFontSize = settings.HeaderFontSize > 0 ? settings.HeaderFontSize : settings.FontSize;
            headerRange.Style.Font.FontSize = headerFontSize;

            try
            {
                if (!string.IsNullOrEmpty(settings.HeaderFontColor))
                    headerRange.Style.Font.FontColor = XLColor.FromHtml(settings.HeaderFontColor);
            }
            catch { }

            headerRange.Style.Alignment.Horizontal = ParseHorizontalAlignment(settings.HeaderAlignment);

            // A height of 0 leaves Excel's automatic row height.
            if (settings.HeaderRowHeight > 0)
                ws.Row(row).Height = settings.HeaderRowHeight;
        }

        private static void ApplyDataFormatting(IXLWorksheet ws, int firstDataRow, int lastDataRow, int colCount, ExcelExportSettings settings)
        {
            // Styles only the data rows. Title, header and the delivery TOTAL row are outside this
            // range.
            if (colCount <= 0) return;

            var dataRange = ws.Range(firstDataRow, 1, lastDataRow, colCount);

            if (!string.IsNullOrEmpty(settings.FontFamily))
                dataRange.Style.Font.FontName = settings.FontFamily;

            dataRange.Style.Font.FontSize = settings.FontSize;
            dataRange.Style.Alignment.Horizontal = ParseHorizontalAlignment(settings.DataAlignment);

            // 📏 Înălțime rând
            if (settings.RowHeight > 0)
            {
                for (int r = firstDataRow; r <= lastDataRow; r++)
                    ws.Row(r).Height = settings.RowHeight;
            }

            // 🎨 Alternating rows
            if (settings.UseAlternatingRows && !string.IsNullOrEmpty(settings.AlternatingRowColor))
            {
                try
                {
                    var altColor = XLColor.FromHtml(settings.AlternatingRowColor);
                    for (int r = firstDataRow; r <= lastDataRow; r++)
                    {
                        // The offset from the first data row decides the stripe. Offsets 1, 3, 5
                        // get the color, so the second, fourth and sixth products are shaded and
                        // the first stays plain.
                        if ((r - firstDataRow) % 2 == 1) // rânduri pare = alternate
                            ws.Range(r, 1, r, colCount).Style.Fill.BackgroundColor = altColor;
                    }
                }
                catch { }
            }
        }

        private static void ApplyConditionalFormatting(IXLWorksheet ws, int firstDataRow, int lastDataRow,
            List<ExcelColumn> columns, ExcelExportSettings settings)
        {
            // Găsește range-ul de coloane de date (exclude product column)
            int firstDataCol = -1, lastDataCol = -1;
            // Finds the one-based span from the first to the last non-product column. Example:
            // product, demand, total gives columns 2 to 3.
            for (int c = 0; c < columns.Count; c++)
            {
                if (columns[c].Key != "product")
                {
                    if (firstDataCol < 0) firstDataCol = c + 1;
                    lastDataCol = c + 1;
                }
            }

            // If every visible column is the product column, nothing is highlighted.
            if (firstDataCol < 0 || lastDataCol < 0) return;
            ApplyConditionalFormattingRange(ws, firstDataRow, lastDataRow, firstDataCol, lastDataCol, settings);
        }

        private static void ApplyConditionalFormattingRange(IXLWorksheet ws, int firstDataRow, int lastDataRow,
            int startCol, int endCol, ExcelExportSettings settings)
        {
            for (int r = firstDataRow; r <= lastDataRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    var cell = ws.Cell(r, c);
                    // Cells whose value cannot be read as a number are skipped.
                    if (!cell.TryGetValue<double>(out var numVal))
                        continue;

                    // Only the first matching rule colors a cell: zero, then negative, then above
                    // threshold. Example: with TargetThreshold 100, a value of 150 gets the
                    // above-target color and exactly 100 gets none. A bad color string throws, and
                    // the empty catch leaves that cell uncolored.
                    try
                    {
                        // Colorează doar dacă highlight e activ
                        if (settings.HighlightZeros && numVal == 0)
                        {
                            cell.Style.Fill.BackgroundColor = XLColor.FromHtml(settings.HighlightZeroColor);
                        }
                        else if (settings.HighlightNegatives && numVal < 0)
                        {
                            cell.Style.Fill.BackgroundColor = XLColor.FromHtml(settings.HighlightNegativeColor);
                        }
                        else if (settings.HighlightAboveTarget && numVal > settings.TargetThreshold)
                        {
                            cell.Style.Fill.BackgroundColor = XLColor.FromHtml(settings.HighlightAboveTargetColor);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Runs last so auto-fit and borders see the finished content. FreezeRows(headerRow)
        /// freezes rows 1 through headerRow: rows 1–2 without a logo, or 1–6 with one, since the
        /// logo pushes the title to row 5.
        /// </summary>
        private static void ApplySheetSettings(IXLWorksheet ws, int headerRow, int colCount, ExcelExportSettings settings)
        {
            // Freeze header rows
            if (settings.FreezeHeaderRow)
                ws.SheetView.FreezeRows(headerRow);

            // Auto-size columns
            if (settings.AutoFitColumns && colCount > 0)
                ws.Columns(1, colCount).AdjustToContents();

            // Borduri
            if (settings.ShowBorders && colCount > 0)
            {
                // The used range includes the title row and any TOTAL row, so borders frame the
                // whole written table, not just the data.
                var usedRange = ws.RangeUsed();
                if (usedRange != null)
                {
                    var borderStyle = ParseBorderStyle(settings.BorderStyle);
                    // The value "none" turns borders off completely, including their color.
                    if (borderStyle != XLBorderStyleValues.None)
                    {
                        usedRange.Style.Border.InsideBorder = borderStyle;
                        usedRange.Style.Border.OutsideBorder = borderStyle;

                        try
                        {
                            if (!string.IsNullOrEmpty(settings.BorderColor))
                            {
                                var borderColor = XLColor.FromHtml(settings.BorderColor);
                                usedRange.Style.Border.InsideBorderColor = borderColor;
                                usedRange.Style.Border.OutsideBorderColor = borderColor;
                            }
                        }
                        catch { }
                    }
                }
            }

            // 📄 Orientare pagină
            if (string.Equals(settings.PageOrientation, "portrait", StringComparison.OrdinalIgnoreCase))
                ws.PageSetup.PageOrientation = XLPageOrientation.Portrait;
            else
                ws.PageSetup.PageOrientation = XLPageOrientation.Landscape;

            // Font general pentru toate celulele
            if (!string.IsNullOrEmpty(settings.FontFamily))
            {
                // Applies FontFamily again to the whole used range, which reaches the title and
                // header cells that ApplyDataFormatting left untouched.
                var allCells = ws.RangeUsed();
                if (allCells != null)
                    allCells.Style.Font.FontName = settings.FontFamily;
            }
        }

        // ═══════════════════════════════════════════════
        //  HELPERI PENTRU FORMATARE
        // ═══════════════════════════════════════════════

        /// <summary>
        /// Convert Left/Center/Right → XLAlignmentHorizontalValues.
        /// </summary>
        private static XLAlignmentHorizontalValues ParseHorizontalAlignment(string alignment)
        {
            // Case-insensitive. A null or unrecognized value gives Left.
            return alignment?.ToLowerInvariant() switch
            {
                "center" => XLAlignmentHorizontalValues.Center,
                "right" => XLAlignmentHorizontalValues.Right,
                _ => XLAlignmentHorizontalValues.Left
            };
        }

        /// <summary>
        /// Convert Thin/Medium/Thick → XLBorderStyleValues.
        /// </summary>
        private static XLBorderStyleValues ParseBorderStyle(string style)
        {
            // Case-insensitive. A null or unrecognized value gives Thin, so borders are still
            // drawn unless the value is "none".
            return style?.ToLowerInvariant() switch
            {
                "thin" => XLBorderStyleValues.Thin,
                "medium" => XLBorderStyleValues.Medium,
                "thick" => XLBorderStyleValues.Thick,
                "double" => XLBorderStyleValues.Double,
                "dotted" => XLBorderStyleValues.Dotted,
                "dashed" => XLBorderStyleValues.Dashed,
                "none" => XLBorderStyleValues.None,
                _ => XLBorderStyleValues.Thin
            };
        }

        private static string SanitizeSheetName(string name)
        {
            // Removes the characters Excel forbids in sheet names. Blank input, or a name left
            // blank after cleaning, becomes Sheet1. Example: "Zona A/B" gives "Zona AB".
            if (string.IsNullOrWhiteSpace(name)) return "Sheet1";

            string clean = name
                .Replace("\\", "")
                .Replace("/", "")
                .Replace("?", "")
                .Replace("*", "")
                .Replace(":", "")
                .Replace("[", "")
                .Replace("]", "");

            // Truncates to Excel's 31-character sheet-name limit. This happens after the removals,
            // so removed characters do not count toward the limit.
            if (clean.Length > 31)
                clean = clean.Substring(0, 31);

            return string.IsNullOrWhiteSpace(clean) ? "Sheet1" : clean;
        }
    }
}
