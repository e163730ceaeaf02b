/*
 * Calls the content-management endpoints over HTTP with JSON bodies. Scope and key values are
 * escaped into the path. A 404 on a lookup becomes null. Any other non-success status throws from
 * EnsureSuccessStatusCode. The guest client fetches a page's layouts, slots and components in one
 * POST.
 */
using System.Net;
using System.Net.Http.Json;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared.Clients;

/// <summary>
/// IContentManagementApi over HTTP; a scope or key that the server does not hold comes back null.
/// </summary>
public class ContentManagementApiClient : IContentManagementApi
{
    private readonly HttpClient _httpClient;

    public ContentManagementApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// EscapeDataString keeps a scope containing "/" or "?" as a single path segment. For example,
    /// "home/top" becomes "home%2Ftop".
    /// </summary>
    public Task<LayoutConfiguration?> GetLayoutConfiguration(string scope)
        => GetOrNull<LayoutConfiguration>($"api/content-management/layouts/{Uri.EscapeDataString(scope)}");

    public Task SaveLayoutConfiguration(LayoutConfiguration configuration)
        => Post("api/content-management/layouts", configuration);

    public async Task<List<LibraryComponent>> GetLibrary()
        => (await _httpClient.GetFromJsonAsync<List<LibraryComponent>>("api/content-management/library"))!;

    public async Task<TraderComponentConfiguration> GetComponentConfiguration(string scope)
        => (await GetOrNull<TraderComponentConfiguration>($"api/content-management/components/{Uri.EscapeDataString(scope)}"))!;

    public Task<ContentSlotData?> GetContentSlot(string key)
        => GetOrNull<ContentSlotData>($"api/content-management/slots/{Uri.EscapeDataString(key)}");

    public Task SaveContentSlot(ContentSlotData contentSlot)
        => Post("api/content-management/slots", contentSlot);

    /// <summary>
    /// The search term travels in a POST body rather than the query string. The reply is a plain
    /// list of group names.
    /// </summary>
    public async Task<List<string>> SearchExperienceGroups(SearchRequest request)
    {
        var response = await _httpClient.PostAsJsonAsync("api/content-management/experience-groups/search", request);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<List<string>>())!;
    }

    /// <summary>
    /// Only 404 maps to null. A 500 or 401 throws HttpRequestException. A 2xx body is deserialized
    /// as T.
    /// </summary>
    private async Task<T?> GetOrNull<T>(string uri) where T : class
    {
        var response = await _httpClient.GetAsync(uri);
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    /// <summary>
    /// The response body is ignored. Success is signalled only by the absence of an exception.
    /// </summary>
    private async Task Post<T>(string uri, T body)
    {
        var response = await _httpClient.PostAsJsonAsync(uri, body);
        response.EnsureSuccessStatusCode();
    }
}

/// <summary>
/// IContentManagementGuestApi over HTTP.
/// </summary>
public class ContentManagementGuestApiClient : IContentManagementGuestApi
{
    private readonly HttpClient _httpClient;

    public ContentManagementGuestApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// The request carries every layout, slot and component scope at once, and the reply maps each
    /// scope to its data.
    /// </summary>
    public async Task<ContentPageResponse> GetContentPage(ContentPageRequest request)
    {
        var response = await _httpClient.PostAsJsonAsync("api/content-management/content-page", request);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<ContentPageResponse>())!;
    }
}
