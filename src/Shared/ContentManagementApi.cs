using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared;

/// <summary>
/// The editor's calls to the content-management server.
/// </summary>
public interface IContentManagementApi
{
    Task<LayoutConfiguration?> GetLayoutConfiguration(string scope);

    Task SaveLayoutConfiguration(LayoutConfiguration configuration);

    Task<List<LibraryComponent>> GetLibrary();

    Task<TraderComponentConfiguration> GetComponentConfiguration(string scope);

    Task<ContentSlotData?> GetContentSlot(string key);

    Task SaveContentSlot(ContentSlotData contentSlot);

    Task<List<string>> SearchExperienceGroups(SearchRequest request);
}

/// <summary>
/// What a page needs to render, open to every visitor.
/// </summary>
public interface IContentManagementGuestApi
{
    Task<ContentPageResponse> GetContentPage(ContentPageRequest request);
}

public enum ContentManagementPermission
{
    ManageContent
}
