/*
 * Renders a single toast from its parameters: the title as label text and the content as HTML.
 * Setting Removing adds a modifier class. VelvodorToastProvider supplies all three parameters and
 * sets Removing shortly before it drops the toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public class VelvodorToast : ComponentBase
{
    [Parameter] public string Title { get; set; } = null!;
    
    [Parameter] public string Content { get; set; } = null!;
    [Parameter] public bool Removing { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Removing false, the class string ends in a trailing space, which has no effect on
        // matching.
        builder.AddAttribute(1, "class", "velvodor-toast " + (Removing ? "velvodor-toast--removing" : ""));
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "velvodor-toast__header");
        builder.OpenComponent<VelvodorText>(4);
        builder.AddAttribute(5, "Typography", Typography.Label);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder => {
            childBuilder.AddContent(7, Title);
        }
        ));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n    ");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "velvodor-toast__content");
        builder.OpenComponent<VelvodorText>(11);
        builder.AddAttribute(12, "DisableMargin", true);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(childBuilder => {
            // Casting to MarkupString makes Content render as HTML, so tags in it become elements
            // instead of escaped text.
            childBuilder.AddContent(14, (MarkupString)Content);
        }
        ));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
