using Microsoft.AspNetCore.Mvc.Testing;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// The stand-in server in-process, with a fresh store from its seed file; counts the content-page
/// requests that reach it.
/// </summary>
public sealed class TestServer : IDisposable
{
    private readonly WebApplicationFactory<Program> _factory = new();

    public int ContentPageRequests { get; private set; }

    public HttpClient CreateClient() => _factory.CreateDefaultClient(new Counter(this));

    public void Dispose() => _factory.Dispose();

    private class Counter(TestServer server) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.RequestUri!.AbsolutePath.EndsWith("/content-page"))
                server.ContentPageRequests++;
            return base.SendAsync(request, cancellationToken);
        }
    }
}
