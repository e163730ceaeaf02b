/*
 * Shows a fixed loading placeholder for the schedule layout: an outer div holding an inner div
 * with a Loader component and a "Loading schedule" label. It takes no parameters and keeps no
 * state, so every render produces the same markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts;

public class LayoutSchedule : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "layout-schedule");
        builder.AddAttribute(2, "b-s4bsz3ttzk");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "layout-schedule__loading");
        builder.AddAttribute(5, "b-s4bsz3ttzk");
        builder.OpenComponent<Loader>(6);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n        ");
        builder.AddMarkupContent(8, "<span b-s4bsz3ttzk>Loading schedule</span>");
        builder.CloseElement();
        builder.CloseElement();
    }
}
