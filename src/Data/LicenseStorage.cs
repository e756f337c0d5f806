/*
 * Stores a license token as trimmed UTF-8 text in a per-application folder under the user's local
 * application data. Load, save and delete each rebuild the same path from appName.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace ProductionZoneTemplatesApp.Data
{
    public static class LicenseStorage
    {
        private static string DefaultAppName
        {
            get
            {
                return Assembly.GetEntryAssembly()?.GetName().Name
                    ?? Assembly.GetExecutingAssembly().GetName().Name
                    ?? "BelneVel";
            }
        }

        public static string GetTokenPath(string appName)
        {
            // A blank appName is rejected before any path is built.
            if (string.IsNullOrWhiteSpace(appName))
                throw new ArgumentException("appName is required", nameof(appName));

            // IMPORTANT: must match Inno UserDataDir (%LOCALAPPDATA%\\BelneVel\\<AppName>)
            return Path.Combine(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "BelneVel",
                    appName),
                "license.token");
        }

        public static string? TryLoadToken(string appName)
        {
            var path = GetTokenPath(appName);
            // Returns null when the file is missing or holds only whitespace; read errors are not
            // caught here.
            if (!File.Exists(path)) return null;

            var raw = File.ReadAllText(path, Encoding.UTF8).Trim();
            return string.IsNullOrWhiteSpace(raw) ? null : raw;
        }

        public static void SaveToken(string appName, string token)
        {
            if (string.IsNullOrWhiteSpace(token)) throw new ArgumentException("token is required", nameof(token));
            var path = GetTokenPath(appName);
            // Creates the application folder so the first save succeeds.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, token.Trim(), Encoding.UTF8);
        }

        public static void DeleteToken(string appName)
        {
            var path = GetTokenPath(appName);
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
