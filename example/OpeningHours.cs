/*
 * A host-supplied layout component that renders one paragraph of weekday and weekend opening hours
 * from a JSON object of strings. It also declares the two string properties an editor can fill for
 * it.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ContentManagementExample;

/// <summary>
/// A native component of the example, offered in the library's Native section.
/// </summary>
public class OpeningHours : ComponentBase, ILayoutComponent
{
    [Parameter] public string? Configuration { get; set; }

    public string Name => "Opening Hours";

    public string? Schema => null;

    /// <summary>
    /// These property names are the same keys BuildRenderTree looks up in the deserialized
    /// configuration.
    /// </summary>
    public Task<List<ComponentProperty>> GetProperties() => Task.FromResult(new List<ComponentProperty>
    {
        new() { Name = "Weekdays", Type = PropertyType.Property, ValueType = PropertyValueType.String },
        new() { Name = "Weekend", Type = PropertyType.Property, ValueType = PropertyValueType.String }
    });

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Empty or whitespace configuration leaves hours null, so both values print "-". For
        // example, {"Weekdays":"9-17"} renders "Open weekdays 9-17, weekends -".
        var hours = string.IsNullOrWhiteSpace(Configuration) ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(Configuration);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "opening-hours");
        builder.AddContent(2, $"Open weekdays {hours?.GetValueOrDefault("Weekdays") ?? "-"}, weekends {hours?.GetValueOrDefault("Weekend") ?? "-"}");
        builder.CloseElement();
    }
}
