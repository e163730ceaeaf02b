/*
 * Renders a labelled drop-down editor for a property with a fixed set of choices, taken from the
 * property's Values entries. CanRender accepts only plain properties with at least one entry, so
 * Render works from a non-empty list. The select shows the current value from getValue, and each
 * change passes through Converter.ConvertValue before reaching setValue.
 */
using System;
using Humanizer;
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using static System.Linq.Enumerable;
using static Humanizer.StringHumanizeExtensions;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

public class MultiValuePropertyHandler : IRenderPropertyHandler
{
    public bool CanRender(ComponentProperty property) =>
        property.Type == PropertyType.Property && property.Values != null &&
        property.Values.Any();

    public RenderFragment Render(ComponentProperty property, object? value,
        Func<object?> getValue, Action<object?> setValue)
        => builder =>
        {
            // Frames 0 to 7 are the fixed wrapper, label and select frames, so option frames
            // continue from 8. With three entries and no blank one, the placeholder takes 8 to 13
            // and the options take 14 to 22.
            var sequence = 8;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "velvodor-property");
            builder.OpenElement(2, "label");
            builder.AddContent(3, property.Name.Humanize(LetterCasing.Title));
            builder.OpenElement(4, "select");
            builder.AddAttribute(5, "class", "velvodor-property__input");
            builder.AddAttribute(6, "value", getValue());
            builder.AddAttribute(7, "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this,
                    e => setValue(Converter.ConvertValue(property,
                        e.Value))));

            if (property.Values != null)
            {
                // A hidden, pre-selected placeholder is added only when no entry's value is blank.
                // When a blank entry exists, that entry is the only empty choice offered.
                if (!property.Values.Any(p => string.IsNullOrWhiteSpace(p.Value.ToString())))
                {
                    builder.OpenElement(sequence++, "option");
                    builder.AddAttribute(sequence++, "value", true);
                    builder.AddAttribute(sequence++, "disabled", true);
                    builder.AddAttribute(sequence++, "hidden", true);
                    builder.AddAttribute(sequence++, "selected", true);
                    builder.AddContent(sequence++, "Select Value");
                    builder.CloseElement();
                }

                foreach (var item in property.Values)
                {
                    builder.OpenElement(sequence++, "option");
                    builder.AddAttribute(sequence++, "value", item.Value);
                    builder.AddContent(sequence++, item.Key);
                    builder.CloseElement();
                }
            }

            // These close the select, the label and the div, in the reverse of the order they were
            // opened.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        };
}
