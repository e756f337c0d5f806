/*
 * Logs employees in by username and owners by email and password, posting to the API and turning
 * each reply into a LoginResult. When the server asks for a code, the owner's email and password
 * stay in the singleton's fields until Complete2FAAsync succeeds for that email. A successful
 * owner login stores a salted PBKDF2 hash, and SyncEmployeeListAsync stores the employee list, so
 * the TryOffline methods can check logins against these files without the server.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using ProductionZoneTemplatesApp.Data;
using ProductionZoneTemplatesApp.Services.Errors;

namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// PostLoginAsync sets one outcome: Success, RequiresTwoFactor or ErrorMessage; TempEmail is added
/// only by LoginOwnerAsync for the code step.
/// </summary>
public sealed class LoginResult
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public bool RequiresTwoFactor { get; set; }
    public string? TempEmail { get; set; }
}

/// <summary>
/// Autentificare: angajați după utilizator, proprietari cu email + parolă (și cod de verificare când serverul îl cere).
/// Online prin ApiHttp; offline din lista de angajați și datele proprietarului păstrate în
/// LocalApplicationData\BelneVel\ProductionZoneTemplatesApp.
/// </summary>
public sealed class AuthService
{
    public static AuthService Instance { get; } = new();

    /// <summary>
    /// Kept on the shared Instance between calls; LoginOwnerAsync sets them and Complete2FAAsync
    /// clears them only after a matching success.
    /// </summary>
    private string? _pendingOwnerEmail;
    private string? _pendingOwnerPassword;

    private sealed class EmployeeDto
    {
        public string username { get; set; } = "";
        public bool active { get; set; }
    }

    private sealed class LoginResp
    {
        public bool requiresTwoFactor { get; set; }
    }

    private sealed class OwnerCredentials
    {
        public string email { get; set; } = "";
        public string salt { get; set; } = "";
        public string hash { get; set; } = "";
    }

    private static string DirPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelneVel", AppConfig.AppName);

    private static string EmployeesPath => Path.Combine(DirPath, "employees.json");
    private static string OwnerPath => Path.Combine(DirPath, "owner.json");

    public async Task SyncEmployeeListAsync(CancellationToken ct)
    {
        // A null body is stored as an empty list, which overwrites the previous file and makes
        // offline employee login fail for every username.
        var employees = await ApiHttp.GetAsync<List<EmployeeDto>>("/api/auth/employees") ?? new List<EmployeeDto>();
        Directory.CreateDirectory(DirPath);
        await File.WriteAllTextAsync(EmployeesPath, JsonSerializer.Serialize(employees), ct);
    }

    public Task<LoginResult> LoginEmployeeAsync(string username, CancellationToken ct) =>
        PostLoginAsync("/api/auth/employee-login", new { username }, "Utilizator inexistent sau dezactivat");

    public async Task<LoginResult> LoginOwnerAsync(string email, string password, CancellationToken ct)
    {
        var result = await PostLoginAsync("/api/auth/owner-login", new { email, password }, "Email sau parola incorecta");
        // A two-factor reply has Success false, so nothing is saved to disk until the code is
        // verified.
        if (result.RequiresTwoFactor)
        {
            // Parola se păstrează doar în memorie, până la pasul cu codul
            result.TempEmail = email;
            _pendingOwnerEmail = email;
            _pendingOwnerPassword = password;
        }
        else if (result.Success)
        {
            SaveOwner(email, password);
        }
        return result;
    }

    public async Task<LoginResult> Complete2FAAsync(string email, string code, CancellationToken ct)
    {
        var result = await PostLoginAsync("/api/auth/verify-2fa", new { email, code }, "Cod invalid");
        // The password is stored only if the verified email is the one that asked for a code;
        // otherwise the pending pair stays in memory.
        if (result.Success && email == _pendingOwnerEmail && _pendingOwnerPassword != null)
        {
            SaveOwner(email, _pendingOwnerPassword);
            _pendingOwnerEmail = null;
            _pendingOwnerPassword = null;
        }
        return result;
    }

    public bool TryOfflineEmployeeLogin(string username)
    {
        var employees = ReadJson<List<EmployeeDto>>(EmployeesPath);
        // Needs an active entry whose username matches ignoring case; a missing file gives false.
        return employees != null && employees.Any(e => e.active && string.Equals(e.username, username, StringComparison.OrdinalIgnoreCase));
    }

    public bool TryOfflineOwnerLogin(string email, string password)
    {
        var owner = ReadJson<OwnerCredentials>(OwnerPath);
        if (owner == null || !string.Equals(owner.email, email, StringComparison.OrdinalIgnoreCase))
            return false;

        // Rehashing with the stored salt and comparing in fixed time means only the password from
        // the last successful online owner login passes.
        var hash = HashPassword(password, Convert.FromBase64String(owner.salt));
        return CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(owner.hash));
    }

    private static async Task<LoginResult> PostLoginAsync(string path, object body, string refusedMessage)
    {
        try
        {
            var resp = await ApiHttp.PostAsync<object, LoginResp>(path, body);
            // A null body or requiresTwoFactor false both count as success.
            return resp?.requiresTwoFactor == true
                ? new LoginResult { RequiresTwoFactor = true }
                : new LoginResult { Success = true };
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // A 401 means the server refused the credentials, so the caller's own message is
            // returned instead of the code registry text.
            return new LoginResult { ErrorMessage = refusedMessage };
        }
        catch (HttpRequestException ex)
        {
            // Server de neatins (fără status) sau altă eroare: mesajul din registrul de coduri
            return new LoginResult { ErrorMessage = ErrorCodes.Resolve((int?)ex.StatusCode, path).FriendlyRo };
        }
    }

    private static void SaveOwner(string email, string password)
    {
        // A fresh 16-byte salt per save gives a different stored hash for the same password; the
        // file holds one owner and is overwritten.
        var salt = RandomNumberGenerator.GetBytes(16);
        var owner = new OwnerCredentials
        {
            email = email,
            salt = Convert.ToBase64String(salt),
            hash = Convert.ToBase64String(HashPassword(password, salt))
        };
        Directory.CreateDirectory(DirPath);
        File.WriteAllText(OwnerPath, JsonSerializer.Serialize(owner));
    }

    /// <summary>
    /// SaveOwner and TryOfflineOwnerLogin both rely on these parameters, so changing them makes
    /// previously stored hashes stop matching.
    /// </summary>
    private static byte[] HashPassword(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(password, salt, 100_000, HashAlgorithmName.SHA256, 32);

    /// <summary>
    /// Returns null when the file is absent, which the TryOffline methods treat as a failed login.
    /// </summary>
    private static T? ReadJson<T>(string path) where T : class =>
        File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : null;
}
