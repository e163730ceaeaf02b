/*
 * Renders one component property by handing it to the last registered IRenderPropertyHandler that
 * accepts it, or shows a "no handler" message naming the property's Type and ValueType. The
 * handler gets GetValue and SetValue delegates. When Value is a string-keyed dictionary, these
 * read and write the entry named after the property; otherwise they read Value directly and write
 * through SingleSet. Each write notifies the cascading PropertiesEditor and re-renders this
 * component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties;


public class PropertyEditorNew : ComponentBase
{
    [CascadingParameter]
    public PropertiesEditor Editor { get; set; }
    [Parameter]
    public ComponentProperty Property { get; set; }
    [Parameter]
    public object Value { get; set; }
    [Parameter]
    public Action<object> SingleSet { get; set; }

    /// <summary>
    /// Resolved again on every parameter set, so a changed Property can switch to another handler.
    /// </summary>
    private IRenderPropertyHandler _propertyHandler;
    [Inject]
    private IEnumerable<IRenderPropertyHandler> _propertyHandlers { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_propertyHandler != null)
        {
            // The handler renders the whole property, including its label.
            builder.AddContent(0, _propertyHandler.Render(Property, Value, GetValue, SetValue));
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "velvodor-property");
        builder.OpenElement(3, "label");
        // Humanizer turns the raw name into spaced title case, for example "startTime" into "Start
        // Time".
        builder.AddContent(4, Property.Name.Humanize(LetterCasing.Title));
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n        ");
        builder.OpenElement(6, "p");
        builder.AddContent(7, "No handler registered for '");
        builder.AddContent(8, Property.Type);
        builder.AddContent(9, "' of '");
        builder.AddContent(10, Property.ValueType);
        builder.AddContent(11, "'");
        builder.CloseElement();
        builder.CloseElement();
    }

    private object GetValue()
    {
        // A dictionary without the property's key yields null instead of throwing.
        if (Value is IDictionary<string, object> propertyDictionary)
        {
            if (propertyDictionary.ContainsKey(Property.Name))
            {
                return propertyDictionary[Property.Name];
            }
        }
        else
        {
            return Value;
        }
        return null;
    }

    private void SetValue(object value)
    {
        // Add-or-replace keeps the dictionary valid whether or not the key already exists.
        if (Value is IDictionary<string, object> propertyDictionary)
        {
            if (propertyDictionary.ContainsKey(Property.Name))
            {
                propertyDictionary[Property.Name] = value;
            }
            else
            {
                propertyDictionary.Add(Property.Name, value);
            }
        }
        else
        {
            // A non-dictionary Value is never changed here; the parent must store the new value
            // through SingleSet.
            SingleSet?.Invoke(value);
        }

        Editor?.ChangesApplied();
        // Re-renders at once so the handler's output reflects the new value.
        StateHasChanged();
    }

    protected override void OnInitialized()
    {
        // Reverse makes the last registration win: if handlers A then B both accept the property,
        // B is chosen. No match leaves null, which selects the fallback message.
        _propertyHandler = _propertyHandlers.Reverse().FirstOrDefault(p => p.CanRender(Property));
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        _propertyHandler = _propertyHandlers.Reverse().FirstOrDefault(p => p.CanRender(Property));
        base.OnParametersSet();
    }
}
