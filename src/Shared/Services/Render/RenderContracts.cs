using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared.Services.Render;

/// <summary>A content slot's values as JSON, by slot key.</summary>
public interface IRenderContentSlotService
{
    Task<string?> Get(string key, bool forceUpdate = false);
}

/// <summary>A library component's compiled template, by scope.</summary>
public interface IRenderTraderComponentService
{
    Task<CompiledTraderComponentConfiguration?> Get(string key, bool forceUpdate = false);
}

/// <summary>The layout a TraderLayout shows, by scope.</summary>
public interface IRenderTraderLayoutService
{
    Task<Layout?> Get(string key, bool forceUpdate = false);
}

/// <summary>
/// Renders the editor of one kind of property.
/// </summary>
public interface IRenderPropertyHandler
{
    bool CanRender(ComponentProperty property);

    RenderFragment Render(ComponentProperty property, object? value, Func<object?> getValue, Action<object?> setValue);
}

/// <summary>
/// A component of the host application that a layout can hold as a native item. It is rendered
/// with the slot's JSON as its Configuration parameter.
/// </summary>
public interface ILayoutComponent
{
    string Name { get; }

    string? Schema { get; }

    Task<List<ComponentProperty>> GetProperties();

    string FullName => GetType().FullName!;
}

/// <summary>
/// Keys of the state persisted during prerendering.
/// </summary>
public static class Keys
{
    public const string ContentSlotStore = "content-management-content-slots";

    public const string TraderComponentStore = "content-management-trader-components";

    public const string LayoutKey = "content-management-layouts";
}
