/*
 * Renders an editor for a list-valued property and edits that list in place inside a
 * dictionary-backed object. BuildRenderTree reads the current list through GetValue and takes one
 * of two layouts. Object entries each get a card with a numbered header, move and remove buttons,
 * and one nested PropertyEditorNew per child property. Every other value type gets one
 * PropertyEditorNew per entry, built from a shared synthesized item property. The button handlers
 * and the per-entry SingleSet callback all work through the Value dictionary: they look up the
 * list under Property.Name and store back whatever the list extension methods return. Reads go
 * through GetValue and writes through Value, so a change shows up only when GetValue sees what was
 * stored in Value.
 */
using System.Dynamic;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ContentManagement.Client.Models;
using ZenlaNia.Core.ContentManagement.Shared.Extensions;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;

/// <summary>
/// Holds no state beyond its parameters, so every render re-reads the list and entry numbers and
/// button states follow the current order.
/// </summary>
public class ArrayProperty : ComponentBase
{
    /// <summary>
    /// Inline SVG markup inserted as raw markup into the move-up, move-down and remove buttons of
    /// both layouts.
    /// </summary>
    private const string ArrowUpIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" fill=\"none\" viewBox=\"0 0 24 24\"><path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M12 19V5m-7 7 7-7 7 7\"></path></svg>";
    private const string ArrowDownIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" fill=\"none\" viewBox=\"0 0 24 24\"><path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M12 5v14m7-7-7 7-7-7\"></path></svg>";
    private const string RemoveIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" fill=\"none\" viewBox=\"0 0 24 24\"><path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M18 6 6 18M6 6l12 12\"></path></svg>";

    /// <summary>
    /// Name is both the label and the dictionary key, ArrayItemName labels entries, ValueType picks
    /// the layout, and Properties or Values shape the child editors.
    /// </summary>
    [Parameter]
    public ComponentProperty Property { get; set; } = default!;

    /// <summary>
    /// Changes are applied only when this is an IDictionary&lt;string, object&gt;, such as an
    /// ExpandoObject; for any other object every handler does nothing.
    /// </summary>
    [Parameter]
    public object Value { get; set; } = default!;

    /// <summary>
    /// Called on each render to fetch the list; anything that is not an IEnumerable&lt;object&gt;,
    /// including null, renders no entries but still shows the add button.
    /// </summary>
    [Parameter]
    public Func<object> GetValue { get; set; } = default!;

