using System;
using System.Collections.Generic;

namespace ProductionZoneTemplatesApp.Data
{
    /// <summary>
    /// Definește o coloană exportabilă cu config de afișare.
    /// Flag Visible permite ascunderea coloanelor inutile din export.
    /// </summary>
    public sealed class ExcelColumn
    {
        /// <summary>
        /// Cheie internă: "product", "demand", "remaining", "stock", "produced", "total".
        /// </summary>
        public string Key { get; set; } = "";

        /// <summary>
        /// Eticheta afișată în header Excel (în română).
        /// </summary>
        public string Label { get; set; } = "";

        /// <summary>
        /// Dacă e false, coloana nu apare în export.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Ordine în fișier Excel: 0 = product, 1 = demand, 2 = remaining, ...
        /// </summary>
        public int Order { get; set; }
    }

    /// <summary>
    /// Settings complete pentru export Excel.
    /// Suportă: ziua exportului, coloane custom, filtrare zeros, etc.
    /// </summary>
    public sealed class ExcelExportSettings
    {
        // 📅 Dată
        /// <summary>
        /// "today" = data curentă, "custom" = data selectată, "file" = data fișierului producții.
        /// </summary>
        public string DateMode { get; set; } = "today"; // today | custom | file

        /// <summary>
        /// Data custom când DateMode = "custom".
        /// </summary>
        public DateTime? CustomDate { get; set; }

        /// <summary>
        /// Afișează data în titlu.
        /// </summary>
        public bool ShowDate { get; set; } = true;

        // 📊 Coloane
        /// <summary>
        /// Configurarea coloanelor exportabile (ordine + visibility).
        /// </summary>
        public List<ExcelColumn> Columns { get; set; } = GetDefaultColumns();

        /// <summary>
        /// Magazine ca coloane (true) sau rânduri (false).
        /// </summary>
        public bool StoresAsColumns { get; set; } = true;

        /// <summary>
        /// Dacă e true, produsele cu toate zerourile nu apar.
        /// </summary>
        public bool HideZeroProducts { get; set; } = true;

        /// <summary>
        /// Dacă e true, celulele cu 0 sunt lăsate goale.
        /// </summary>
        public bool BlankForZero { get; set; } = true;

        /// <summary>
        /// Include rândul/coloana TOTAL.
        /// </summary>
        public bool ShowTotal { get; set; } = true;

        /// <summary>
        /// Afișează prețul.
        /// </summary>
        public bool ShowPrice { get; set; }

        // 📝 Formatare
        public double FontSize { get; set; } = 9;
        /// <summary>
        /// Affects only the header row; the title is always bold.
        /// </summary>
        public bool BoldHeaders { get; set; } = true;
        /// <summary>
        /// Borders cover the whole used range, title and TOTAL row included. BorderStyle "None"
        /// disables them even when this is true.
        /// </summary>
        public bool ShowBorders { get; set; } = true;
        /// <summary>"landscape" sau "portrait".</summary>
        public string PageOrientation { get; set; } = "landscape";
        /// <summary>
        /// Freezing covers all rows up to the header, logo space and title included.
        /// </summary>
        public bool FreezeHeaderRow { get; set; } = true;
        public bool AutoFitColumns { get; set; } = true;
        /// <summary>
        /// Used only by the delivery export, where it rotates route headers by 90 degrees.
        /// </summary>
        public bool VerticalStoreHeaders { get; set; }

        // 🎨 Highlight zeros
        public bool HighlightZeros { get; set; }
        /// <summary>
        /// Colours are parsed as HTML hex strings. A colour that fails to parse leaves the cell
        /// without a fill instead of stopping the export.
        /// </summary>
        public string HighlightZeroColor { get; set; } = "#FFF3CD";       // Amber pale
        public bool HighlightNegatives { get; set; }
        public string HighlightNegativeColor { get; set; } = "#F8D7DA";  // Red pale
        public bool HighlightAboveTarget { get; set; }
        /// <summary>
        /// Compared with strict greater-than, so the threshold value itself is not highlighted.
        /// </summary>
        public int TargetThreshold { get; set; } = 100;
        public string HighlightAboveTargetColor { get; set; } = "#D4EDDA"; // Green pale

