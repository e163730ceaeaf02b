/*
 * Renders one button per page, with the count taken from TotalItems and PageSize. Pages are
 * zero-based inside the component: the button at index x is solid when x equals CurrentPage and
 * reports x through PageChanged, while its label shows x + 1.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public class VelvodorPagination : ComponentBase
{
    [Parameter] public int CurrentPage { get; set; }
    [Parameter] public int TotalItems { get; set; }
    [Parameter] public int PageSize { get; set; }
    [Parameter] public EventCallback<int> PageChanged { get; set; }

    /// <summary>
    /// Ceiling division: 20 items at size 8 give (20 + 7) / 8 = 3 pages. A PageSize of zero or less
    /// gives 0 pages instead of dividing by zero.
    /// </summary>
    private int _pageCount => PageSize > 0 ? (TotalItems + PageSize - 1) / PageSize : 0;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "velvodor-pagination");
        for (var x = 0; x < _pageCount; x++)
        {
            // pageNum is declared inside the loop, so each click closure captures its own value
            // rather than the final x.
            var pageNum = x + 1;
            builder.OpenComponent<VelvodorButton>(2);
            builder.AddAttribute(3, "Small", true);
            builder.AddAttribute(4, "Outlined", x != CurrentPage);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PageChanged.InvokeAsync(pageNum - 1)));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder => {
                childBuilder.AddContent(7, pageNum);
            }
            ));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }
}
