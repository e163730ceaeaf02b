/*
 * Gathers requests for content slots, trader components and layouts into one call to the guest
 * API. Each Get method returns its cached value unless forced, adds its key to the shared pending
 * _request, and awaits the completion source that Throttle hands out. Each Throttle call restarts
 * a 50 ms timer. When the timer fires, the pending source moves to _inProgress and BatchGet sends
 * the gathered request. BatchGet then writes the response into the three caches and completes the
 * source for every waiting caller.
 */
using System.ComponentModel.DataAnnotations;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Services; 
 
public class ContentPageHandler {
	private readonly IContentManagementGuestApi _contentManagementGuestApi; 

	public ContentPageHandler(IContentManagementGuestApi contentManagementGuestApi) {
		_contentManagementGuestApi = contentManagementGuestApi;
	}

	/// <summary>
	/// _response is shared by callers who join the batch still waiting to be sent; _inProgress
	/// belongs to the batch being sent.
	/// </summary>
	private TaskCompletionSource<ContentPageResponse> _response;
	private TaskCompletionSource<ContentPageResponse> _inProgress;
	private CancellationTokenSource cts = new CancellationTokenSource();

	private DateTime _cutOffTime = DateTime.MinValue;

	private ContentPageRequest _request = new ContentPageRequest();

	private Dictionary<string, CompiledTraderComponentConfiguration> _componentConfigurations = new Dictionary<string, CompiledTraderComponentConfiguration>();

	private Dictionary<string, string> _contentSlotConfiguration = new Dictionary<string, string>();

	private Dictionary<string, Layout> _layoutConfiguration = new Dictionary<string, Layout>();

	public async Task<string?> GetContentSlot(string key, bool force = false) {
		if(_contentSlotConfiguration.ContainsKey(key) && !force) {
			return _contentSlotConfiguration[key];
		}
		if(!_request.ContentSlotScopes.Contains(key)) {
			_request.ContentSlotScopes.Add(key);
		}
		// Callers that join before the timer fires await the same task, so one API call serves all
		// of them.
		var response = await Throttle(50, BatchGet).Task;
		// Reads the batch response, not the cache, so a key the server left out gives null even if
		// an older value is cached.
		if(response.ContentSlots.ContainsKey(key)) {
			return response.ContentSlots[key];
		}	

		return null;
	}
	
	public async Task<CompiledTraderComponentConfiguration?> GetTraderComponent(string scope, bool force = false) {
		if(_componentConfigurations.ContainsKey(scope) && !force) {
			return _componentConfigurations[scope];
		}
		if(!_request.TraderComponentScopes.Contains(scope)) {
			_request.TraderComponentScopes.Add(scope);
		}
		var response = await Throttle(50, BatchGet).Task;
		if(response.TraderComponents.ContainsKey(scope)) {
			return response.TraderComponents[scope];
		}	
		
		return null;
	}

	public async Task<Layout?> GetLayout(string scope, bool force = false) {
		if(_layoutConfiguration.ContainsKey(scope) && !force) {
			return _layoutConfiguration[scope];
		}
		if(!_request.TraderLayoutScopes.Contains(scope)) {
			_request.TraderLayoutScopes.Add(scope);
		}
		var response = await Throttle(50, BatchGet).Task;
		if(response.Layouts.ContainsKey(scope)) {
			return response.Layouts[scope];
		}	
		
		return null;
	}
	
	private async void BatchGet() {
		// Returns early when nothing is pending or when no source was moved into _inProgress.
		if(!_request.TraderLayoutScopes.Any() && !_request.ContentSlotScopes.Any() && !_request.TraderComponentScopes.Any() || _inProgress == null) {
			return;
		}
		// Takes the gathered request and starts a new one, so keys added during the API call go
		// into the next batch.
		var request = _request;
		var inProgress = _inProgress;
		_request = new ContentPageRequest();
		ContentPageResponse result;
		try {
			result = await _contentManagementGuestApi.GetContentPage(request);
		} catch(Exception exception) {
			// The batch's callers get the failure instead of waiting for ever.
			inProgress.SetException(exception);
			return;
		}
			
		// Response entries overwrite cached ones; cached keys missing from the response keep their
		// old values.
		foreach(var layout in result.Layouts) {
			if(_layoutConfiguration.ContainsKey(layout.Key)) {
				_layoutConfiguration[layout.Key] = layout.Value;
			} else {
				_layoutConfiguration.Add(layout.Key, layout.Value);
			}
		}

		foreach(var component in result.TraderComponents) {
			if(_componentConfigurations.ContainsKey(component.Key)) {
				_componentConfigurations[component.Key] = component.Value;
			} else {
				_componentConfigurations.Add(component.Key, component.Value);
			}
		}
		
		foreach(var slot in result.ContentSlots) {
			if(_contentSlotConfiguration.ContainsKey(slot.Key)) {
				_contentSlotConfiguration[slot.Key] = slot.Value;
			} else {
				_contentSlotConfiguration.Add(slot.Key, slot.Value);
			}
		}
			
		inProgress.SetResult(result);
		_inProgress = null;
	}
	
	TaskCompletionSource<ContentPageResponse> Throttle(int interval, Action action) {
		// Cancelling the previous timer means a burst of calls ends in one send, 50 ms after the
		// last call.
		cts.Cancel();
		cts = new CancellationTokenSource();
		var token = cts.Token;
		var now = DateTime.Now;
		if((now.Subtract(_cutOffTime).TotalMilliseconds < interval)) {
			interval = interval - (int)(now.Subtract(_cutOffTime).TotalMilliseconds);
		}

		Task.Run(async () => {
			await Task.Delay(interval, token);
			// If nothing is pending when the timer fires, _response is kept for the next batch.
			if(!_request.TraderLayoutScopes.Any() && !_request.ContentSlotScopes.Any() && !_request.TraderComponentScopes.Any()) {
				return;
			}

			// Later callers then get a fresh source from the null check below, not the one being
			// completed.
			_inProgress = _response;
			_response = null;

			action();
			
		});
			
		// Reused while a batch is waiting, so every caller in one window shares a single task.
		if(_response == null) {
			_response = new TaskCompletionSource<ContentPageResponse>();
		}

		return _response;
	}
	
}
