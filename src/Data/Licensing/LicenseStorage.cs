/*
 * Keeps the license token as a UTF-8 text file named license.token in a per-application folder
 * under the user's local application data. Values are trimmed on both write and read, and a blank
 * file reads as null, so callers only need to test for null. File system exceptions are not caught
 * here.
 */
using System;
using System.IO;
using System.Text;

namespace ProductionZoneTemplatesApp.Data.Licensing;

public static class LicenseStorage
{
    private static string BaseDir =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelneVel");

    private static string AppDir(string appName) => Path.Combine(BaseDir, appName);

    private static string TokenPath(string appName) => Path.Combine(AppDir(appName), "license.token");

    public static string? ReadToken(string appName)
    {
        var path = TokenPath(appName);
        if (!File.Exists(path)) return null;
        var s = File.ReadAllText(path, Encoding.UTF8).Trim();
        return string.IsNullOrWhiteSpace(s) ? null : s;
    }

    public static void WriteToken(string appName, string token)
    {
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Token is required", nameof(token));

        // CreateDirectory does nothing if the folder already exists; WriteAllText overwrites any
        // previous token.
        Directory.CreateDirectory(AppDir(appName));
        File.WriteAllText(TokenPath(appName), token.Trim(), Encoding.UTF8);
    }

    public static void DeleteToken(string appName)
    {
        var path = TokenPath(appName);
        if (File.Exists(path))
            File.Delete(path);
    }
}
