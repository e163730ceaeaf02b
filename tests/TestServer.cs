using Microsoft.AspNetCore.Mvc.Testing;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// The stand-in server in-process, with a fresh store from its seed file; counts the content-page
/// requests that reach it. The module sends its content-page batches from fire-and-forget tasks,
/// so the host is left to the end of the test run, and a late batch still gets its answer.
/// </summary>
public sealed class TestServer
{
    private readonly WebApplicationFactory<Program> _factory = new();

    private int _inFlight;
    private DateTime _lastActivity = DateTime.Now;

    public int ContentPageRequests { get; private set; }

    /// <summary>While set, every request fails as if the server could not be reached.</summary>
    public bool Unreachable { get; set; }

    /// <summary>
    /// Waits until no request has been in flight for a while, so that the components have loaded.
    /// </summary>
    public void Settle() => SpinWait.SpinUntil(() => _inFlight == 0 && DateTime.Now - _lastActivity > TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(5));

    public HttpClient CreateClient() => _factory.CreateDefaultClient(new Counter(this));

    private class Counter(TestServer server) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (server.Unreachable)
                throw new HttpRequestException("The server cannot be reached.");
            Interlocked.Increment(ref server._inFlight);
            if (request.RequestUri!.AbsolutePath.EndsWith("/content-page"))
                server.ContentPageRequests++;
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            finally
            {
                server._lastActivity = DateTime.Now;
                Interlocked.Decrement(ref server._inFlight);
            }
        }
    }
}
