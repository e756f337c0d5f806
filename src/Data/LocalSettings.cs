/*
 * Persists one display setting in a JSON file under the user's local application data, loading it
 * lazily on first access. A shared lock covers reading and writing the file. The setter clamps the
 * value and saves it immediately. A missing or unreadable file leaves the default of 26, and write
 * errors are ignored.
 */
using System;
using System.IO;
using System.Text.Json;

namespace ProductionZoneTemplatesApp.Data
{
    /// <summary>
    /// Setări locale (nu intră în versionare) – scrise în LocalApplicationData\BelneVel\ProductionZoneTemplatesApp\settings.json
    /// </summary>
    public static class LocalSettings
    {
        private static readonly object _lock = new();
        private static SettingsModel _model = new SettingsModel();
        private static bool _loaded = false;

        private sealed class SettingsModel
        {
            public int TileProductNameFontSize { get; set; } = 26;
        }

        private static string DirPath
        {
            get
            {
                var baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(baseDir, "BelneVel", "ProductionZoneTemplatesApp");
            }
        }

        private static string FilePath => Path.Combine(DirPath, "settings.json");

        private static void EnsureLoaded()
        {
            lock (_lock)
            {
                if (_loaded) return;
                // Set before reading, so a missing or broken file is not retried during the
                // process lifetime.
                _loaded = true;
                try
                {
                    if (!File.Exists(FilePath))
                        return;

                    var json = File.ReadAllText(FilePath);
                    var parsed = JsonSerializer.Deserialize<SettingsModel>(json);
                    // A property absent from the JSON keeps its default of 26.
                    if (parsed != null)
                        _model = parsed;
                }
                catch
                {
                    // utilize defaults dacă parsing eșuează
                    _model = new SettingsModel();
                }
            }
        }

        private static void Save()
        {
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(DirPath);
                    var json = JsonSerializer.Serialize(_model, new JsonSerializerOptions
                    {
                        WriteIndented = true
                    });
                    File.WriteAllText(FilePath, json);
                }
                catch
                {
                    // ignoră – nu blocăm runtime-ul
                }
            }
        }

        // ---- Public API ----
        public static int TileProductNameFontSize
        {
            get
            {
                EnsureLoaded();
                return _model.TileProductNameFontSize;
            }
            set
            {
                EnsureLoaded();
                // clamp rezonabil
                int clamped = Math.Clamp(value, 12, 120);
                _model.TileProductNameFontSize = clamped;
                // Each assignment writes the whole file immediately.
                Save();
            }
        }
    }
}
