/*
 * Renders an SVG element of the given square size whose inner content is the supplied markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client;

public class VelvodorIcon : ComponentBase
{
    [Parameter] public string Markup { get; set; }
    /// <summary>
    /// Sets both height and width, while ViewBox keeps the 24-unit drawing space, so the icon
    /// scales.
    /// </summary>
    [Parameter] public int Size { get; set; } = 24;
    [Parameter] public string ViewBox { get; set; } = "0 0 24 24";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "svg");
        builder.AddAttribute(1, "height", Size);
        builder.AddAttribute(2, "width", Size);
        builder.AddAttribute(3, "viewBox", ViewBox);
        builder.AddAttribute(4, "class", "icon");
        // Cast to MarkupString, so the text is inserted unescaped as SVG child elements.
        builder.AddContent(5, (MarkupString)Markup);
        builder.CloseElement();
    }
}
