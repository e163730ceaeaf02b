/*
 * Renders a labelled single-field text editor for string-valued properties: a div holding a label
 * with the humanized name, and an input or textarea whose value comes from getValue.
 */
using System;
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using static Humanizer.StringHumanizeExtensions;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class StringPropertyHandler : IRenderPropertyHandler
{
    /// <summary>
    /// The value type must be String and the property type Property. Otherwise another handler
    /// renders the setting.
    /// </summary>
    public bool CanRender(ComponentProperty property) =>
        property.ValueType == PropertyValueType.String && property.Type == PropertyType.Property;

    public RenderFragment Render(ComponentProperty property, object? value,
        Func<object?> getValue, Action<object?> setValue)
        => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "velvodor-property");
            builder.OpenElement(2, "label");
            builder.AddContent(3, property.Name.Humanize(LetterCasing.Title));
            // Only the presence of a textarea key matters and its value is ignored. Without the
            // key, a single-line input is used.
            builder.OpenElement(4, property.Attributes.ContainsKey("textarea") ? "textarea" : "input");
            builder.AddAttribute(5, "class", "velvodor-property__input");
            builder.AddAttribute(6, "value", getValue());
            builder.AddAttribute(7, "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this,
                    e => setValue(e.Value)));
            // These close the field, the label and the div, in the reverse of the order they were
            // opened.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        };
}
