/*
 * A Blazor component that mirrors the editing state of ContentManagementEditingService into fields
 * its markup renders: whether editing is on, which content slot is open, the active editing
 * context, the context mode and the selected tab. It subscribes handlers to the service's events
 * in OnInitialized, and Dispose must remove each one, or the service keeps calling into a disposed
 * component. Content update events pile up in a list that serves as the unsaved-changes record.
 * Save persists through the layout editor service and clears that list. ToggleEditing asks for
 * confirmation in a modal before leaving editing while changes are pending.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ContentManagement.Client.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Events;
using ZenlaNia.Core.ContentManagement.Client.Components.Molecules;
using ZenlaNia.Core.ContentManagement.Client.Services;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties;

namespace ZenlaNia.Core.ContentManagement.Client;

public partial class ContentManagementWrapper : ComponentBase, IDisposable
{
    [Inject]
    private IVelvodorToastService _toastService { get; set; }

    [Inject]
    private IVelvodorModalService _velvodorModalService { get; set; }

    [Inject]
    private TraderLayoutEditorService _traderLayoutEditorService { get; set; }

    [Inject]
    private ContentManagementEditingService _contentManagementEditingService { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Set only by the Editing handler, so it follows the service's flag rather than the local
    /// toggle.
    /// </summary>
    private bool _editing;
    private ContentSlot _activeContentSlot;
    private LayoutConfiguration _activeLayout;
    /// <summary>
    /// Cleared together with _contextMode whenever an editor close event targets it.
    /// </summary>
    private ActiveEditingContext _activeEditingContext;
    private EditingContextMode _contextMode;

    private EditingTabMode _tabMode = EditingTabMode.Editor;
    /// <summary>
    /// The list is replaced rather than cleared after a save or toggle, because the modal may still
    /// hold the old instance it received as "Changes".
    /// </summary>
    private List<ContentUpdateEvent> _contentUpdates = new List<ContentUpdateEvent>();

    protected override void OnInitialized()
    {
        _contentManagementEditingService.Editing += Editing;
        _contentManagementEditingService.EditInstanceProperties += EditContentSlot;
        _contentManagementEditingService.CloseInstanceProperties += CloseInstanceProperties;
        _contentManagementEditingService.TraderLayoutChanged += TraderLayoutChanged;
        _contentManagementEditingService.CloseEditorsEvent += CloseEditorsEvent;
        _contentManagementEditingService.EditingContextChanged += EditingContextChanged;
        _contentManagementEditingService.ContentUpdateEvent += ContentUpdateEvent;
        base.OnInitialized();
    }

    /// <summary>
    /// Every event is appended, duplicates included. No re-render is requested, so the list changes
    /// silently until something else renders.
    /// </summary>
    private void ContentUpdateEvent(object sender, ContentUpdateEvent contentUpdateEvent)
    {
        _contentUpdates.Add(contentUpdateEvent);
    }

    private void EditingContextChanged(object sender, ActiveEditingContext activeContext)
    {
        _activeEditingContext = activeContext;
        _tabMode = EditingTabMode.Editor;
        StateHasChanged();
    }

    /// <summary>
    /// CloseAll resets everything. Otherwise only the active context closes, and only if its key is
    /// listed. Example: with editor keys "a" and "b" and an active key of "b", the context is
    /// cleared and the mode becomes None, while the open slot stays.
    /// </summary>
    private void CloseEditorsEvent(object sender, CloseEditorsEvent closeEvent)
    {
        if (closeEvent.CloseAll)
        {
            _activeContentSlot = null;
            _activeLayout = null;
            _activeEditingContext = null;
            _contextMode = EditingContextMode.None;
        }
        if (_activeEditingContext != null && closeEvent.Editors.Any(e => e.Key == _activeEditingContext.Key))
        {
            _activeEditingContext = null;
            _contextMode = EditingContextMode.None;
        }
        StateHasChanged();
    }

    /// <summary>
    /// A null key closes whatever slot is open. Any other key closes the slot only when the keys
    /// match, so a close aimed at another slot is ignored.
    /// </summary>
    private void CloseInstanceProperties(object sender, string key)
    {
        if (key == null)
        {
            _activeContentSlot = null;
        }
        if (_activeContentSlot?.Key == key)
        {
            _activeContentSlot = null;
        }
        StateHasChanged();
    }

    private void SetTabMode(EditingTabMode mode)
    {
        _tabMode = mode;
        StateHasChanged();
    }

    private async void TraderLayoutChanged(object sender, TraderLayout layout)
    {
        _contextMode = EditingContextMode.TraderLayout;
        StateHasChanged();
    }

    /// <summary>
    /// Resetting the tab to Editor makes each newly opened slot start on the editor tab.
    /// </summary>
    private void EditContentSlot(object sender, ContentSlot contentSlot)
    {
        _contextMode = EditingContextMode.ContentSlot;
        _tabMode = EditingTabMode.Editor;
        _activeContentSlot = contentSlot;
        StateHasChanged();
    }

    /// <summary>
    /// The list is reset only after the awaited save. If SaveConfiguration throws, no toast appears
    /// and pending changes stay recorded.
    /// </summary>
    private async Task Save()
    {
        await _traderLayoutEditorService.SaveConfiguration();
        _toastService.Open(new VelvodorToastRequest
                           {
                               Title = "CMS",
                               Content = $"Layout changes saved at {DateTime.Now:T}"
                           });
        _contentUpdates = new List<ContentUpdateEvent>();
    }

    /// <summary>
    /// Turning editing off drops the open slot and layout but leaves the editing context and mode
    /// untouched.
    /// </summary>
    private void Editing(object sender, bool isEditing)
    {
        if (!isEditing)
        {
            _activeContentSlot = null;
            _activeLayout = null;
        }
        _editing = isEditing;
        StateHasChanged();
    }

    /// <summary>
    /// With pending changes while editing, cancelling the modal keeps both the editing state and
    /// the recorded changes. With no changes, or when not editing, it toggles straight away and
    /// starts a fresh list.
    /// </summary>
    private async void ToggleEditing()
    {
        if (_editing && _contentUpdates.Any())
        {
            var request = new ModalRequest(typeof(CloseEditorConfirmation),
                                           "Close Editor?",
                                           false, false, false,
                                           new Dictionary<string, object>{
                                                   { "Changes", _contentUpdates}
                                               });
            var modalResult = await _velvodorModalService.Open(request);
            if (!modalResult.Cancelled)
            {
                _contentManagementEditingService.ToggleEditing();
                _contentUpdates = new List<ContentUpdateEvent>();
            }
            return;
        }

        _contentManagementEditingService.ToggleEditing();
        _contentUpdates = new List<ContentUpdateEvent>();
    }

    public void Dispose()
    {
        _contentManagementEditingService.Editing -= Editing;
        _contentManagementEditingService.EditInstanceProperties -= EditContentSlot;
        _contentManagementEditingService.CloseInstanceProperties -= CloseInstanceProperties;
        _contentManagementEditingService.TraderLayoutChanged -= TraderLayoutChanged;
        _contentManagementEditingService.CloseEditorsEvent -= CloseEditorsEvent;
        _contentManagementEditingService.EditingContextChanged -= EditingContextChanged;
        _contentManagementEditingService.ContentUpdateEvent -= ContentUpdateEvent;
        // The open slot is disposed here because the component is the last holder of it that this
        // code shows.
        _activeContentSlot?.Dispose();
    }
}
