/*
 * Shows one layout from the shared layout editor service as a stack of row editors, with a close
 * button above it and a loader until a layout is set. On init it subscribes to the service's
 * configuration-change event and imports a companion JavaScript module. Each change picks a layout
 * by LayoutId, or the first one when no id is given, and then rebalances that layout's rows. Row
 * drags are handed to the script, which calls ReorderContainer back through a .NET object
 * reference. Dispose unsubscribes from the event and releases the module.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ZenlaNia.Core.ContentManagement.Client.Events;
using ZenlaNia.Core.ContentManagement.Client.Services;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Extensions;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts;

public class LayoutEditorView : ComponentBase, IDisposable
{
    /// <summary>
    /// Null until a configuration change selects a layout, and set back to null when no layout
    /// matches, which brings back the loader branch.
    /// </summary>
    private Layout? _activeLayout;

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private TraderLayoutEditorService _layoutEditorService { get; set; }

    [Inject]
    private ContentManagementEditingService _editingService { get; set; }

    [Inject]
    private DataSourcePropertyHandler _dataSourcePropertyHandler { get; set; }

    /// <summary>
    /// Set by the import in OnInitializedAsync and used by OnRowStartDrag and Dispose.
    /// </summary>
    private IJSObjectReference _script;
    /// <summary>
    /// _handle and _container are captured only while a layout is shown, and are passed to the
    /// script as the drag handle and the element holding the rows.
    /// </summary>
    private ElementReference _handle;
    private ElementReference _container;

    [Parameter]
    public string Scope { get; set; }
    [Parameter]
    public int? LayoutId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "layout-editor-view__button-wrapper");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "layout-editor-view__button");
        builder.OpenComponent<VelvodorButton>(4);
        builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseLayout));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, "Close Layout")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "layout-editor-view");
        if (_activeLayout != null)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "layout-editor-view__container");
            builder.AddElementReferenceCapture(12, reference => _container = reference);
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "layout-editor-view__row-bar");
            builder.AddElementReferenceCapture(15, reference => _handle = reference);
            builder.CloseElement();

            // Rows carry no key, so the renderer matches row editors to rows by position; after a
            // reorder, each editor receives the row now at its place.
            foreach (var row in _activeLayout.Rows)
            {
                builder.OpenComponent<LayoutRowEditor>(16);
                builder.AddAttribute(17, "OnRowStartDrag", new EventHandler<LayoutRow>(OnRowStartDrag));
                builder.AddAttribute(18, "Row", row);
                builder.AddAttribute(19, "RowUpdated", new EventHandler(RowUpdated));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "layout-editor-view__loading");
            builder.OpenComponent<Loader>(22);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        _layoutEditorService.LayoutConfigurationChanged += LayoutConfigurationChanged;

        _script = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "/_content/ZenlaNia.Core.ContentManagement.Client/Components/Layouts/LayoutEditorView.razor.js");

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Passes the row's current index and a new object reference to this component, which lets the
    /// script call ReorderContainer.
    /// </summary>
    private async void OnRowStartDrag(object? sender, LayoutRow row)
    {
        await _script.InvokeVoidAsync("startRowDrag", _handle, _container, _activeLayout.Rows.IndexOf(row), DotNetObjectReference.Create(this));
    }

    /// <summary>
    /// Example: with LayoutId 7 the layout whose Id is 7 is shown, and with no LayoutId the first
    /// layout is shown; a null configuration leaves the current layout in place.
    /// </summary>
    private void LayoutConfigurationChanged(object? sender, LayoutConfiguration configuration)
    {
        if (configuration == null)
            return;

        if (!LayoutId.HasValue)
        {
            SetLayout(configuration.Layouts.FirstOrDefault());
            return;
        }
            
        SetLayout(configuration.Layouts.FirstOrDefault(l => l.Id == LayoutId.Value));
    }

    private void CloseLayout()
    {
        _editingService.CloseTraderLayout();
        StateHasChanged();
    }

    private void SetLayout(Layout layout)
    {
        _activeLayout = layout;
        Rebalance();
    }

    private void CloseEditor(string key) { }
    private void OpenEditor(EditContentSlot contentSlotEvent)
    {
        var slot = new ContentSlot
        {
            Scope = contentSlotEvent.Scope,
            Key = contentSlotEvent.Key,
            Native = contentSlotEvent.Native
        };

        _editingService.OpenPropertiesEditor(slot);
    }

    [JSInvokable]
    public void ReorderContainer(int currentIndex, int index)
    {
        if (currentIndex == index)
            return;

        if (index < 0 || index > _activeLayout.Rows.Count)
            return;

        _activeLayout.Rows.Move(currentIndex, index);
        
        _editingService.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
        {
            Id = index.ToString(),
            Message = $"Reordered container at index {currentIndex} to index {index}."
        });
        
        StateHasChanged();
    }
    /// <summary>
    /// Disposal of the module is started but not awaited, since Dispose is synchronous.
    /// </summary>
    public void Dispose()
    {
        _layoutEditorService.LayoutConfigurationChanged -= LayoutConfigurationChanged;
        _script?.DisposeAsync();
    }

    /// <summary>
    /// Reshapes the rows after any change: empty containers are removed, then rows left with no
    /// containers are removed unless they are shadow rows, and a shadow row is appended when the
    /// last row is not one. Example: rows [A with one empty container, B shadow] lose A entirely,
    /// and B stays last, so no new row is added.
    /// </summary>
    private void Rebalance()
    {
        // With no layout there is nothing to reshape; re-rendering shows the loader.
        if (_activeLayout == null)
        {
            StateHasChanged();
            return;
        }

        _activeLayout.Rows.ForEach(r => r.Containers.RemoveAll(c => !c.Items.Any()));
        _activeLayout.Rows.RemoveAll(r => !r.IsShadow && !r.Containers.Any());

        var lastRow = _activeLayout.Rows.LastOrDefault();
        if (lastRow == null || !lastRow.IsShadow)
        {
            _activeLayout.Rows.Add(new LayoutRow
            {
                IsShadow = true,
                Containers = new List<LayoutContainer>()
            });
        }

        StateHasChanged();
    }

    private void RowUpdated(object? sender, EventArgs e)
    {
        Rebalance();
    }
}
