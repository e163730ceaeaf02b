/*
 * Code-behind of a tag picker. AddTag appends to the bound Value list in place and raises
 * ValueChanged, while RemoveTag raises ValueChanged with a new filtered list. Search supplies the
 * matches for each term. Opening the search sets flags so that a later render focuses the input.
 */
using Microsoft.AspNetCore.Components;

namespace ZenlaNia.Core.ContentManagement.Client;

public partial class TagSelector<TValue> {
	[Parameter]
	public string Label { get; set; }

	[Parameter]
	public List<TValue> Value { get; set; }

	[Parameter]
	public Func<TValue, string> DisplayFunc { get; set; } = value => value.ToString();

	[Parameter]
	public Func<string, Task<List<TValue>>> Search { get; set; }

	[Parameter]
	public EventCallback<List<TValue>> ValueChanged { get; set; }

	[Parameter]
	public bool Readonly { get; set; }

	private ElementReference? _search { get; set; }

	private List<TValue> _results = new List<TValue>();
	private string _searchTerm = "";


	private void AddTag(TValue value) {
		// A value already in the list is ignored, by Contains equality.
		if(Value.Contains(value)) {
			return;
		}
		Value.Add(value);
		ValueChanged.InvokeAsync(Value);
	}

	private async void OnSearch(string term) {
		_searchTerm = term;
		// Each keystroke starts its own search. Results of an older term that finish late are
		// dropped, so the shown results match the current term.
		var results = await Search(term);
		if(term != _searchTerm) {
			return;
		}
		_results = results;
		StateHasChanged();
	}

	private bool _searchOpen = false;
	private bool _justOpened = false;

	private async void OpenSearch() {
		_searchOpen = true;
		_justOpened = true;
		StateHasChanged();
	}

	private void CloseSearch() {
		_searchOpen = false;
		_search = null;
		StateHasChanged();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender) {
		if(_justOpened && _searchOpen) {
			// _search is set during rendering; until it is, _justOpened stays true and focus is
			// tried again after later renders.
			if(_search.HasValue) {
				_justOpened = false;
				await _search.Value.FocusAsync();
			}
		}
		await base.OnAfterRenderAsync(firstRender);
	}

	private void RemoveTag(TValue value) {
		// Leaves Value untouched and sends a copy without every equal element, so the parent must
		// apply the change.
		ValueChanged.InvokeAsync(Value.Where(v => { return !v.Equals(value); }).ToList());
	}
}
