/*
 * Shows an image picker inside a modal, in two views that share one action bar. At first it lists
 * albums, eight to a page; clicking an album loads its first page of images and switches to an
 * image grid with a Back button. Picking an image highlights it and enables Done, which closes the
 * modal with that image's URL, while Close cancels the modal. The handlers in the partial class
 * fill the albums, album, images and selection fields and request a re-render, and this method
 * picks the view from which of those fields are set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.CommonModule.Api.Requests;
using ZenlaNia.Core.CommonModule.Api.Responses;
using ZenlaNia.Core.ContentManagement.Client.Models;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ImagesModule.Models;
using ZenlaNia.Core.ImagesModule.Shared;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public partial class AlbumBrowser : ComponentBase
{
    /// <summary>
    /// This is supplied by VelvodorModalProvider's cascading value. Rendering and the button handlers
    /// dereference it without a null check, so this component only works inside that provider.
    /// </summary>
    [CascadingParameter]
    public ModalInstance? Instance { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals, so each builder call has a stable position for diffing;
    /// calls inside the loops reuse the same numbers on every iteration.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // _albums stays null until OnInitializedAsync has loaded the first album page, so the
        // first render draws only the action bar below.
        if(_albums != null)
        {
            // The image view needs both fields, and only NavigateToAlbum sets them, after the
            // image page has arrived; Back clears both and returns to the album grid.
            if(_selectedAlbum != null && _images != null)
            {
                builder.OpenElement(0, "div");
                // This scope attribute is on every element this component renders, so its isolated
                // CSS rules match them.
                builder.AddAttribute(1, "b-2zgmpv9v77");
                builder.OpenComponent<VelvodorButton>(2);
                builder.AddAttribute(3, "Small", true);
                // Back clears the album, its images and any selected image, and resets the modal
                // title.
                builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
                builder.AddAttribute(5, "Variant", ButtonVariant.Secondary);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder => {
                    childBuilder.AddContent(7, "Back");
                }
                ));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(8, "\r\n        ");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "album-browser__content");
                builder.AddAttribute(11, "b-2zgmpv9v77");
                // Content holds at most eight images, the Take used by every image request.
                foreach (var image in _images.Content)
                {
                    builder.OpenElement(12, "button");
                    // The highlight compares Ids rather than references, so the chosen image stays
                    // marked after a page reload returns new objects for it; when nothing is
                    // selected, _selectedImage?.Id is null and no button matches.
                    builder.AddAttribute(13, "class", "album-browser__album album " + (image.Id == _selectedImage?.Id ? "album--selected" : ""));
                    // A foreach variable is new on each iteration, so each button's lambda selects
                    // its own image.
                    builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectImage(image)));
                    builder.AddAttribute(15, "b-2zgmpv9v77");
                    builder.OpenElement(16, "img");
                    builder.AddAttribute(17, "src", image.NavigateUrl + "?h=200");
                    builder.AddAttribute(18, "class", "album__preview album__preview--contain");
                    builder.AddAttribute(19, "b-2zgmpv9v77");
                    builder.CloseElement();
                    builder.AddMarkupContent(20, "\r\n                    ");
                    builder.OpenElement(21, "div");
                    builder.AddAttribute(22, "class", "album__details");
                    builder.AddAttribute(23, "b-2zgmpv9v77");
                    builder.OpenComponent<VelvodorText>(24);
                    builder.AddAttribute(25, "DisableMargin", true);
                    builder.AddAttribute(26, "ChildContent", (RenderFragment)(childBuilder => {
                        childBuilder.AddContent(27, image.Description);
                    }
                    ));
                    builder.CloseComponent();
                    builder.AddMarkupContent(28, "\r\n                        ");
                    builder.OpenComponent<VelvodorText>(29);
                    builder.AddAttribute(30, "DisableMargin", true);
                    builder.AddAttribute(31, "Typography", Typography.Label);
                    builder.AddAttribute(32, "ChildContent", (RenderFragment)(childBuilder => {
                        // Renders as, for example, "1920 x 1080".
                        childBuilder.AddContent(33, image.Width);
                        childBuilder.AddContent(34, " x ");
                        childBuilder.AddContent(35, image.Height);
                    }
                    ));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(36, "\r\n        ");
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "b-2zgmpv9v77");
                builder.OpenComponent<VelvodorPagination>(39);
                // The PageSize of 8 here must equal the Skip step and Take of 8 in
                // UpdateImagePage; otherwise the page buttons and the fetched slices drift apart.
                builder.AddAttribute(40, "PageChanged", EventCallback.Factory.Create<int>(this, UpdateImagePage));
                builder.AddAttribute(41, "PageSize", 8);
                builder.AddAttribute(42, "CurrentPage", _images.Page);
                // With 20 images this gives three page buttons.
                builder.AddAttribute(43, "TotalItems", _images.TotalElements);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "album-browser__content");
                builder.AddAttribute(46, "b-2zgmpv9v77");
                // The album grid shows when no album is open, including after Back.
                foreach (var album in _albums.Content)
                {
                    builder.OpenElement(47, "button");
                    builder.AddAttribute(48, "class", "album-browser__album album");
                    // NavigateToAlbum waits for the album's first image page before switching
                    // views, so the album grid stays visible until it arrives.
                    builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToAlbum(album)));
                    builder.AddAttribute(50, "b-2zgmpv9v77");
                    builder.OpenElement(51, "img");
                    builder.AddAttribute(52, "src", album.PreviewImage?.NavigateUrl + "?h=200");
                    builder.AddAttribute(53, "class", "album__preview");
                    builder.AddAttribute(54, "b-2zgmpv9v77");
                    builder.CloseElement();
                    builder.AddMarkupContent(55, "\r\n                    ");
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "class", "album__details");
                    builder.AddAttribute(58, "b-2zgmpv9v77");
                    builder.OpenComponent<VelvodorText>(59);
                    builder.AddAttribute(60, "DisableMargin", true);
                    builder.AddAttribute(61, "ChildContent", (RenderFragment)(childBuilder => {
                        childBuilder.AddContent(62, album.Name);
                    }
                    ));
                    builder.CloseComponent();
                    builder.AddMarkupContent(63, "\r\n                        ");
                    builder.OpenComponent<VelvodorText>(64);
                    builder.AddAttribute(65, "DisableMargin", true);
                    builder.AddAttribute(66, "Typography", Typography.Label);
                    builder.AddAttribute(67, "ChildContent", (RenderFragment)(childBuilder => {
                        // Renders as, for example, "12 Images".
                        childBuilder.AddContent(68, album.ImageCount);
                        childBuilder.AddContent(69, " Images");
                    }
                    ));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(70, "\r\n        ");
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "b-2zgmpv9v77");
                builder.OpenComponent<VelvodorPagination>(73);
                // UpdateAlbumPage re-requests albums with Skip = 8 × page, so this PageSize must
                // also stay 8.
                builder.AddAttribute(74, "PageChanged", EventCallback.Factory.Create<int>(this, UpdateAlbumPage));
                builder.AddAttribute(75, "PageSize", 8);
                builder.AddAttribute(76, "CurrentPage", _albums.Page);
                builder.AddAttribute(77, "TotalItems", _albums.TotalElements);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        // The action bar is drawn in every state, so the modal can still be closed while albums
        // are loading.
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "album-browser__actions");
        builder.AddAttribute(80, "b-2zgmpv9v77");
        builder.OpenComponent<VelvodorButton>(81);
        // Close goes to the provider's parameterless CloseModal, which resolves the modal as
        // cancelled.
        builder.AddAttribute(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance!.Cancel));
        builder.AddAttribute(83, "Outlined", true);
        builder.AddAttribute(84, "ChildContent", (RenderFragment)(childBuilder => {
            childBuilder.AddContent(85, "Close");
        }
        ));
        builder.CloseComponent();
        builder.AddMarkupContent(86, "\r\n    ");
        builder.OpenComponent<VelvodorButton>(87);
        // Done stays disabled until an image is picked; the selection survives paging but is
        // cleared by Back.
        builder.AddAttribute(88, "Disabled", _selectedImage == null);
        // Select hands the chosen image's NavigateUrl to Instance.Close.
        builder.AddAttribute(89, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Select));
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(childBuilder => {
            childBuilder.AddContent(91, "Done");
        }
        ));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
