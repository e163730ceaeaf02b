/*
 * Loads the data the album browser renders and handles its clicks and page changes. Each handler
 * replaces one paged response or selection field and then calls StateHasChanged. For the async
 * handlers this call is required: they run as async void, so the render triggered by the event
 * happens before the awaited data arrives.
 */
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.CommonModule.Api.Requests;
using ZenlaNia.Core.CommonModule.Api.Responses;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ImagesModule.Models;
using ZenlaNia.Core.ImagesModule.Shared;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public partial class AlbumBrowser
{
    [Inject] private IImagesManagementApi _imagesManagement { get; set; } = null!;
    private PagedResponse<AlbumInfo>? _albums;
    private AlbumInfo? _selectedAlbum;
    private PagedResponse<ImageInfo>? _images;
    private ImageInfo? _selectedImage;

    private async void NavigateToAlbum(AlbumInfo info)
    {
        // _selectedAlbum is set only after this await, so the view does not switch until the
        // images are present.
        _images = await _imagesManagement.ListImages(info.Id, new PagedListRequest
        {
            Skip = 0,
            Take = 8            
        });

        // SetTitle reaches the provider's UpdateTitle, which re-renders the modal header.
        Instance!.SetTitle($"Album - {info.Name}");
        _selectedAlbum = info;
        StateHasChanged();
    }

    private void SelectImage(ImageInfo info)
    {
        _selectedImage = info;
        StateHasChanged();
    }

    private void Back()
    {
        _selectedAlbum = null;
        _images = null;
        _selectedImage = null;
        Instance!.SetTitle("Album Browser");
        StateHasChanged();
    }

    private async void UpdateImagePage(int page)
    {
        // page is zero-based from VelvodorPagination: page 2 skips 16 and takes 8, giving items 16 to
        // 23.
        _images = await _imagesManagement.ListImages(_selectedAlbum!.Id, new PagedListRequest
        {
            Skip = 8 * page,
            Take = 8      
        });

        StateHasChanged();
    }
    
    private async void UpdateAlbumPage(int page)
    {
        _albums = await _imagesManagement.ListAlbums(new PagedListRequest
        {
            Skip = 8 * page,
            Take = 8
        });
        StateHasChanged();
    }

    private void Select()
    {
        // Done is disabled without a selection, but this check still falls back to Cancel if
        // Select is called with none.
        if (_selectedImage != null)
        {
            Instance!.Close(_selectedImage.NavigateUrl);
        }
        else
        {
            Instance!.Cancel();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The first render happens during this await, with _albums still null.
        _albums = await _imagesManagement.ListAlbums(new PagedListRequest
        {
            Skip = 0,
            Take = 8
        });
        await base.OnInitializedAsync();
    }
}
