/*
 * Blazor component that edits and saves the configuration of one content slot. On initialization
 * and on each parameter set, it loads the component configuration, or for native slots finds the
 * matching injected layout component. It also loads the data-source handlers registered for the
 * schema and the saved slot data. It then picks the property list and rebuilds a dynamic model
 * from the saved JSON. The view shows a loader until configuration and properties are ready, then
 * an optional data-source selector, one PropertyEditorNew per property, and a Save button that
 * serializes the model back through the API.
 */
using System.Dynamic;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared.Extensions;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using ZenlaNia.Core.ContentManagement.Shared;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties;

public class PropertiesEditor : ComponentBase
{
    private TraderComponentConfiguration? _configuration;
    private ContentSlotData? _slotData;
    private List<ComponentProperty>? _properties;
    /// <summary>
    /// Pairs of display name and option value for the data-source selector: the key is shown, and
    /// the value is sent back on change.
    /// </summary>
    private Dictionary<string, string>? _dataSourcePropertyHandlers;
    /// <summary>
    /// Set only for native slots, to the layout component whose FullName equals the slot's Scope.
    /// It is null otherwise, or when no component matches.
    /// </summary>
    private ILayoutComponent? _nativeComponent;

    [Parameter]
    public ContentSlot ContentSlot { get; set; } = null!;

    [Inject]
    private IVelvodorToastService _toastService { get; set; } = null!;

    [Inject]
    private IRenderContentSlotService _slotService { get; set; } = null!;

    [Inject]
    private IEnumerable<ILayoutComponent> _layoutComponents { get; set; } = null!;

    [Inject]
    private IEnumerable<IRenderPropertyHandler> _propertyHandlers { get; set; } = null!;

    [Inject]
    private IContentManagementApi _contentManagementApi { get; set; } = null!;

    [Inject]
    private DataSourcePropertyHandler _dataSourcePropertyHandler { get; set; } = null!;

    [Inject]
    private ContentManagementEditingService _contentService { get; set; } = null!;

    /// <summary>
    /// A slot with a fixed DataSource hides the selector, and that fixed source overrides any
    /// stored type in SetupConfiguration.
    /// </summary>
    private bool _isLocked => ContentSlot.DataSource != null;

    /// <summary>
    /// The shared dynamic model being edited: either the deserialized saved configuration or an
    /// empty ExpandoObject.
    /// </summary>
    private object? _model;

