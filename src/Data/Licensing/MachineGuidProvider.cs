/*
 * Returns a per-user GUID stored in a file under local application data. The file is created on
 * first use, and rewritten when its content doesn't parse as a GUID.
 */
using System;
using System.IO;
using System.Text;

namespace ProductionZoneTemplatesApp.Data.Licensing;

public static class MachineGuidProvider
{
    private static string BaseDir =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelneVel");

    private static string MachineGuidPath => Path.Combine(BaseDir, "machine.guid");

    private static readonly object Gate = new();

    public static string GetOrCreate()
    {
        // The lock serializes callers within this process only.
        lock (Gate)
        {
            Directory.CreateDirectory(BaseDir);

            if (File.Exists(MachineGuidPath))
            {
                var existing = File.ReadAllText(MachineGuidPath, Encoding.UTF8).Trim();
                if (Guid.TryParse(existing, out var parsed))
                    return parsed.ToString();
            }

            // Reached when the file is missing or unreadable as a GUID; the new value overwrites
            // it.
            var guid = Guid.NewGuid();
            File.WriteAllText(MachineGuidPath, guid.ToString(), Encoding.UTF8);
            return guid.ToString();
        }
    }
}
