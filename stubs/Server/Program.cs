// Stand-in for the company's backend, written from the app's calls: the host. It binds to
// 127.0.0.1 on the port in NORROVIO_SERVER_PORT (default 5080) or on --urls, keeps its store in
// NORROVIO_SERVER_DATA when that is set, and can be started in-process by tests through
// BackendServer.Start(url, dataDir) on a free loopback port (port 0 picks one).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace NORROVIO.Server;

public static class Program
{
    public static void Main(string[] args)
    {
        var i = Array.FindIndex(args, a => a.Equals("--urls", StringComparison.OrdinalIgnoreCase));
        var url = i >= 0 && i + 1 < args.Length ? args[i + 1]
            : "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("NORROVIO_SERVER_PORT") is { Length: > 0 } p ? p : "5080");
        using var server = BackendServer.Start(url, Environment.GetEnvironmentVariable("NORROVIO_SERVER_DATA"));
        Console.WriteLine($"NORROVIO stand-in backend listening on {server.BaseUrl}");
        server.App.WaitForShutdown();
    }
}

/// <summary>A started server: its base address (ending in '/'), the app and the store. Disposing stops it.</summary>
public sealed class RunningServer : IDisposable, IAsyncDisposable
{
    public required WebApplication App { get; init; }
    public required Store Store { get; init; }
    public required string BaseUrl { get; init; }
    public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();
    public async ValueTask DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
    }
}

public static class BackendServer
{
    public static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>Builds the app on url (e.g. http://127.0.0.1:0) with its store in dataDir (null: memory only).</summary>
    public static WebApplication Build(string url, string? dataDir) => Build(url, new Store(dataDir));

    static WebApplication Build(string url, Store store)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            // The app joins a base ending in '/' with paths that may start with '/', and its
            // constants differ in case: collapse '//' and drop a trailing '/'; routing ignores case.
            var path = Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/");
            ctx.Request.Path = path.Length > 1 ? path.TrimEnd('/') : path;
            try { await next(ctx); }
            catch (ApiError e) { await e.Result.ExecuteAsync(ctx); }
            catch (Exception e) when (!ctx.Response.HasStarted)
            {
                app.Logger.LogError(e, "request failed");
                await Api.Err(500, "ERROR", "Sorry, something went wrong", friendly: false).ExecuteAsync(ctx);
            }
        });
        app.UseRouting();
        Endpoints.Map(app, store);
        return app;
    }

    /// <summary>Builds and starts the server; the result's BaseUrl holds the bound address.</summary>
    public static RunningServer Start(string url, string? dataDir)
    {
        var store = new Store(dataDir);
        var app = Build(url, store);
        app.StartAsync().GetAwaiter().GetResult();
        var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return new RunningServer { App = app, Store = store, BaseUrl = bound.TrimEnd('/') + "/" };
    }
}
