/*
 * Renders a label-style text chip with an optional button. The button shows a drawn icon and
 * raises OnClick. Clicks on it do not bubble to enclosing elements.
 */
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
    /// Inner SVG markup for the button icon; strokes use currentColor, so the icon takes the
    /// surrounding text color.
    /// </summary>
    string _icon = @"<path stroke=""currentColor"" stroke-linecap=""round"" fill=""transparent"" stroke-linejoin=""round"" stroke-width=""2"" d=""M12 22c5.523 0 10-4.477 10-10S17.523 2 12 2 2 6.477 2 12s4.477 10 10 10Zm3-13-6 6m0-6 6 6""/>";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "velvodor-tag");
        builder.OpenComponent<VelvodorText>(2);
        // Label typography makes VelvodorText render a span, since Label has no heading or
        // paragraph mapping.
        builder.AddAttribute(3, "Typography", Typography.Label);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(5, Text);
        }
        ));
        builder.CloseComponent();
        // Without ShowIcon no button is rendered, so OnClick can never fire.
        if (ShowIcon)
        {
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "velvodor-tag__button");
            // Wraps the parent's callback so it is invoked against this component.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            // Stops the click from reaching onclick handlers on elements around the tag.
            builder.AddEventStopPropagationAttribute(9, "onclick", true);
            builder.OpenComponent<VelvodorIcon>(10);
            builder.AddAttribute(11, "Markup", _icon);
            // Renders at 16 pixels, against the default of 24, inside the same 24-unit viewBox.
            builder.AddAttribute(12, "Size", 16);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
