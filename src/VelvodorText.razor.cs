/*
 * Renders child content inside an HTML element chosen by the typography setting. Its class
 * combines a base class, the typography's CSS class, any caller class and an optional no-margin
 * class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Client.Helpers;

namespace ZenlaNia.Core.ContentManagement.Client;

public class VelvodorText : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public Typography Typography { get; set; } = Typography.Body;
    [Parameter] public bool DisableMargin { get; set; }

    /// <summary>
    /// Header1 to Header4 map to h1 to h4 and Body to p; any other value falls back to span.
    /// </summary>
    private string _elementTag => Typography switch
    {
        Typography.Header1 => "h1",
        Typography.Header2 => "h2",
        Typography.Header3 => "h3",
        Typography.Header4 => "h4",
        Typography.Body => "p",
        _ => "span"
    };

    private string _class => Typography.ToCssString();
    /// <summary>
    /// Adds the n-m class only when DisableMargin is set, otherwise an empty string.
    /// </summary>
    private string _marginClass => DisableMargin ? "n-m" : string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(1, _elementTag);
        // A null Class or empty margin class becomes an empty string in the interpolation, leaving
        // only extra spaces in the attribute.
        builder.AddAttribute(2, "class", $"velvodor-text {_class} {Class} {_marginClass}");
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
        base.BuildRenderTree(builder);
    }
}
