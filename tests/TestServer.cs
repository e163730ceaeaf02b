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

    public int ContentPageRequests { get; private set; }

    public HttpClient CreateClient() => _factory.CreateDefaultClient(new Counter(this));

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
