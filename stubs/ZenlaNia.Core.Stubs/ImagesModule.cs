// Stand-in for the images module's models and API, which are not published. The client talks to
// the stand-in server's images endpoints (stubs/ContentManagementServer).
using System.Net.Http.Json;
using ZenlaNia.Core.CommonModule.Api.Requests;
using ZenlaNia.Core.CommonModule.Api.Responses;
using ZenlaNia.Core.ImagesModule.Models;

namespace ZenlaNia.Core.ImagesModule.Models
{
    public class ImageInfo
    {
        public string Id { get; set; } = "";

        public string NavigateUrl { get; set; } = "";

        public string? Description { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class AlbumInfo
    {
        public string Id { get; set; } = "";

        public string Name { get; set; } = "";

        public int ImageCount { get; set; }

        public ImageInfo? PreviewImage { get; set; }
    }
}

namespace ZenlaNia.Core.ImagesModule.Shared
{
    public interface IImagesManagementApi
    {
        Task<PagedResponse<AlbumInfo>> ListAlbums(PagedListRequest request);

        Task<PagedResponse<ImageInfo>> ListImages(string albumId, PagedListRequest request);
    }

    public class ImagesManagementApiClient : IImagesManagementApi
    {
        private readonly HttpClient _httpClient;

        public ImagesManagementApiClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<PagedResponse<AlbumInfo>> ListAlbums(PagedListRequest request)
            => (await _httpClient.GetFromJsonAsync<PagedResponse<AlbumInfo>>($"api/images/albums?skip={request.Skip}&take={request.Take}"))!;

        public async Task<PagedResponse<ImageInfo>> ListImages(string albumId, PagedListRequest request)
            => (await _httpClient.GetFromJsonAsync<PagedResponse<ImageInfo>>($"api/images/albums/{Uri.EscapeDataString(albumId)}/images?skip={request.Skip}&take={request.Take}"))!;
    }
}
