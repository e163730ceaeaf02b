using Microsoft.AspNetCore.Mvc.Testing;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// The stand-in server in-process, with a fresh store from its seed file; counts the content-page
/// requests that reach it, and on Dispose lets the requests in flight finish first.
/// </summary>
public sealed class TestServer : IDisposable
{
    private readonly WebApplicationFactory<Program> _factory = new();
    private int _inFlight;
    private DateTime _lastRequest = DateTime.Now;

    public int ContentPageRequests { get; private set; }

    public HttpClient CreateClient() => _factory.CreateDefaultClient(new Counter(this));

    public void Dispose()
    {
        // The content-page batch is sent 50 ms after the last Get, from a fire-and-forget task.
        SpinWait.SpinUntil(() => _inFlight == 0 && DateTime.Now - _lastRequest > TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(5));
        _factory.Dispose();
    }

    private class Counter(TestServer server) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref server._inFlight);
            server._lastRequest = DateTime.Now;
            if (request.RequestUri!.AbsolutePath.EndsWith("/content-page"))
                server.ContentPageRequests++;
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            finally
            {
                Interlocked.Decrement(ref server._inFlight);
            }
        }
    }
}
