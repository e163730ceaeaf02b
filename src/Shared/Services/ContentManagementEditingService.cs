/*
 * Holds one user's edit-mode flag and the events through which pages, layouts and the editor panel
 * signal each other. Callers raise them through the Open, Close and Toggle methods. The nested
 * converter reads slot JSON into dictionaries, lists and plain values, and writes them back.
 */
using System.Dynamic;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Events;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared.Services;

/// <summary>
/// The editing session of one user: edit mode, and the events that tie the page, the layout editor
/// and the editor panel together.
/// </summary>
public class ContentManagementEditingService
{
    /// <summary>
    /// Reads JSON objects as ExpandoObject, arrays as List&lt;object&gt; and scalars as plain
    /// values, so that property editors see dictionaries and lists.
    /// </summary>
    public static JsonSerializerOptions Options { get; } = new() { Converters = { new DynamicValueConverter() } };

    /// <summary>
    /// Changes only through ToggleEditing, so every change is announced on Editing.
    /// </summary>
    public bool IsEditing { get; private set; }

    public event EventHandler<bool>? Editing;

    public event EventHandler<ContentSlot>? EditInstanceProperties;

    public event EventHandler<string>? CloseInstanceProperties;

    public event EventHandler<TraderLayout?>? TraderLayoutChanged;

    /// <summary>
    /// These are public fields seeded with an empty delegate, so Invoke needs no null check. Any
    /// holder can also raise or reassign them.
    /// </summary>
    public EventHandler<ContentUpdateEvent> ContentUpdateEvent = delegate { };

    public EventHandler<ActiveEditingContext> EditingContextChanged = delegate { };

    public EventHandler<CloseEditorsEvent> CloseEditorsEvent = delegate { };

    public EventHandler<string> KeyUpdated = delegate { };

    public void ToggleEditing()
    {
        IsEditing = !IsEditing;
        Editing?.Invoke(this, IsEditing);
    }

    /// <summary>
    /// Raises the slot-specific event first, then announces the new context as Content keyed by the
    /// slot's ContentKey.
    /// </summary>
    public void OpenPropertiesEditor(ContentSlot slot)
    {
        EditInstanceProperties?.Invoke(this, slot);
        EditingContextChanged.Invoke(this, new ActiveEditingContext { Context = slot, EditingContext = EditorType.Content, Key = slot.ContentKey });
    }

    public void OpenTraderLayout(TraderLayout layout) => TraderLayoutChanged?.Invoke(this, layout);

    /// <summary>
    /// Null tells every TraderLayout that no scope is being edited.
    /// </summary>
    public void CloseTraderLayout() => TraderLayoutChanged?.Invoke(this, null);

    private class DynamicValueConverter : JsonConverter<object>
    {
        /// <summary>
        /// Recurses into objects and arrays, leaving the reader on each value's last token as
        /// System.Text.Json expects.
        /// </summary>
        public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.StartObject:
                    IDictionary<string, object?> expando = new ExpandoObject();
                    // Each pass reads a property name, steps to its value, then reads that value
                    // recursively into the ExpandoObject.
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        var name = reader.GetString()!;
                        reader.Read();
                        expando[name] = Read(ref reader, typeof(object), options);
                    }
                    return expando;
                case JsonTokenType.StartArray:
                    var list = new List<object?>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        list.Add(Read(ref reader, typeof(object), options));
                    }
                    return list;
                case JsonTokenType.String:
                    return reader.GetString();
                case JsonTokenType.Number:
                    // Picks the narrowest fitting type. For example, 5 gives int, 3000000000 gives
                    // long, and 1.5 or 1e30 gives double.
                    if (reader.TryGetInt32(out var intValue))
                        return intValue;
                    if (reader.TryGetInt64(out var longValue))
                        return longValue;
                    return reader.GetDouble();
                case JsonTokenType.True:
                case JsonTokenType.False:
                    return reader.GetBoolean();
                // A JSON null, and any token not handled above, reads as null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// A bare object writes as {}. Anything else is serialized by its runtime type with the
        /// same options, so nested values typed as object come back through this converter.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            if (value.GetType() == typeof(object))
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
                return;
            }
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }
}
