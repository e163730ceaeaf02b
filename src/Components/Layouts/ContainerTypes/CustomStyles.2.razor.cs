using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;

/// <summary>
/// Layout container that offers a single long-text "Style" property.
/// </summary>
public class CustomStyles : ComponentBase, ILayoutContainer
{
    public class CustomStyleConfiguration
    {
    }

    public string Name => "Custom Styles";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>CustomStyles</h3>\r\n\r\n\r\n<style></style>");
    }

    public async Task<List<ComponentProperty>> GetProperties()
    {
        return new List<ComponentProperty>
        {
            new()
            {
                // The "textarea" attribute asks the editor to show this property as a multi-line
                // box.
                Name = "Style",
                ValueType = PropertyValueType.LongText,
                Type = PropertyType.Content,
                Attributes = new() { { "textarea", "true" } }
            }
        };
    }
}