        // 🎨 Alternating rows
        public bool UseAlternatingRows { get; set; }
        /// <summary>
        /// Applied to every second data row, starting with the second one.
        /// </summary>
        public string AlternatingRowColor { get; set; } = "#F8F9FA";     // Cool gray pale

        // 🏷️ Grupare magazine
        public bool MergeStoreHeaders { get; set; }

        // 🎨 Fonturi
        /// <summary>Font global pentru tot: Calibri, Arial, Verdana, Segoe UI.</summary>
        public string FontFamily { get; set; } = "Segoe UI";
        /// <summary>
        /// Negative values fall back to FontSize as well.
        /// </summary>
        public double HeaderFontSize { get; set; }                         // Dacă 0, inherit FontSize
        /// <summary>Culoare text header: #000000 = negru.</summary>
        public string HeaderFontColor { get; set; } = "#000000";           // Black default

        // 🎨 Borduri
        /// <summary>Tip bordură: Thin, Medium, Thick, Double, Dotted, Dashed, None.</summary>
        public string BorderStyle { get; set; } = "Thin";                 // Thin | Medium | Thick | Double | Dotted | Dashed | None
        /// <summary>Culoare bordură: #D0D0D0 = gri deschis.</summary>
        public string BorderColor { get; set; } = "#D0D0D0";             // Light gray default

        // 📋 Antet companie
        public bool ShowCompanyLogo { get; set; }
        /// <summary>Calea completă către logo.</summary>
        public string CompanyLogoPath { get; set; } = "";                  // Path la logo

        // 📏 Padding & stilizare
        public double RowHeight { get; set; }                              // 0 = auto, else set height in points
        /// <summary>
        /// Values of 0 or less leave Excel's default row height.
        /// </summary>
        public double HeaderRowHeight { get; set; }                        // 0 = auto
        public string TitleFontColor { get; set; } = "#000000";           // Black default
        /// <summary>
        /// When empty, no fill is set on the title row.
        /// </summary>
        public string TitleBackgroundColor { get; set; } = "";             // Empty = white

        // 🔢 Formatare număr
        public string DataAlignment { get; set; } = "Left";               // "Left" | "Center" | "Right"
        /// <summary>
        /// Matched case-insensitively. Unrecognised values give Left, not Center.
        /// </summary>
        public string HeaderAlignment { get; set; } = "Center";           // "Left" | "Center" | "Right"
        /// <summary>
        /// When empty, no number format is set. Otherwise it also applies to cells left blank by
        /// BlankForZero.
        /// </summary>
        public string NumberFormatQuantity { get; set; } = "#,##0";       // Pentru cantități (zero trailing)
        public string NumberFormatCurrency { get; set; } = "#,##0.00";   // Pentru sume

        // ═══════════════════════════════════════════════
        //  DEFAULT CONFIG
        // ═══════════════════════════════════════════════

        /// <summary>
        /// Coloanele vizibile default: Produs, Cerere, Rămas, Stoc, Produs, TOTAL.
        /// </summary>
        public static List<ExcelColumn> GetDefaultColumns() => new()
        {
            new() { Key = "product", Label = "Produs", Visible = true, Order = 0 },
            new() { Key = "demand", Label = "Cerere", Visible = true, Order = 1 },
            new() { Key = "remaining", Label = "Ramas", Visible = true, Order = 2 },
            new() { Key = "stock", Label = "Stoc", Visible = true, Order = 3 },
            new() { Key = "produced", Label = "Produs", Visible = true, Order = 4 },
            new() { Key = "total", Label = "TOTAL", Visible = true, Order = 5 }
        };
    }
}
