using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

/// <summary>
/// Displays a single toast. Removing adds a modifier class so styles can animate it out before it
/// is dropped from the list.
/// </summary>
public class VelvodorToast : ComponentBase
{
    [Parameter] public string Title { get; set; } = null!;
    
    [Parameter] public string Content { get; set; } = null!;
    [Parameter] public bool Removing { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "velvodor-toast " + (Removing ? "velvodor-toast--removing" : ""));
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "velvodor-toast__header");
        __builder.OpenComponent<VelvodorText>(4);
        __builder.AddAttribute(5, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typography>(Typography.Label));
        __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(7, Title);
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(8, "\r\n    ");
        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "class", "velvodor-toast__content");
        __builder.OpenComponent<VelvodorText>(11);
        __builder.AddAttribute(12, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Content is inserted as raw HTML, not encoded text, so it must already be markup.
            __builder2.AddContent(14, (MarkupString)Content);
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
