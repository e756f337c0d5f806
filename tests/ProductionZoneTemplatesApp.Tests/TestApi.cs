using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using ProductionZoneTemplatesApp.Data;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProductionZoneTemplatesApp.Tests;

public static class TestProfile
{
    // Profilul utilizatorului (LocalApplicationData, ApplicationData) se mută într-un folder temporar
    [ModuleInitializer]
    public static void UseTemporaryProfile()
    {
        // On Linux and macOS, .NET reads LocalApplicationData from XDG_DATA_HOME and
        // ApplicationData from XDG_CONFIG_HOME, so each run gets a new, empty profile. On Windows
        // these variables are not read.
        var root = Path.Combine(Path.GetTempPath(), "flowzone-tests-" + Guid.NewGuid().ToString("N"));
        foreach (var (variable, folder) in new[] { ("XDG_DATA_HOME", "data"), ("XDG_CONFIG_HOME", "config") })
            Environment.SetEnvironmentVariable(variable, Directory.CreateDirectory(Path.Combine(root, folder)).FullName);
    }
}

/// <summary>
/// API servit de test pe 127.0.0.1; ApiHttp.BaseUrl îl indică. Cererile primite sunt păstrate.
/// </summary>
public sealed class TestApi : IDisposable
{
    /// <summary>
    /// Path holds the path plus the query string, so handlers can match "?zoneId=3".
    /// </summary>
    public sealed record Request(string Method, string Path, string Body, NameValueCollection Headers);

    private readonly HttpListener _listener = new();
    private readonly Func<Request, (int Status, string Json)> _handler;

    public List<Request> Requests { get; } = new();
    public string BaseUrl { get; } = UnusedUrl();

    public TestApi(Func<Request, (int Status, string Json)> handler)
    {
        _handler = handler;
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        _ = Task.Run(ServeAsync);
        // This changes the shared ApiHttp.BaseUrl, and Dispose does not set it back.
        ApiHttp.BaseUrl = BaseUrl;
    }

    /// <summary>Adresa unui port liber pe care nu ascultă nimeni.</summary>
    public static string UnusedUrl()
    {
        // Port 0 lets the OS choose a free port. Stopping the listener leaves that port unused, so
        // it serves both as a free address for HttpListener and as a server that cannot be
        // reached.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return $"http://127.0.0.1:{port}";
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once the listener is closed, and that ends the loop.
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }

            var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
            var request = new Request(ctx.Request.HttpMethod, ctx.Request.Url!.PathAndQuery, body, ctx.Request.Headers);
            // ServeAsync runs on a thread-pool thread while the test reads Requests, so adding to
            // the list is locked.
            lock (Requests) Requests.Add(request);

            var (status, json) = _handler(request);
            // An empty json string gives a response with an empty body.
            var bytes = Encoding.UTF8.GetBytes(json);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
