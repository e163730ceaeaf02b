/*
 * Matches every property whose kind is Array, whatever its value type, and renders it by handing
 * the property, the initial value and both accessor delegates to the ArrayProperty component,
 * which does the actual editing.
 */
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class ArrayPropertyHandler : IRenderPropertyHandler
{
    public bool CanRender(ComponentProperty property)
    {
        return property.Type == PropertyType.Array;
    }
    
    public RenderFragment Render(ComponentProperty property, object value, Func<object?> getValue, Action<object?> setValue)
    {
        return builder =>
        {
            // The sequence numbers 0 to 4 are constants, so Blazor's diff can match this component
            // across renders.
            builder.OpenComponent<ArrayProperty>(0);
            builder.AddAttribute(1, "Property", property);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "GetValue", getValue);
            builder.AddAttribute(4, "SetValue", setValue);
            builder.CloseComponent();
        };
    }
}
