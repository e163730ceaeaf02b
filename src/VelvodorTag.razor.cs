using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ZenlaNia.Core.ContentManagement.Client;

public class VelvodorTag : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public bool ShowIcon { get; set; }

    /// <summary>
    /// This is the circled-cross remove icon. stroke="currentColor" lets it take the tag's text
    /// color.
    /// </summary>
    string _icon = @"<path stroke=""currentColor"" stroke-linecap=""round"" fill=""transparent"" stroke-linejoin=""round"" stroke-width=""2"" d=""M12 22c5.523 0 10-4.477 10-10S17.523 2 12 2 2 6.477 2 12s4.477 10 10 10Zm3-13-6 6m0-6 6 6""/>";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "velvodor-tag");
        __builder.OpenComponent<VelvodorText>(2);
        __builder.AddAttribute(3, "Typography", Typography.Label);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(5, Text);
        }
        ));
        __builder.CloseComponent();
        // When ShowIcon is false the button is not rendered at all, so OnClick can never fire.
        if (ShowIcon)
        {
            __builder.OpenElement(6, "button");
            __builder.AddAttribute(7, "class", "velvodor-tag__button");
            __builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            // Stopping propagation keeps a click on the remove button from also reaching a click
            // handler on the surrounding element.
            __builder.AddEventStopPropagationAttribute(9, "onclick", true);
            __builder.OpenComponent<VelvodorIcon>(10);
            __builder.AddAttribute(11, "Markup", _icon);
            // The icon is drawn at 16px, while the path keeps the default 24 by 24 viewBox and is
            // scaled down to fit.
            __builder.AddAttribute(12, "Size", 16);
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
}
