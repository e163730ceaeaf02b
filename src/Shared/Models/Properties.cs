using System.Text.Json.Serialization;

namespace ZenlaNia.Core.ContentManagement.Shared.Models;

[JsonConverter(typeof(JsonStringEnumConverter<PropertyType>))]
public enum PropertyType
{
    Property,
    Array
}

/// <summary>
/// The names of System.TypeCode that a property's value can take.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<PropertyValueType>))]
public enum PropertyValueType
{
    Object,
    Boolean,
    Char,
    SByte,
    Byte,
    Int16,
    UInt16,
    Int32,
    UInt32,
    Int64,
    UInt64,
    Single,
    Double,
    Decimal,
    DateTime,
    String
}

public class ComponentProperty
{
    public string Name { get; set; } = "";

    public PropertyType Type { get; set; }

    public PropertyValueType ValueType { get; set; }

    /// <summary>Editor hints, such as "textarea" or "ImageBrowser".</summary>
    public Dictionary<string, string> Attributes { get; set; } = new();

    public string? ArrayItemName { get; set; }

    /// <summary>The fields of each entry of an Array of Object.</summary>
    public List<ComponentProperty>? Properties { get; set; }

    /// <summary>Fixed choices, label to value.</summary>
    public Dictionary<string, object>? Values { get; set; }
}

public class TraderComponentConfiguration
{
    public string? Schema { get; set; }

    public List<ComponentProperty> Properties { get; set; } = new();
}

public class CompiledTraderComponentConfiguration
{
    /// <summary>Markdown with a {{Name}} placeholder for each property.</summary>
    public string Template { get; set; } = "";
}

public class ContentSlotData
{
    public string Id { get; set; } = "";

    /// <summary>The slot's values as JSON.</summary>
    public string? Configuration { get; set; }

    public string? DataSourceType { get; set; }
}
