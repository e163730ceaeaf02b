using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared.Services;

/// <summary>
/// A data source that a content slot of a matching schema can take its properties from instead of
/// manual entry.
/// </summary>
public interface IDataSourcePropertyHandler
{
    string Name { get; }

    /// <summary>Stored as the slot's DataSourceType.</summary>
    string Type { get; }

    string Schema { get; }

    Task<List<ComponentProperty>> CreateProperties(string configuration, string scope);
}

/// <summary>
/// Looks up the registered data sources.
/// </summary>
public class DataSourcePropertyHandler
{
    private readonly IEnumerable<IDataSourcePropertyHandler> _handlers;

    public DataSourcePropertyHandler(IEnumerable<IDataSourcePropertyHandler> handlers)
    {
        _handlers = handlers;
    }

    /// <summary>Name to type of each data source for the schema.</summary>
    public Dictionary<string, string> GetRegisteredHandlers(string? schema)
        => _handlers.Where(h => h.Schema == schema).ToDictionary(h => h.Name, h => h.Type);

    public IDataSourcePropertyHandler? GetHandler(string type) => _handlers.FirstOrDefault(h => h.Type == type);
}

/// <summary>
/// The site footer: a copyright line and a list of links.
/// </summary>
public class FooterDataSourcePropertyHandler : IDataSourcePropertyHandler
{
    public string Name => "Footer";

    public string Type => typeof(FooterDataSourcePropertyHandler).FullName!;

    public string Schema => "footer";

    public Task<List<ComponentProperty>> CreateProperties(string configuration, string scope)
        => Task.FromResult(new List<ComponentProperty>
        {
            new() { Name = "Copyright", Type = PropertyType.Property, ValueType = PropertyValueType.String },
            new()
            {
                Name = "Links",
                Type = PropertyType.Array,
                ValueType = PropertyValueType.Object,
                ArrayItemName = "Link",
                Properties = new()
                {
                    new() { Name = "Text", Type = PropertyType.Property, ValueType = PropertyValueType.String },
                    new() { Name = "Url", Type = PropertyType.Property, ValueType = PropertyValueType.String }
                }
            }
        });
}
