using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts;

/// <summary>
/// Renders only a fixed loading placeholder with a loader and a caption. It takes no parameters, so
/// a schedule view has to swap it out once its data has arrived.
/// </summary>
public class LayoutSchedule : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "layout-schedule");
        // The b- attribute ties these elements to the component's scoped CSS, so removing it
        // leaves the layout-schedule styles unapplied.
        __builder.AddAttribute(2, "b-s4bsz3ttzk");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "layout-schedule__loading");
        __builder.AddAttribute(5, "b-s4bsz3ttzk");
        __builder.OpenComponent<Loader>(6);
        __builder.CloseComponent();
        __builder.AddMarkupContent(7, "\r\n        ");
        __builder.AddMarkupContent(8, "<span b-s4bsz3ttzk>Loading schedule</span>");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
