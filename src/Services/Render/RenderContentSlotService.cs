/*
 * Serves content slot text by key. It starts from slots persisted under Keys.ContentSlotStore,
 * then asks ContentPageHandler and keeps each answer in its own dictionary.
 */
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Services.Render;

public class RenderContentSlotService : IRenderContentSlotService {
	private readonly PersistentComponentState _applicationState;
	private readonly ContentPageHandler _contentPageHandler;
	private readonly Dictionary<string, string> _contentSlots;

	public RenderContentSlotService(PersistentComponentState applicationState, ContentPageHandler contentPageHandler) {
		_applicationState = applicationState;
		_contentPageHandler = contentPageHandler;
		Dictionary<string, string> contentSlots;
		// TryTakeFromJson takes the entry out of the state, so the persisted slots are read only
		// once; a stored null gives an empty dictionary.
		if(_applicationState.TryTakeFromJson<Dictionary<string, string?>>(Keys.ContentSlotStore, out contentSlots)) {
			_contentSlots = contentSlots ?? new Dictionary<string, string>();
		} else {
			_contentSlots = new Dictionary<string, string>();
		}
	}

	public async Task<string?> Get(string key, bool forceUpdate = false) {
		if(_contentSlots.ContainsKey(key) && !forceUpdate) {
			return _contentSlots[key];
		}

		var contentSlot = await _contentPageHandler.GetContentSlot(key, forceUpdate);

		// Null results are stored too, so a missing slot is not asked for again unless forceUpdate
		// is set.
		if(_contentSlots.ContainsKey(key)) {
			_contentSlots[key] = contentSlot;
		} else {
			_contentSlots.Add(key, contentSlot);
		}
        
		return contentSlot;
	}
}
