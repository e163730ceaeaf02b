using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public partial class VelvodorToastProvider : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "velvodor-toast-provider");
        __builder.AddAttribute(2, "data-context", "velvodor-toast-provider");
        // Toasts render in arrival order.
        foreach (var item in _toasts)
        {
            __builder.OpenComponent<VelvodorToast>(3);
            __builder.AddAttribute(4, "Removing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(item.Removing));
            __builder.AddAttribute(5, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(item.Request.Title));
            __builder.AddAttribute(6, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(item.Request.Content));
            // The key keeps each VelvodorToast instance bound to its request when earlier toasts are
            // removed, so the wrong element does not get the removing state.
            __builder.SetKey(item.Request.Key);
            __builder.CloseComponent();
        }
        __builder.CloseElement();
    }
}
