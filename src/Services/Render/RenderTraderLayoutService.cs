using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Services.Render;

/// <summary>
/// Serves layouts by scope key. It seeds a dictionary from state persisted under Keys.LayoutKey and
/// fetches misses through ContentPageHandler.GetLayout, caching whatever comes back.
/// </summary>
public class RenderTraderLayoutService : IRenderTraderLayoutService {
	private readonly ContentPageHandler _contentPageHandler;
	private readonly PersistentComponentState _applicationState;
	private readonly Dictionary<string, Layout> _traderLayouts;

	public RenderTraderLayoutService(ContentPageHandler contentPageHandler, PersistentComponentState applicationState) {
		_contentPageHandler = contentPageHandler;
		_applicationState = applicationState;
		Dictionary<string, Layout> traderLayouts;
		// A missing or null persisted entry leaves an empty dictionary, so every first lookup goes
		// to ContentPageHandler.
		if(_applicationState.TryTakeFromJson<Dictionary<string, Layout>>(Keys.LayoutKey, out traderLayouts)) {
			_traderLayouts = traderLayouts ?? new Dictionary<string, Layout>();
		} else {
			_traderLayouts = new Dictionary<string, Layout>();
		}
	}

    public async Task<Layout?> Get(string key, bool forceUpdate = false) {
	    if(_traderLayouts.ContainsKey(key) && !forceUpdate) {
		    return _traderLayouts[key];
	    }

	    // With forceUpdate, the handler sends the scope even if it holds a copy, and the fresh
	    // layout replaces the entry below.
	    var traderLayout = await _contentPageHandler.GetLayout(key, forceUpdate);

	    if(_traderLayouts.ContainsKey(key)) {
		    _traderLayouts[key] = traderLayout;
	    } else {
		    _traderLayouts.Add(key, traderLayout);
	    }
        
	    return traderLayout;
    }
}
