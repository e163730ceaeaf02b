using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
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

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing but the action buttons renders until the first album page has loaded.
        if(_albums != null)
        {
            // Album view is shown only once both the selected album and its first image page have
            // loaded. Otherwise the album list is shown.
            if(_selectedAlbum != null && _images != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "b-2zgmpv9v77");
                __builder.OpenComponent<VelvodorButton>(2);
                __builder.AddAttribute(3, "Small", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder.AddAttribute(4, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Back)));
                __builder.AddAttribute(5, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ButtonVariant>(ButtonVariant.Secondary));
                __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.AddContent(7, "Back");
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(8, "\r\n        ");
                __builder.OpenElement(9, "div");
                __builder.AddAttribute(10, "class", "album-browser__content");
                __builder.AddAttribute(11, "b-2zgmpv9v77");
                // Each image is a button. Selecting only highlights it, and the choice is
                // confirmed with Done.
                foreach (var image in _images.Content)
                {
                    __builder.OpenElement(12, "button");
                    // Selection is compared by Id, so it stays highlighted after the image page is
                    // reloaded.
                    __builder.AddAttribute(13, "class", "album-browser__album album " + (image.Id == _selectedImage?.Id ? "album--selected" : ""));
                    __builder.AddAttribute(14, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SelectImage(image)));
                    __builder.AddAttribute(15, "b-2zgmpv9v77");
                    __builder.OpenElement(16, "img");
                    // The h=200 query asks for a preview 200 high. The full NavigateUrl, without
                    // the query, is what Select returns.
                    __builder.AddAttribute(17, "src", image.NavigateUrl + "?h=200");
                    __builder.AddAttribute(18, "class", "album__preview album__preview--contain");
                    __builder.AddAttribute(19, "b-2zgmpv9v77");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(20, "\r\n                    ");
                    __builder.OpenElement(21, "div");
                    __builder.AddAttribute(22, "class", "album__details");
                    __builder.AddAttribute(23, "b-2zgmpv9v77");
                    __builder.OpenComponent<VelvodorText>(24);
                    __builder.AddAttribute(25, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.AddContent(27, image.Description);
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(28, "\r\n                        ");
                    __builder.OpenComponent<VelvodorText>(29);
                    __builder.AddAttribute(30, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder.AddAttribute(31, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typography>(Typography.Label));
                    __builder.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.AddContent(33, image.Width);
                        __builder2.AddContent(34, " x ");
                        __builder2.AddContent(35, image.Height);
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(36, "\r\n        ");
                __builder.OpenElement(37, "div");
                __builder.AddAttribute(38, "b-2zgmpv9v77");
                __builder.OpenComponent<VelvodorPagination>(39);
                __builder.AddAttribute(40, "PageChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, UpdateImagePage)));
                // 8 must match the Take and Skip multiplier in the code-behind, or the page
                // buttons and fetched ranges drift apart.
                __builder.AddAttribute(41, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(8));
                // Page from the response is passed as the zero-based current page for
                // highlighting.
                __builder.AddAttribute(42, "CurrentPage", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_images.Page));
                __builder.AddAttribute(43, "TotalItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_images.TotalElements));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(44, "div");
                __builder.AddAttribute(45, "class", "album-browser__content");
                __builder.AddAttribute(46, "b-2zgmpv9v77");
                foreach (var album in _albums.Content)
                {
                    __builder.OpenElement(47, "button");
                    __builder.AddAttribute(48, "class", "album-browser__album album");
                    __builder.AddAttribute(49, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => NavigateToAlbum(album)));
                    __builder.AddAttribute(50, "b-2zgmpv9v77");
                    __builder.OpenElement(51, "img");
                    // An album without a preview image yields a src of just "?h=200", because null
                    // concatenates as empty.
                    __builder.AddAttribute(52, "src", album.PreviewImage?.NavigateUrl + "?h=200");
                    __builder.AddAttribute(53, "class", "album__preview");
                    __builder.AddAttribute(54, "b-2zgmpv9v77");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(55, "\r\n                    ");
                    __builder.OpenElement(56, "div");
                    __builder.AddAttribute(57, "class", "album__details");
                    __builder.AddAttribute(58, "b-2zgmpv9v77");
                    __builder.OpenComponent<VelvodorText>(59);
                    __builder.AddAttribute(60, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.AddContent(62, album.Name);
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(63, "\r\n                        ");
                    __builder.OpenComponent<VelvodorText>(64);
                    __builder.AddAttribute(65, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder.AddAttribute(66, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typography>(Typography.Label));
                    __builder.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.AddContent(68, album.ImageCount);
                        __builder2.AddContent(69, " Images");
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(70, "\r\n        ");
                __builder.OpenElement(71, "div");
                __builder.AddAttribute(72, "b-2zgmpv9v77");
                __builder.OpenComponent<VelvodorPagination>(73);
                __builder.AddAttribute(74, "PageChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, UpdateAlbumPage)));
                // This must also match the album fetch size of 8.
                __builder.AddAttribute(75, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(8));
                __builder.AddAttribute(76, "CurrentPage", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_albums.Page));
                __builder.AddAttribute(77, "TotalItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_albums.TotalElements));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }
        __builder.OpenElement(78, "div");
        __builder.AddAttribute(79, "class", "album-browser__actions");
        __builder.AddAttribute(80, "b-2zgmpv9v77");
        __builder.OpenComponent<VelvodorButton>(81);
        // Close cancels the modal, which resolves the caller with a cancelled result.
        __builder.AddAttribute(82, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Instance!.Cancel)));
        __builder.AddAttribute(83, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(84, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(85, "Close");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(86, "\r\n    ");
        __builder.OpenComponent<VelvodorButton>(87);
        // Done stays disabled until an image is picked.
        __builder.AddAttribute(88, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_selectedImage == null));
        __builder.AddAttribute(89, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Select)));
        __builder.AddAttribute(90, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(91, "Done");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
