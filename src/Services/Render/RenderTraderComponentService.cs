using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Services.Render;

/// <summary>
/// Serves compiled trader component configurations by key. A local dictionary is seeded from state
/// persisted under Keys.TraderComponentStore, and misses are fetched through ContentPageHandler's
/// batched lookups.
/// </summary>
public class RenderTraderComponentService : IRenderTraderComponentService {
	private readonly PersistentComponentState _applicationState;
	private readonly ContentPageHandler _contentPageHandler;
	private readonly Dictionary<string, CompiledTraderComponentConfiguration> _traderComponents;

	public RenderTraderComponentService(PersistentComponentState applicationState, ContentPageHandler contentPageHandler) {
		_applicationState = applicationState;
		_contentPageHandler = contentPageHandler;
		Dictionary<string, CompiledTraderComponentConfiguration> traderComponents;
		// The persisted entry is taken out when read, so only the first service built for that
		// state gets it; a null value falls back to empty.
		if(_applicationState.TryTakeFromJson<Dictionary<string, CompiledTraderComponentConfiguration>>(Keys.TraderComponentStore, out traderComponents)) {
			_traderComponents = traderComponents ?? new Dictionary<string, CompiledTraderComponentConfiguration>();
		} else {
			_traderComponents = new Dictionary<string, CompiledTraderComponentConfiguration>();
		}
	}

	public async Task<CompiledTraderComponentConfiguration?> Get(string key, bool forceUpdate = false) {
		// forceUpdate skips this cache and also tells ContentPageHandler to skip its own cache.
		if(_traderComponents.ContainsKey(key) && !forceUpdate) {
			return _traderComponents[key];
		}

		var traderComponent = await _contentPageHandler.GetTraderComponent(key, forceUpdate);

		// Stores the result even when it is null, so the next Get returns null from the cache
		// without a fetch.
		if(_traderComponents.ContainsKey(key)) {
			_traderComponents[key] = traderComponent;
		} else {
			_traderComponents.Add(key, traderComponent);
		}
        
		return traderComponent;
	}
}
