/*
 * Keeps one cached ExcelExportSettings object, loaded lazily from a JSON file in the user's
 * roaming application data folder and written back by Save. Load, Save and Reload all share the
 * cached field under a single lock. Load returns the cached object once it exists, Save replaces
 * it before writing, and Reload only clears it so the next Load reads the file again. Read or
 * parse failures are logged and fall back to default settings.
 */
using System;
using System.IO;
using System.Text.Json;
using Serilog;
using ProductionZoneTemplatesApp.Data.Interfaces;

namespace ProductionZoneTemplatesApp.Data
{
    /// <summary>
    /// Singleton settings service pentru Excel export.
    /// Salvat în %APPDATA%\BelneVel\ProductionZone\excel_export_settings.json.
    /// </summary>
    public class ExcelExportSettingsService : IExcelExportSettingsService
    {
        private static readonly ExcelExportSettingsService _instance = new();
        public static ExcelExportSettingsService Instance => _instance;

        private readonly object _lock = new();
        private ExcelExportSettings? _cached;

        private static string FilePath
        {
            get
            {
                // Every read of this property creates the folder if it is missing, so Load and
                // Save need no separate directory check.
                var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "BelneVel", "ProductionZone");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "excel_export_settings.json");
            }
        }

        /// <summary>
        /// Încarcă settings din disk. Creează default dacă fișierul lipsește.
        /// </summary>
        public ExcelExportSettings Load()
        {
            lock (_lock)
            {
                // Every Load after the first returns the same object, so changes a caller makes to
                // it are visible to later callers without calling Save.
                if (_cached != null) return _cached;

                try
                {
                    if (File.Exists(FilePath))
                    {
                        var json = File.ReadAllText(FilePath);
                        // A file that parses to null gets defaults.
                        _cached = JsonSerializer.Deserialize<ExcelExportSettings>(json) ?? new ExcelExportSettings();
                    }
                    else
                    {
                        _cached = new ExcelExportSettings();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[ExcelExportSettings] Load error");
                    // Defaults are cached after a failed read, so a bad file is not read again
                    // until Reload is called.
                    _cached = new ExcelExportSettings();
                }

                return _cached;
            }
        }

        /// <summary>
        /// Salvează settings pe disk.
        /// </summary>
        public void Save(ExcelExportSettings settings)
        {
            lock (_lock)
            {
                // The cache is updated before writing, so the new settings stay in memory even
                // when the write fails.
                _cached = settings;
                try
                {
                    var json = JsonSerializer.Serialize(settings, new JsonSerializerOptions { WriteIndented = true });
                    File.WriteAllText(FilePath, json);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[ExcelExportSettings] Save error");
                }
            }
        }

        /// <summary>
        /// Reîncarcă settings de pe disk (bypass cache).
        /// </summary>
        public void Reload()
        {
            lock (_lock)
            {
                // Does no disk access itself; the next Load reads the file.
                _cached = null;
            }
        }

        // ═══════════════════════════════════════════════
        //  Static shims (DEPRECATED — folosiți Instance)
        // ═══════════════════════════════════════════════

        /// <summary>[OBSOLETE] Use Instance.Load()</summary>
        public static ExcelExportSettings LoadStatic() => Instance.Load();

        /// <summary>[OBSOLETE] Use Instance.Save(settings)</summary>
        public static void SaveStatic(ExcelExportSettings settings) => Instance.Save(settings);

        /// <summary>[OBSOLETE] Use Instance.Reload()</summary>
        public static void ReloadStatic() => Instance.Reload();
    }
}
