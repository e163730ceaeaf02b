/*
 * Renders the layout of one scope as grid rows of containers. Each container is drawn either by a
 * registered ILayoutContainer or as a list of ContentSlots. The layout is fetched on each
 * parameter set. The component listens to the editing service: edit mode adds an "Edit Layout"
 * button. When its own scope is opened for layout editing, the editor component takes over the
 * whole output. When that editing ends, the layout is fetched again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Shared.Components.Content;

/// <summary>
/// Shows the layout of a scope as rows on a 12-column grid. In edit mode it offers to edit the
/// layout, and while its scope is edited it shows the layout editor in its place.
/// </summary>
public class TraderLayout : ComponentBase, IDisposable
{
    [Parameter] public string Scope { get; set; } = default!;

    [Inject] private IRenderTraderLayoutService _layoutService { get; set; } = default!;

    [Inject] private ContentManagementEditingService _editingService { get; set; } = default!;

    [Inject] private ILayoutEditor _layoutEditor { get; set; } = default!;

    [Inject] private IEnumerable<ILayoutContainer> _containerTypes { get; set; } = default!;

    private Layout? _layout;
    private bool _editingLayout;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The editor replaces the grid entirely. The early return keeps the layout markup from
        // rendering beside it.
        if (_editingLayout)
        {
            builder.OpenComponent(0, _layoutEditor.Editor);
            builder.AddAttribute(1, "Scope", Scope);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "trader-layout");
        if (_editingService.IsEditing)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "trader-layout__edit");
            builder.OpenComponent<VelvodorButton>(6);
            builder.AddAttribute(7, "Small", true);
            builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _editingService.OpenTraderLayout(this)));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, "Edit Layout")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Before the first fetch completes, or for a scope with no layout, no rows render, but the
        // wrapper and edit button still do.
        foreach (var row in _layout?.Rows ?? new List<LayoutRow>())
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "trader-layout__row");
            foreach (var container in row.Containers)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "trader-layout__container");
                // Edges are 0-based, grid lines 1-based.
                builder.AddAttribute(15, "style", $"grid-column-start: {container.GridColumnStart + 1}; grid-column-end: {container.GridColumnEnd + 1};");
                // A null or empty Type never matches, so such containers fall back to one
                // ContentSlot per item.
                var containerType = _containerTypes.FirstOrDefault(c => !string.IsNullOrEmpty(container.Default.Type) && c.FullName == container.Default.Type);
                if (containerType != null)
                {
                    builder.OpenComponent(16, containerType.GetType());
                    builder.AddAttribute(17, "Items", container.Items);
                    builder.AddAttribute(18, "Configuration", container.Default.Configuration);
                    builder.CloseComponent();
                }
                else
                {
                    foreach (var item in container.Items)
                    {
                        builder.OpenComponent<ContentSlot>(19);
                        builder.AddAttribute(20, "Scope", item.Scope);
                        // The slot's data is keyed by the item's Id, while its template comes from
                        // Scope. Two items sharing a scope therefore still hold separate values.
                        builder.AddAttribute(21, "Key", item.Id);
                        builder.AddAttribute(22, "Native", item.Native);
                        // Keying by Id lets Blazor keep each slot's instance and loaded data when
                        // items are reordered or removed.
                        builder.SetKey(item.Id);
                        builder.CloseComponent();
                    }
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        _editingService.Editing += Editing;
        _editingService.TraderLayoutChanged += TraderLayoutChanged;
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs again whenever Scope changes, so a reused component shows the new scope's layout.
        _layout = await _layoutService.Get(Scope);
    }

    /// <summary>
    /// Every TraderLayout on the page receives this event. Each one compares the scope against its
    /// own. For example, opening "home" then closing (null) sets _editingLayout true then false,
    /// and only the second step reloads.
    /// </summary>
    private async void TraderLayoutChanged(object? sender, TraderLayout? layout)
    {
        var wasEditing = _editingLayout;
        _editingLayout = layout?.Scope == Scope;
        // Renders before the await so the editor appears or disappears at once, ahead of any
        // fetch.
        StateHasChanged();
        if (wasEditing && !_editingLayout)
        {
            // A saved layout is already in the render service's cache.
            _layout = await _layoutService.Get(Scope);
            StateHasChanged();
        }
    }

    /// <summary>
    /// InvokeAsync moves the re-render onto the renderer's context, whatever thread raised the
    /// event.
    /// </summary>
    private void Editing(object? sender, bool isEditing) => InvokeAsync(StateHasChanged);

    /// <summary>
    /// Unsubscribing removes the service's delegates that point at this component, so it stops
    /// rendering after leaving the page.
    /// </summary>
    public void Dispose()
    {
        _editingService.Editing -= Editing;
        _editingService.TraderLayoutChanged -= TraderLayoutChanged;
    }
}
