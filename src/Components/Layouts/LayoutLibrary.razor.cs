/*
 * Lists the components that can be dragged into a layout. These are a library fetched from the
 * content management API, grouped by category, and the native layout components registered for
 * injection. Until the fetch completes a loader is rendered. After that, each library category
 * gets a heading followed by its items, or a message appears when the library is empty. The native
 * components follow under a "Native" heading when any are registered. Starting a drag on any item
 * stores that item as the payload on the shared layout editor service.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Client.Services;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts;

public class LayoutLibrary : ComponentBase
{
    /// <summary>
    /// Inline SVG markup written before each item's name; its stroke colour comes from a CSS custom
    /// property, so the page's styles decide it.
    /// </summary>
    private const string ItemIcon =
        "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" fill=\"none\" viewBox=\"0 0 24 24\">" +
        "<path stroke=\"var(--olympic-primary-500)\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m12.89 1.45 8 4A2 2 0 0 1 22 7.24v9.53a2 2 0 0 1-1.11 1.79l-8 4a2 2 0 0 1-1.79 0l-8-4a2 2 0 0 1-1.1-1.8V7.24a2 2 0 0 1 1.11-1.79l8-4a2 2 0 0 1 1.78 0v0Z\"></path>" +
        "<path stroke=\"var(--olympic-primary-500)\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M2.32 6.16 12 11l9.68-4.84M12 22.76V11M7 3.5l10 5\"></path></svg>";

    [Inject]
    private TraderLayoutEditorService _layoutEditorService { get; set; }

    /// <summary>
    /// Every registered ILayoutComponent; these are listed under the Native heading rather than
    /// fetched.
    /// </summary>
    [Inject]
    private IEnumerable<ILayoutComponent> _layoutComponents { get; set; }

    [Inject]
    private IContentManagementApi _contentManagementApi { get; set; }

    /// <summary>
    /// This stays null while the fetch runs, so the loading branch below shows until then.
    /// </summary>
    private Dictionary<string, List<LibraryComponent>> _components;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "layout-library");
        if (_components == null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "layout-library__loading");
            builder.OpenComponent<Loader>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "<span>Loading component library</span>");
            builder.CloseElement();
        }
        else
        {
            // An empty library gives an empty dictionary, not null, so this message shows while
            // native components can still be listed below it.
            if (_components.Any())
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "layout-library__components");
                foreach (var componentCategory in _components)
                {
                    // The heading sits in its own element, and the category's items follow it as
                    // siblings inside the shared components element rather than nested under the
                    // heading.
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "layout-library__category");
                    builder.OpenComponent<VelvodorText>(10);
                    builder.AddAttribute(11, "Typography", Typography.Header4);
                    builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, componentCategory.Key)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    foreach (var component in componentCategory.Value)
                    {
                        builder.OpenElement(14, "div");
                        builder.AddAttribute(15, "class", "library-item");
                        builder.AddAttribute(16, "draggable", "true");
                        // The foreach variable is fresh on each pass, so each handler captures its
                        // own component and drags the item it was rendered for.
                        builder.AddAttribute(17, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => OnStartDrag(component)));
                        builder.AddMarkupContent(18, ItemIcon);
                        builder.OpenComponent<VelvodorText>(19);
                        builder.AddAttribute(20, "DisableMargin", true);
                        builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, component.Name)));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<VelvodorText>(23);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, "No components exist in the library!")));
                builder.CloseComponent();
            }

            // Checked only once loading is done, so native components stay behind the loader even
            // though they come from injection and need no fetch.
            if (_layoutComponents.Any())
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "layout-library__category");
                builder.OpenComponent<VelvodorText>(28);
                builder.AddAttribute(29, "Typography", Typography.Header4);
                builder.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, "Native")));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "layout-library__components");
                foreach (var component in _layoutComponents)
                {
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "library-item");
                    builder.AddAttribute(36, "draggable", "true");
                    // Resolves to the ILayoutComponent overload by the static type of the loop
                    // variable.
                    builder.AddAttribute(37, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => OnStartDrag(component)));
                    builder.AddMarkupContent(38, ItemIcon);
                    builder.OpenComponent<VelvodorText>(39);
                    builder.AddAttribute(40, "DisableMargin", true);
                    builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, component.Name)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Builds the category map from the fetched list and creates a list the first time a
        // category is met. Example: A ("Text"), B ("Media") and C ("Text") give "Text" to [A, C]
        // and "Media" to [B], with items kept in fetch order.
        var components = await _contentManagementApi.GetLibrary();
        // Filling runs synchronously after the await, so no render sees a partly filled map.
        _components = new();

        foreach (var component in components)
        {
            if (!_components.ContainsKey(component.Category))
                _components.Add(component.Category, new List<LibraryComponent>());

            _components[component.Category].Add(component);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Both overloads record the dragged item on the shared editor service; this component never
    /// reads it back.
    /// </summary>
    private void OnStartDrag(LibraryComponent component)
    {
        _layoutEditorService.SetPayload(component);
    }

    private void OnStartDrag(ILayoutComponent component)
    {
        _layoutEditorService.SetPayload(component);
    }
}
