/*
 * Renders a labelled checkbox for plain Boolean properties. The label text is the property name
 * humanized to title case, so "isVisible" shows as "Is Visible". The checked state is read through
 * getValue, and each change is written back through setValue.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class BooleanPropertyHandler : IRenderPropertyHandler
{
    public bool CanRender(ComponentProperty property)
    {
        return property.ValueType == PropertyValueType.Boolean && property.Type == PropertyType.Property;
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
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "class", "velvodor-property__checkbox");
            // Reads the live value through getValue rather than the value parameter, so the box
            // follows edits made after the fragment was built.
            builder.AddAttribute(7, "checked", getValue());
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                setValue(Convert.ToBoolean(e.Value));
            }));

            // The input is nested inside the label, so this closes the input and the next call
            // closes the label.
            builder.CloseElement();
            builder.CloseElement();
        
            builder.CloseElement();
        };
    }
}
