using System.Text.Json;
using System.Text.RegularExpressions;
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Shared.Components.Content;

/// <summary>
/// Binds the content slot of a layout item to the item, for the editor panel.
/// </summary>
public class ContentSlotHolder
{
    public ContentSlot Slot { get; set; } = default!;

    public Item Item { get; set; } = default!;
}

/// <summary>
/// Shows one content slot: a library component's Markdown template filled with the slot's values,
/// or, when Native, the registered ILayoutComponent whose FullName is Scope. In edit mode, unless
/// Preview, a click opens the slot in the editor panel.
/// </summary>
public class ContentSlot : ComponentBase, IDisposable
{
    private static readonly Regex Placeholder = new(@"\{\{\s*(\w+)\s*\}\}");

    [Parameter] public string? Scope { get; set; }

    /// <summary>The slot's key; the Scope when not set.</summary>
    [Parameter] public string? Key { get; set; }

    [Parameter] public bool Native { get; set; }

    [Parameter] public bool Preview { get; set; }

    [Parameter] public ContentSlotHolder? Holder { get; set; }

    /// <summary>Fixes the slot's data source type.</summary>
    [Parameter] public string? DataSource { get; set; }

    [Inject] public IRenderContentSlotService ContentSlotService { get; set; } = default!;

    [Inject] private IRenderTraderComponentService _componentService { get; set; } = default!;

    [Inject] private ContentManagementEditingService _editingService { get; set; } = default!;

    [Inject] private IEnumerable<ILayoutComponent> _layoutComponents { get; set; } = default!;

    public string? ContentKey => Key ?? Scope;

    private string? _data;
    private CompiledTraderComponentConfiguration? _configuration;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var editable = _editingService.IsEditing && !Preview;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", editable ? "content-slot content-slot--editable" : "content-slot");
        if (editable)
        {
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _editingService.OpenPropertiesEditor(this)));
        }

        if (Native)
        {
            var component = _layoutComponents.FirstOrDefault(c => c.FullName == Scope);
            if (component != null)
            {
                builder.OpenComponent(3, component.GetType());
                builder.AddAttribute(4, "Configuration", _data);
                builder.CloseComponent();
            }
        }
        else if (_configuration != null)
        {
            builder.AddContent(5, new MarkupString(Markdown.ToHtml(Fill(_configuration.Template))));
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        _editingService.Editing += Editing;
    }

    protected override async Task OnParametersSetAsync()
    {
        if (Holder != null)
        {
            Holder.Slot = this;
        }

        await Load(false);
    }

    /// <summary>
    /// Fetches the slot again, past the caches, and shows it.
    /// </summary>
    public async Task Reload()
    {
        await Load(true);
        StateHasChanged();
    }

    private async Task Load(bool force)
    {
        if (ContentKey == null)
            return;

        // Both are asked for before either is awaited, so they travel in one content-page batch.
        var data = ContentSlotService.Get(ContentKey, force);
        var configuration = Native || Scope == null ? null : _componentService.Get(Scope, force);
        _data = await data;
        if (configuration != null)
            _configuration = await configuration;
    }

    private string Fill(string template)
    {
        var values = string.IsNullOrWhiteSpace(_data)
            ? null
            : JsonSerializer.Deserialize<object>(_data, ContentManagementEditingService.Options) as IDictionary<string, object?>;
        return Placeholder.Replace(template, match =>
            values != null && values.TryGetValue(match.Groups[1].Value, out var value) && value is not (IDictionary<string, object?> or List<object?>)
                ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? ""
                : "");
    }

    private void Editing(object? sender, bool isEditing) => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        _editingService.Editing -= Editing;
    }
}
