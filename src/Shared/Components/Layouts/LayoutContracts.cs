using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;

/// <summary>
/// Supplies the component that edits a TraderLayout; it takes a Scope parameter.
/// </summary>
public interface ILayoutEditor
{
    Type Editor { get; }
}

/// <summary>
/// A way to display a layout container, chosen by its FullName in the container's Default.Type.
/// It is rendered with the container's Items and Configuration parameters.
/// </summary>
public interface ILayoutContainer
{
    string Name { get; }

    Task<List<ComponentProperty>> GetProperties();

    string FullName => GetType().FullName!;
}
