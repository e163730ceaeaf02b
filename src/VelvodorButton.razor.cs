/*
 * Renders one button element whose CSS classes come from Variant, Outlined and Small, with a
 * disabled state, an optional click handler and child content. Attributes the caller writes that
 * match no parameter are captured in Attributes and spread onto the button after the fixed ones.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Client.Helpers;
using ZenlaNia.Core.ContentManagement.Client.Models;

namespace ZenlaNia.Core.ContentManagement.Client;

public class VelvodorButton : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public ButtonVariant Variant { get; set; } = ButtonVariant.Primary;
    [Parameter] public bool Outlined { get; set; }
    [Parameter] public bool Small { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Any other attribute, such as a lowercase onclick, is put on the button itself.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        // With Outlined true and Small false, this yields "velvodor-button
        // velvodor-button--<variant> velvodor-button--outlined " with a trailing space, because
        // each unused modifier leaves an empty gap that is not trimmed.
        builder.AddAttribute(1, "class", $"velvodor-button velvodor-button--{Variant.ToCssString()} {(Outlined ? "velvodor-button--outlined" : "")} {(Small ? "velvodor-button--small" : "")}");
        // Blazor leaves a boolean attribute out when its value is false, so only a true value
        // disables the button.
        builder.AddAttribute(2, "disabled", Disabled);
        // With no bound delegate, no onclick is written here, so a lowercase onclick in Attributes
        // is then the only click handler.
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(3, "onclick", OnClick);
        }
        // These are added last, so a captured attribute with the same name as one above, such as
        // class or disabled, replaces that attribute instead of merging with it.
        builder.AddMultipleAttributes(4, Attributes);
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
