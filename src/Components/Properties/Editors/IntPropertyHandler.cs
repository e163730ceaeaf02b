/*
 * Renders a labelled number input for Int32 properties. It shows the current value from getValue
 * and passes each change through Converter.ConvertValue before storing it with setValue.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class IntPropertyHandler : IRenderPropertyHandler
{
    public bool CanRender(ComponentProperty property)
    {
        return property.ValueType == PropertyValueType.Int32 && property.Type == PropertyType.Property;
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
            builder.AddAttribute(6, "type", "number");
            // Reads the live value on each render, not the value parameter captured when the
            // fragment was created.
            builder.AddAttribute(7, "value", getValue());
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                // The browser reports the field's contents in e.Value, which goes through the
                // converter together with the property instead of being stored raw.
                setValue(Converter.ConvertValue(property, e.Value));
            }));
            builder.CloseElement();
        
            builder.CloseElement();
        
            builder.CloseElement();
        };
    }
}
