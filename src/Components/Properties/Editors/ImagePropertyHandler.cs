/*
 * Edits string properties that carry an ImageBrowser attribute, using a text input and a picture
 * button. Typed text goes straight through setValue. The button opens an AlbumBrowser modal
 * through the injected modal service, and a string result from a modal that was not cancelled
 * becomes the new value. Unlike the other editors, the label is closed before the input group
 * instead of wrapping it.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Client.Components.Molecules;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class ImagePropertyHandler : IRenderPropertyHandler
{
    private readonly IVelvodorModalService _modalService;
    
    public ImagePropertyHandler(IVelvodorModalService modalService)
    {
        _modalService = modalService;
    }
    
    public bool CanRender(ComponentProperty property)
    {
        // Only the presence of the ImageBrowser key matters; its value is never read.
        return property.ValueType == PropertyValueType.String && property.Type == PropertyType.Property && property.Attributes.ContainsKey("ImageBrowser");
    }
    
    public RenderFragment Render(ComponentProperty property, object value, Func<object?> getValue, Action<object?> setValue)
    {
        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "velvodor-property");
            
            builder.OpenElement(2, "label");
            builder.AddContent(3, property.Name.Humanize(LetterCasing.Title));
            builder.CloseElement();
            
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "velvodor-property__group");
            
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "class", "velvodor-property__input");
            builder.AddAttribute(8, "value", getValue());
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                // Text is stored as received, with no conversion, because the property holds a
                // string.
                setValue(e.Value);
            }));
            builder.CloseElement();
            
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "class", "velvodor-property__button");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, () =>
            {
                OpenAlbumBrowser(getValue, setValue);
            }));
            builder.AddMarkupContent(13, @"<svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round""><rect x=""3"" y=""3"" width=""18"" height=""18"" rx=""2"" ry=""2""></rect><circle cx=""8.5"" cy=""8.5"" r=""1.5""></circle><polyline points=""21 15 16 10 5 21""></polyline></svg>");
            builder.CloseElement();
            
            builder.CloseElement();
            
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Declared async void, so the click callback finishes before the modal closes, and setValue
    /// runs later, when the modal result arrives.
    /// </summary>
    private async void OpenAlbumBrowser(Func<object?> getValue, Action<object?> setValue)
    {
        var result = await _modalService.Open(new ModalRequest(typeof(AlbumBrowser),"Album Browser"));
        if (!result.Cancelled)
        {
            // A cancelled modal or a non-string result leaves the value unchanged.
            if(result.Result is string url)
                setValue(url);
        }
    }
}
