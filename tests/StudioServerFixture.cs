using System;
using Microsoft.AspNetCore.Builder;

/// <summary>
/// The studio server on a free loopback port for a test class, with http_proxy pointing the game's WWW at it.
/// </summary>
public class StudioServerFixture : IDisposable
{
    private readonly WebApplication app;

    public string Address { get; }

    public StudioServerFixture()
    {
        app = StudioServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
        app.StartAsync().Wait();
        Address = System.Linq.Enumerable.First(app.Urls);
        Environment.SetEnvironmentVariable("http_proxy", Address);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        app.StopAsync().Wait();
        ((IDisposable)app).Dispose();
    }
}
