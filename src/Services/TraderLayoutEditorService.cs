/*
 * Tracks the layout configuration being edited. When the editing service raises
 * TraderLayoutChanged with a layout, it loads that scope's configuration or builds a default. It
 * then marks editing on and raises LayoutConfigurationChanged. Close clears this state, raises the
 * event with null and asks the editing service to close. SaveConfiguration stores the
 * configuration, then makes the render service fetch that layout again. A separate payload slot
 * passes one object from SetPayload to the next GetPayload.
 */
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Services;

public class TraderLayoutEditorService {

	private readonly IContentManagementApi _contentManagementApi;
	private readonly ContentManagementEditingService _contentManagementEditingService;
	private readonly IRenderTraderLayoutService _renderTraderLayoutService;
	
	public LayoutConfiguration? LayoutConfiguration { get; private set; }
	
	public EventHandler<LayoutConfiguration> LayoutConfigurationChanged;


	public bool IsEditing { get; private set; }

	private object? _payload;

	public Type? PayloadType => _payload?.GetType();
	
	public void SetPayload(object payload) {
		_payload = payload;
	}

	/// <summary>
	/// Reading clears the slot, so each payload set is handed out only once.
	/// </summary>
	public object? GetPayload() {
		var payload = _payload;
		_payload = null;
		return payload;
	}
	

	public TraderLayoutEditorService(IContentManagementApi contentManagementApi,
		ContentManagementEditingService contentManagementEditingService, IRenderTraderLayoutService renderTraderLayoutService) {
		_contentManagementApi = contentManagementApi;
		_contentManagementEditingService = contentManagementEditingService;
		_renderTraderLayoutService = renderTraderLayoutService;
		_contentManagementEditingService.TraderLayoutChanged += TraderLayoutChanged;
	}

	private async void TraderLayoutChanged(object? sender, TraderLayout layout) {
		if(layout != null) {
			LayoutConfiguration = await _contentManagementApi.GetLayoutConfiguration(layout.Scope);
			IsEditing = true;
			if(LayoutConfiguration == null) {
				// The default has one empty layout with Id 0, and the schedule's DefaultLayout is
				// 0, so the schedule points at it.
				LayoutConfiguration = new LayoutConfiguration { Id = layout.Scope, Schedule = new LayoutSchedule { DefaultLayout = 0, ScheduledLayouts = new List<ScheduledLayout>() }, Layouts = new List<Layout>() { new Layout() { Id = 0, Name = "Default Layout", Rows = new List<LayoutRow>() } } };
			}
			LayoutConfigurationChanged.Invoke(this, LayoutConfiguration);
		} else {
			// A null layout clears the configuration but leaves IsEditing as it is and raises no
			// event.
			LayoutConfiguration = null;
		}
	}

	public void Close() {
		IsEditing = false;
		LayoutConfiguration = null;
		LayoutConfigurationChanged.Invoke(this, null);
		_contentManagementEditingService.CloseTraderLayout();
	}

	public async Task SaveConfiguration() {
		if(LayoutConfiguration != null) {
			await _contentManagementApi.SaveLayoutConfiguration(LayoutConfiguration);
			// forceUpdate true replaces the saved scope's cached layout with the server's copy.
			await _renderTraderLayoutService.Get(LayoutConfiguration.Id, true);
		}
	}
}
