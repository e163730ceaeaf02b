namespace ZenlaNia.Core.ContentManagement.Shared.Models;

public class LayoutConfiguration
{
    /// <summary>The scope of the TraderLayout that shows it.</summary>
    public string Id { get; set; } = "";

    public LayoutSchedule Schedule { get; set; } = new();

    public List<Layout> Layouts { get; set; } = new();
}

public class LayoutSchedule
{
    /// <summary>The Id of the layout shown when no scheduled layout applies.</summary>
    public int DefaultLayout { get; set; }

    public List<ScheduledLayout> ScheduledLayouts { get; set; } = new();
}

public class ScheduledLayout
{
}

public class Layout
{
    public int Id { get; set; }

    public string Name { get; set; } = "";

    public List<LayoutRow> Rows { get; set; } = new();
}

public class LayoutRow
{
    /// <summary>A placeholder row of the editor that takes the next drop.</summary>
    public bool IsShadow { get; set; }

    public List<LayoutContainer> Containers { get; set; } = new();
}

public class LayoutContainer
{
    public string Id { get; set; } = Guid.NewGuid().ToString();

    /// <summary>0-based edges on the 12-column grid.</summary>
    public byte GridColumnStart { get; set; }

    public byte GridColumnEnd { get; set; }

    public List<Item> Items { get; set; } = new();

    public ContainerData Default { get; set; } = new();
}

public class ContainerData
{
    /// <summary>FullName of the ILayoutContainer that displays the container; empty for the standard display.</summary>
    public string? Type { get; set; }

    /// <summary>The container type's settings as JSON.</summary>
    public string? Configuration { get; set; }
}

public class Item
{
    /// <summary>Also the key of the item's content slot.</summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();

    /// <summary>The library component's scope, or an ILayoutComponent's FullName when Native.</summary>
    public string Scope { get; set; } = "";

    public bool Native { get; set; }

    public string? Name { get; set; }

    public DateTime? Start { get; set; }

    public DateTime? End { get; set; }

    public List<string> Groups { get; set; } = new();
}

public class LibraryComponent
{
    public string Name { get; set; } = "";

    public string Category { get; set; } = "";

    public string Scope { get; set; } = "";
}
