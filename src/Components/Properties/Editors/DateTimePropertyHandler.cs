/*
 * Renders a labelled datetime-local input for DateTime properties. It converts the stored value to
 * the browser's format for display, and sends edits back through Converter.ConvertValue, with
 * blank input stored as null.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class DateTimePropertyHandler : IRenderPropertyHandler
{
    public bool CanRender(ComponentProperty property)
    {
        return property.ValueType == PropertyValueType.DateTime && property.Type == PropertyType.Property;
    }
    
    public RenderFragment Render(ComponentProperty property, object value, Func<object?> getValue, Action<object?> setValue)
    {
        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "velvodor-property");
        
            builder.OpenElement(2, "label");
            builder.AddContent(3, property.Name.Humanize(LetterCasing.Title));
            
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "class", "velvodor-property__input");
            builder.AddAttribute(6, "type", "datetime-local");
            // An empty or whitespace value renders with no value attribute. Otherwise the text is
            // parsed and reformatted with the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which
            // datetime-local accepts.
            builder.AddAttribute(7, "value", !string.IsNullOrWhiteSpace(getValue()?.ToString()) ? DateTime.Parse(getValue()?.ToString()!).ToString("s") : null);
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                 // A cleared picker stores null instead of passing empty text to the converter.
                 setValue(!string.IsNullOrWhiteSpace(e.Value?.ToString()) ? Converter.ConvertValue(property, e.Value) : null);
            }));
            builder.CloseElement();
        
            builder.CloseElement();
        
            builder.CloseElement();
        };
    }
}
