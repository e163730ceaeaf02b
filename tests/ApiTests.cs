/*
 * Exercises the module's API clients and its content-page batching against an in-process
 * TestServer built from seed data. The first two tests call ContentManagementApiClient and
 * ContentManagementGuestApiClient over HTTP. The third resolves the render services from TestHost
 * and counts how many content-page requests reach the server. The fourth gives ContentPageHandler
 * a HeldGuestApi, so the test decides when each request is answered and with what.
 */
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Services;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Clients;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class ApiTests
{
    [Fact]
    public async Task Saved_layouts_and_slots_read_back_and_missing_ones_are_null()
    {
        // Each test builds its own server, so this test's saves are read back only by this test.
        var server = new TestServer();
        var api = new ContentManagementApiClient(server.CreateClient());

        var configuration = await api.GetLayoutConfiguration("home");
        configuration.Layouts[0].Rows.RemoveAt(0);
        await api.SaveLayoutConfiguration(configuration);
        await api.SaveContentSlot(new ContentSlotData { Id = "new-slot", Configuration = """{"Title":"Saved"}""" });

        Assert.Single((await api.GetLayoutConfiguration("home")).Layouts[0].Rows);
        Assert.Equal("""{"Title":"Saved"}""", (await api.GetContentSlot("new-slot")).Configuration);
        // A scope or key the server does not know comes back as null from each client, not as an
        // exception.
        Assert.Null(await api.GetLayoutConfiguration("nowhere"));
        Assert.Null(await api.GetContentSlot("nothing"));
        Assert.Null(await api.GetComponentConfiguration("nothing"));
        // The search ignores case, so "VISITORS" matches both groups whose names contain
        // "Visitors".
        Assert.Equal(new[] { "New Visitors", "Returning Visitors" }, await api.SearchExperienceGroups(new SearchRequest { SearchTerm = "VISITORS" }));
    }

    [Fact]
    public async Task Content_page_answers_a_layout_a_component_and_a_slot_in_one_batch()
    {
        var server = new TestServer();
        var guestApi = new ContentManagementGuestApiClient(server.CreateClient());

        // The unknown scopes "nowhere" and "nothing" are left out of the response, so each
        // dictionary checked below has exactly one entry.
        var page = await guestApi.GetContentPage(new ContentPageRequest
        {
            TraderLayoutScopes = { "home", "nowhere" },
            TraderComponentScopes = { "promotion" },
            ContentSlotScopes = { "promo-1", "nothing" }
        });

        var layout = Assert.Single(page.Layouts).Value;
        // The ended and the pending promotion are left out.
        Assert.Equal(new[] { "promo-1" }, layout.Rows[1].Containers[0].Items.Select(i => i.Id));
        // The template is sent with its {{Headline}} placeholder still in it, so it is filled on
        // the client.
        Assert.StartsWith("## {{Headline}}", Assert.Single(page.TraderComponents).Value.Template);
        Assert.Contains("Spring sale", Assert.Single(page.ContentSlots).Value);
    }

    [Fact]
    public async Task Render_services_called_together_share_one_content_page_request()
    {
        var server = new TestServer();
        using var context = TestHost.Create(server.CreateClient());

        // The three Get calls are started without awaiting, so all of them are outstanding at
        // once. A request count of 1 below shows that they were merged into one content-page
        // request.
        var layout = context.Services.GetRequiredService<IRenderTraderLayoutService>().Get("home");
        var component = context.Services.GetRequiredService<IRenderTraderComponentService>().Get("hero-banner");
        var slot = context.Services.GetRequiredService<IRenderContentSlotService>().Get("hero-1");
        await Task.WhenAll(layout, component, slot);

        Assert.Equal(1, server.ContentPageRequests);
        Assert.Equal(2, (await layout).Rows.Count);
        Assert.NotNull(await component);
        Assert.Contains("Welcome", await slot);
        // Cached: no further request.
        await context.Services.GetRequiredService<IRenderContentSlotService>().Get("hero-1");
        Assert.Equal(1, server.ContentPageRequests);
    }

    /// <summary>Answers each content page when the test says so.</summary>
    private class HeldGuestApi : IContentManagementGuestApi
    {
        /// <summary>
        /// Holds one completion source per request, in the order the requests arrive. The list is
        /// locked because the test reads it while the handler may be adding to it.
        /// </summary>
        public List<TaskCompletionSource<ContentPageResponse>> Pending { get; } = new();

        /// <summary>
        /// The returned task stays pending until the test sets a result or an exception on it.
        /// </summary>
        public Task<ContentPageResponse> GetContentPage(ContentPageRequest request)
        {
            var answer = new TaskCompletionSource<ContentPageResponse>();
            lock (Pending)
                Pending.Add(answer);
            return answer.Task;
        }
    }

    [Fact]
    public async Task A_batch_sent_while_another_is_in_flight_answers_its_own_callers_and_a_failed_one_throws_to_them()
    {
        var api = new HeldGuestApi();
        var handler = new ContentPageHandler(api);

        var first = handler.GetContentSlot("a");
        // Waiting until the first request has been sent makes "b" go out in a second request while
        // the first is still unanswered.
        Assert.True(SpinWait.SpinUntil(() => api.Pending.Count == 1, TimeSpan.FromSeconds(5)));
        var second = handler.GetContentSlot("b");
        Assert.True(SpinWait.SpinUntil(() => api.Pending.Count == 2, TimeSpan.FromSeconds(5)));
        // Each response carries only its own key. If "b" had been attached to the first request,
        // its caller would not get "B".
        api.Pending[0].SetResult(new ContentPageResponse { ContentSlots = { ["a"] = "A" } });
        api.Pending[1].SetResult(new ContentPageResponse { ContentSlots = { ["b"] = "B" } });

        Assert.Equal("A", await first.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal("B", await second.WaitAsync(TimeSpan.FromSeconds(5)));

        var failed = handler.GetContentSlot("c");
        Assert.True(SpinWait.SpinUntil(() => api.Pending.Count == 3, TimeSpan.FromSeconds(5)));
        // The failure must reach the caller of "c" as the same exception type, not as a null
        // result.
        api.Pending[2].SetException(new HttpRequestException("unreachable"));
        await Assert.ThrowsAsync<HttpRequestException>(() => failed.WaitAsync(TimeSpan.FromSeconds(5)));
    }
}
