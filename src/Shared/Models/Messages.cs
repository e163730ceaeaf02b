using ZenlaNia.Core.ContentManagement.Shared.Events;

namespace ZenlaNia.Core.ContentManagement.Shared.Models;

public class ContentPageRequest
{
    public List<string> TraderLayoutScopes { get; set; } = new();

    public List<string> ContentSlotScopes { get; set; } = new();

    public List<string> TraderComponentScopes { get; set; } = new();
}

public class ContentPageResponse
{
    public Dictionary<string, string> ContentSlots { get; set; } = new();

    public Dictionary<string, CompiledTraderComponentConfiguration> TraderComponents { get; set; } = new();

    public Dictionary<string, Layout> Layouts { get; set; } = new();
}

/// <summary>
/// One unsaved change of the editing session.
/// </summary>
public class ContentUpdateEvent
{
    public string Id { get; set; } = "";

    public string Message { get; set; } = "";

    public DateTime TimeStamp { get; set; } = DateTime.Now;
}

/// <summary>
/// What the editor panel edits: Context is the slot, holder or container, Key its id.
/// </summary>
public class ActiveEditingContext
{
    public object? Context { get; set; }

    public EditorType EditingContext { get; set; }

    public string? Key { get; set; }
}

public class SearchRequest
{
    public string SearchTerm { get; set; } = "";
}