    [Parameter]
    public Action<object> SetValue { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "velvodor-property");
        builder.OpenElement(2, "label");
        // Humanizer turns the property name into title-cased words for the label.
        builder.AddContent(3, Property.Name.Humanize(LetterCasing.Title));
        builder.CloseElement();
        builder.AddMarkupContent(4, "\r\n    ");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "velvodor-property__properties");

        // Object arrays get full cards per entry; every other value type goes to the compact
        // single-value layout in the else branch.
        if (Property.ValueType == PropertyValueType.Object)
        {
            if (GetValue() is IEnumerable<object> items)
            {
                // One-based counter for the header number; the zero-based index handed to the
                // handlers is currentCount - 1.
                var count = 1;
                foreach (dynamic item in items)
                {
                    // Copied on each pass because the click lambdas run later, and capturing count
                    // itself would make every button see its value after the loop ends.
                    var currentCount = count;
                    // Sequence numbers stay fixed literals inside the loop, so the renderer's diff
                    // matches each entry card to the same template location on every pass.
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "velvodor-array");

                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "velvodor-array__header");
                    builder.OpenComponent<VelvodorText>(11);
                    builder.AddAttribute(12, "Typography", Typography.Label);
                    builder.AddAttribute(13, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.AddContent(14, Property.ArrayItemName);
                        childBuilder.AddContent(15, " ");
                        // Shows a one-based number, so with ArrayItemName "Link" the second entry
                        // reads "Link 2".
                        childBuilder.AddContent(16, currentCount);
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(17, "\r\n                            ");

                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "velvodor-array__actions");
                    builder.OpenElement(20, "button");
                    builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveItemUp(currentCount - 1)));
                    // Up is disabled on the first card: with three entries, currentCount 1 gives
                    // index 0 and a disabled button.
                    builder.AddAttribute(22, "disabled", currentCount - 1 == 0);
                    builder.AddMarkupContent(23, ArrowUpIcon);
                    builder.CloseElement();
                    builder.AddMarkupContent(24, "\r\n                                ");
                    builder.OpenElement(25, "button");
                    builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveItemDown(currentCount - 1)));
                    // Down is disabled on the last card: with three entries, currentCount 3 equals
                    // items.Count() of 3.
                    builder.AddAttribute(27, "disabled", currentCount == items.Count());
                    builder.AddMarkupContent(28, ArrowDownIcon);
                    builder.CloseElement();
                    builder.AddMarkupContent(29, "\r\n                                ");
                    builder.OpenElement(30, "button");
                    // Remove has no disabled state, so even a lone entry can be deleted, which
                    // leaves an empty sequence under the key.
                    builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveItemFromArray(currentCount - 1)));
                    builder.AddMarkupContent(32, RemoveIcon);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(33, "\r\n                        ");

                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "velvodor-array__content");
                    // Each nested editor receives the entry object itself as its Value, and no
                    // SingleSet callback is passed in this layout.
                    if (Property.Properties != null && Property.Properties.Any())
                    {
                        for (var t = 0; t < Property.Properties.Count; t++)
                        {
                            builder.OpenComponent<PropertyEditorNew>(36);
                            builder.AddAttribute(37, "Property", Property.Properties[t]);
                            builder.AddAttribute(38, "Value", item);
                            builder.CloseComponent();
                        }
                    }
                    else
                    {
                        // Without nested property definitions the card shows only placeholder
                        // text.
                        builder.OpenComponent<VelvodorText>(39);
                        builder.AddAttribute(40, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.AddContent(41, "No additional properties were specified for this object.");
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    count++;
                }
            }

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "velvodor-array__footer");
            builder.OpenComponent<VelvodorButton>(44);
            builder.AddAttribute(45, "Variant", ButtonVariant.Secondary);
            builder.AddAttribute(46, "Outlined", true);
            builder.AddAttribute(47, "Small", true);
            // Adding needs no index; AddItemToArray appends a new ExpandoObject for this layout.
            builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItemToArray));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(50, "Add ");
                childBuilder.AddContent(51, Property.ArrayItemName);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            if (GetValue() is IEnumerable<object> items)
            {
                var position = 0;
                // Built once and shared by every entry editor. It reuses ArrayItemName as its name
                // and copies ValueType and Values, so each entry is edited as one plain value of
                // the array's element type.
                var itemProperty = new ComponentProperty
                {
                    Name = Property.ArrayItemName,
                    ArrayItemName = Property.ArrayItemName,
                    Type = PropertyType.Property,
                    ValueType = Property.ValueType,
                    Values = Property.Values
                };
                foreach (dynamic item in items)
                {
                    // Snapshot of position for the lambdas below, for the same late-capture reason
                    // as currentCount.
                    var index = position;
                    builder.OpenElement(52, "div");
                    builder.AddAttribute(53, "class", "velvodor-single");
                    builder.OpenComponent<PropertyEditorNew>(54);
                    builder.AddAttribute(55, "Property", itemProperty);
                    // Lets the child editor replace only its own slot; an edit in the editor at
                    // index 1 calls SingleSet(1, value).
                    builder.AddAttribute(56, "SingleSet", new Action<object>(value => SingleSet(index, value)));
                    builder.AddAttribute(57, "Value", item);
                    builder.CloseComponent();
                    builder.AddMarkupContent(58, "\r\n                        ");

                    builder.OpenElement(59, "div");
                    builder.AddAttribute(60, "class", "velvodor-array__actions");
                    builder.OpenElement(61, "button");
                    builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveItemUp(index)));
                    // Zero-based here, so only index 0 disables the up button.
                    builder.AddAttribute(63, "disabled", index == 0);
                    builder.AddMarkupContent(64, ArrowUpIcon);
                    builder.CloseElement();
                    builder.AddMarkupContent(65, "\r\n                            ");
                    builder.OpenElement(66, "button");
                    builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveItemDown(index)));
                    // With three entries only index 2 disables the down button.
                    builder.AddAttribute(68, "disabled", index == items.Count() - 1);
                    builder.AddMarkupContent(69, ArrowDownIcon);
                    builder.CloseElement();
                    builder.AddMarkupContent(70, "\r\n                            ");
                    builder.OpenElement(71, "button");
                    builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveItemFromArray(index)));
                    builder.AddMarkupContent(73, RemoveIcon);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    position++;
                }
            }

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "velvodor-array__footer");
            builder.OpenComponent<VelvodorButton>(76);
            builder.AddAttribute(77, "Variant", ButtonVariant.Secondary);
            builder.AddAttribute(78, "Outlined", true);
            builder.AddAttribute(79, "Small", true);
            // Same add handler as the object layout; here it appends GetDefaultValue() for the
            // element type.
            builder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItemToArray));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(82, "Add ");
                childBuilder.AddContent(83, Property.ArrayItemName);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes the properties container and then the outer property div opened at the top.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Appends a fresh entry to the list stored under Property.Name and stores the sequence
    /// returned by Add back under that key.
    /// </summary>
    private void AddItemToArray()
    {
        if (Value is IDictionary<string, object> expando)
        {
            if (expando.ContainsKey(Property.Name))
            {
                // If the key holds something that is not an IEnumerable<object>, nothing is added.
                if (expando[Property.Name] is IEnumerable<object> arrayItem)
                {
                    if (Property.ValueType == PropertyValueType.Object)
                    {
                        expando[Property.Name] = arrayItem.Add(new ExpandoObject());
                    }
                    else
                    {
                        expando[Property.Name] = arrayItem.Add(GetDefaultValue());
                    }
                }
            }
            else
            {
                // A missing key starts a new List<object> holding just the first entry, so the
                // first click creates the array.
                if (Property.ValueType == PropertyValueType.Object)
                {
                    expando.Add(Property.Name, new List<object>() { new ExpandoObject() });
                }
                else
                {
                    expando.Add(Property.Name, new List<object>() { GetDefaultValue() });
                }
            }
        }
    }

    /// <summary>
    /// Starting value for a new single entry by value type; Int32 gives a boxed int 0, and any
    /// type not listed falls back to a bare object.
    /// </summary>
    private object GetDefaultValue()
    {
        switch (Property.ValueType)
        {
            case PropertyValueType.Int32:
                return 0;
            case PropertyValueType.Byte:
                return (byte)0;
            case PropertyValueType.SByte:
                return (sbyte)0;
            case PropertyValueType.Boolean:
                return false;
            case PropertyValueType.String:
                return "";
            default:
                return new object();
        }
    }

    /// <summary>
    /// Deletes the entry at the zero-based index and stores the sequence returned by Remove under
    /// the key; a missing key or a non-list value is left untouched.
    /// </summary>
    private void RemoveItemFromArray(int index)
    {
        if (Value is IDictionary<string, object> expando)
        {
            if (expando.ContainsKey(Property.Name))
            {
                if (expando[Property.Name] is IEnumerable<object> arrayItem)
                {
                    expando[Property.Name] = arrayItem.Remove(index);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the entry with its predecessor. The index &gt; 0 guard makes a request for the first
    /// entry do nothing, while index 2 swaps positions 2 and 1.
    /// </summary>
    private void MoveItemUp(int index)
    {
        if (index > 0)
        {
            if (Value is IDictionary<string, object> expando)
            {
                if (expando.ContainsKey(Property.Name))
                {
                    if (expando[Property.Name] is IEnumerable<object> arrayItem)
                    {
                        expando[Property.Name] = arrayItem.Swap(index, index - 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps with the next entry only when one exists: with three entries index 1 swaps with 2,
    /// while index 2 fails the bounds check and nothing changes.
    /// </summary>
    private void MoveItemDown(int index)
    {
        if (Value is IDictionary<string, object> expando)
        {
            if (expando.ContainsKey(Property.Name))
            {
                if (expando[Property.Name] is IEnumerable<object> arrayItem)
                {
                    if (index < arrayItem.Count() - 1)
                    {
                        expando[Property.Name] = arrayItem.Swap(index, index + 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces one slot of a single-value array with the value reported by the child editor and
    /// writes the sequence returned by Set back under the key.
    /// </summary>
    private void SingleSet(int index, object value)
    {
        if (Value is IDictionary<string, object> expando)
        {
            if (expando.ContainsKey(Property.Name))
            {
                if (expando[Property.Name] is IEnumerable<object> arrayItem)
                {
                    expando[Property.Name] = arrayItem.Set(index, value);
                }
            }
        }
    }
}
