using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public partial class VelvodorToastProvider : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "velvodor-toast-provider");
        builder.AddAttribute(2, "data-context", "velvodor-toast-provider");
        // Toasts render in arrival order.
        foreach (var item in _toasts)
        {
            builder.OpenComponent<VelvodorToast>(3);
            builder.AddAttribute(4, "Removing", item.Removing);
            builder.AddAttribute(5, "Title", item.Request.Title);
            builder.AddAttribute(6, "Content", item.Request.Content);
            // The key keeps each VelvodorToast instance bound to its request when earlier toasts are
            // removed, so the wrong element does not get the removing state.
            builder.SetKey(item.Request.Key);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
