using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

/// <summary>
/// Renders one button per page. Pages are zero-based in CurrentPage and PageChanged, but shown
/// one-based.
/// </summary>
public class VelvodorPagination : ComponentBase
{
    [Parameter] public int CurrentPage { get; set; }
    [Parameter] public int TotalItems { get; set; }
    [Parameter] public int PageSize { get; set; }
    [Parameter] public EventCallback<int> PageChanged { get; set; }

    /// <summary>
    /// Ceiling division: 17 items with a page size of 8 gives (17 + 7) / 8 = 3 pages. A zero or
    /// negative page size renders no buttons.
    /// </summary>
    private int _pageCount => PageSize > 0 ? (TotalItems + PageSize - 1) / PageSize : 0;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "velvodor-pagination");
        for (var x = 0; x < _pageCount; x++)
        {
            // pageNum is copied per iteration so each click lambda captures its own value.
            var pageNum = x + 1;
            __builder.OpenComponent<VelvodorButton>(2);
            __builder.AddAttribute(3, "Small", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // Only the button whose zero-based index equals CurrentPage is drawn filled.
            __builder.AddAttribute(4, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(x != CurrentPage));
            __builder.AddAttribute(5, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => PageChanged.InvokeAsync(pageNum - 1))));
            __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(7, pageNum);
            }
            ));
            __builder.CloseComponent();
        }
        __builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }
}