    public void ChangesApplied()
    {
        this.StateHasChanged();
    }

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both fields are null while loading and are cleared on every parameter set, so the loader
        // branch below shows until setup finishes.
        if (_configuration != null && _properties != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "properties-editor");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "properties-editor__properties");

            // The selector appears only when at least one handler is registered for the schema and
            // the slot is not locked.
            if (_dataSourcePropertyHandlers != null && _dataSourcePropertyHandlers.Any() && !_isLocked)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "velvodor-property");
                builder.AddMarkupContent(9, "<label>Data Source</label>");

                builder.OpenElement(10, "select");
                builder.AddAttribute(11, "value", _slotData!.DataSourceType);
                builder.AddAttribute(12, "class", "velvodor-property__input");
                builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, change => SetDataSourceType(change?.Value?.ToString())));

                // The option with an empty value means manual entry, which SetDataSourceType
                // stores as null.
                builder.OpenElement(15, "option");
                builder.AddAttribute(16, "value");
                builder.AddContent(18, "Manual Entry");
                builder.CloseElement();

                foreach (var handler in _dataSourcePropertyHandlers)
                {
                    builder.OpenElement(19, "option");
                    builder.AddAttribute(20, "value", handler.Value);
                    builder.AddContent(22, handler.Key);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Cascades this editor to every PropertyEditorNew below it, and each one receives the
            // same model object as its Value.
            builder.OpenComponent<CascadingValue<PropertiesEditor>>(23);
            builder.AddAttribute(24, "Value", this);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(childBuilder =>
            {
                foreach (var property in _properties)
                {
                    childBuilder.OpenComponent<PropertyEditorNew>(26);
                    childBuilder.AddAttribute(27, "Property", property);
                    childBuilder.AddAttribute(28, "Value", _model);
                    childBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<VelvodorButton>(30);
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(33, "Save");
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "properties-editor__loading");
        builder.OpenComponent<Loader>(37);
        builder.CloseComponent();
        builder.CloseElement();
    }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await GetConfiguration();
        await SetupConfiguration();
        
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Clears the loaded state first, so the loader shows while the new slot's configuration loads.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        _configuration = null;
        _properties = null;
        _nativeComponent = null;
        
        await GetConfiguration();
        await SetupConfiguration();
        
        await base.OnParametersSetAsync();
    }

    #endregion

    #region Initialization

    private async Task GetConfiguration()
    {
        // Native slots get an empty configuration object, and their schema and properties come
        // from the matching layout component.
        if (ContentSlot.Native)
        {
            _configuration = new TraderComponentConfiguration();
            _nativeComponent = _layoutComponents.FirstOrDefault(t => t.FullName == ContentSlot.Scope);
        }
        else
        {
            _configuration = await _contentManagementApi.GetComponentConfiguration(ContentSlot.Scope!);
        }
        
        // The native component's schema wins; the configuration's schema is used only when no
        // native component matched.
        _dataSourcePropertyHandlers = _dataSourcePropertyHandler.GetRegisteredHandlers(_nativeComponent?.Schema ?? _configuration?.Schema);
        _slotData = await _contentManagementApi.GetContentSlot(ContentSlot.ContentKey!);
        // When no slot is saved yet, it starts from empty configuration text with no data source
        // type, keyed by the slot's content key.
        if (_slotData == null)
            _slotData = new ContentSlotData() { Id = ContentSlot.ContentKey!, Configuration = "", DataSourceType = null };
        
        StateHasChanged();
    }

    /// <summary>
    /// Handles selector changes. A blank value means manual entry: it is stored as null and the
    /// component's own properties are restored. Any other value asks the matching handler to build
    /// the properties from the saved configuration. An unknown type keeps the current properties,
    /// and the model is not touched.
    /// </summary>
    private async Task SetDataSourceType(string? type)
    {
        _slotData!.DataSourceType = string.IsNullOrWhiteSpace(type) ? null : type;
        if (string.IsNullOrWhiteSpace(type))
        {
            if (_nativeComponent != null)
                _properties = await _nativeComponent?.GetProperties()!;
            else
                _properties = _configuration!.Properties;
        }
        else
        {
            var handler = _dataSourcePropertyHandler.GetHandler(type);
            if (handler != null)
                _properties = await handler.CreateProperties(_slotData!.Configuration!, ContentSlot.Scope!);
        }
        StateHasChanged();
    }
    
    /// <summary>
    /// Does nothing until both configuration and slot data have loaded. A stored data source type
    /// with no registered handler falls back to the manual entry properties.
    /// </summary>
    private async Task SetupConfiguration()
    {
        // Properties are chosen first. The model is then rebuilt from the saved JSON with the
        // editing service's Options, or set to an empty ExpandoObject when nothing is saved.
        if(_configuration != null && _slotData != null)
        {
            // Setup properties
            var dataSourceType = ContentSlot.DataSource ?? _slotData?.DataSourceType;
            // The slot's fixed DataSource takes precedence over the stored type. A blank result
            // means the component's own properties, and an unregistered type falls back to them as
            // well.
            if (string.IsNullOrWhiteSpace(dataSourceType))
            {
                if (_nativeComponent != null)
                    _properties = await _nativeComponent?.GetProperties()!;
                else
                    _properties = _configuration!.Properties;
            }
            else
            {
                var handler = _dataSourcePropertyHandler.GetHandler(dataSourceType);
                if (handler != null)
                    _properties = await handler.CreateProperties(_slotData!.Configuration!, ContentSlot.Scope!);
                else
                    _properties = _nativeComponent != null ? await _nativeComponent.GetProperties() : _configuration!.Properties;
            }
            

            // Setup model
            if (!string.IsNullOrWhiteSpace(_slotData.Configuration))
                _model = JsonSerializer.Deserialize<dynamic>(_slotData.Configuration, ContentManagementEditingService.Options)!;
            else
                _model = new ExpandoObject();
        }
    }

    #endregion

    #region Model Editing

    /// <summary>
    /// Appends an empty ExpandoObject to the named sequence in a dictionary-backed model, storing
    /// the sequence returned by the Add extension. A missing key gets a new one-item list, and
    /// models that are not dictionaries are left untouched.
    /// </summary>
    void AddArrayItem(string name, object model)
    {
        if (model is IDictionary<string, object> value)
            if (value.ContainsKey(name))
            {
                if(value[name] is IEnumerable<dynamic> items)
                    value[name] = items.Add(new ExpandoObject());
            }
            else
                value.Add(name, new List<dynamic>() { new ExpandoObject() });
    }

    /// <summary>
    /// Removes the item at index from the named sequence and stores what the Remove extension
    /// returns. Missing keys, non-sequence values and non-dictionary models are ignored.
    /// </summary>
    void RemoveArrayItem(string name, int index, object model)
    {
        if(model is IDictionary<string,object> value)
            if (value.ContainsKey(name))
                if(value[name] is IEnumerable<dynamic> items)
                    value[name] = items.Remove(index);
    }
    
    /// <summary>
    /// Writes or overwrites the key only in dictionary-backed models, but re-renders in every case.
    /// </summary>
    void SetValue(string name, object? value, object model)
    {
        if (model is IDictionary<string, object> data)
        {
            data[name] = value;
        }
        StateHasChanged();
    }
    
    #endregion

    #region Saving

    /// <summary>
    /// The whole model is serialized, and the data source type saved is whatever is currently
    /// selected. An exception from the save call is passed back to the click handler.
    /// </summary>
    private async Task Save()
    {
        // Serializes with JsonSerializer defaults, while SetupConfiguration reads with
        // ContentManagementEditingService.Options.
        string json = JsonSerializer.Serialize(_model);

        var slotData = new ContentSlotData() { Id = ContentSlot.ContentKey!, Configuration = json, DataSourceType = _slotData?.DataSourceType};
        await _contentManagementApi.SaveContentSlot(slotData);
        
        // The toast appears only after the save call returns without throwing.
        _toastService.Open(new VelvodorToastRequest() { Title = "Content Slot", Content = "Properties Saved"});
        
        // A slot with its own ContentSlotService reloads itself. Otherwise the render service
        // fetches the slot again by content key, with true as the second argument.
        if (ContentSlot != null && ContentSlot.ContentSlotService != null)
        {
            ContentSlot.Reload();
        }
        else if(ContentSlot != null)
        {
            await _slotService.Get(ContentSlot.ContentKey, true);
        }
    }
    
    #endregion
    
    #region Misc
    
    /// <summary>
    /// For dictionary-backed models such as ExpandoObject, it returns the stored value, or null
    /// when the key is missing. Any other object is read by property name through TypeDescriptor
    /// with case-insensitive matching, which gives null when no property matches.
    /// </summary>
    private object? GetValue(string name, object data)
    {
        if(data is IDictionary<string, object> value)
            return value.ContainsKey(name) ? value[name] : null;
        
        var property = System.ComponentModel.TypeDescriptor.GetProperties(data).Find(name, true);

        return property?.GetValue(data)!;
    }
    
    #endregion
}
