/*
 * Renders an editor for a layout container's default settings: a select listing "Standard" plus
 * every injected ILayoutContainer, then one property editor per property of the chosen type, then
 * a Save button. OnParametersSet copies the container's saved type and configuration into a
 * working ContainerData and runs the type-change handler. That handler loads the chosen type's
 * properties and builds a dynamic model, reusing the saved JSON configuration only when the chosen
 * type equals the saved type. Save writes the working type and the serialized model back to
 * Container.Default and raises the editing service's ContentUpdateEvent with the container's Id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties
{
    public class ContainerEditor : ComponentBase
    {
        /// <summary>
        /// Added as a name-only attribute on each plain element the component opens, so its scoped
        /// styles apply to them.
        /// </summary>
        private const string CssScope = "b-wvoqoldv89";

        [Inject] private ContentManagementEditingService _contentManagementEditingService { get; set; } = default!;
        /// <summary>
        /// Candidate container types; OnContainerTypeChange finds the selected one by comparing
        /// FullName with the select's value.
        /// </summary>
        [Inject] private IEnumerable<ILayoutContainer> _containerTypes { get; set; } = default!;
        [Parameter] public LayoutContainer Container { get; set; } = default!;

        private List<ComponentProperty> _properties = default!;

        /// <summary>
        /// Passed as the Value of every PropertyEditorNew, and serialized to JSON on Save.
        /// </summary>
        private dynamic _model = default!;
        /// <summary>
        /// Working copy of the type and configuration; Container.Default is only written in Save.
        /// </summary>
        private ContainerData _container = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-editor");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "properties-list");
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "velvodor-property");
            builder.AddAttribute(8, CssScope);

            builder.OpenElement(9, "label");
            builder.AddAttribute(10, CssScope);

            builder.OpenComponent<VelvodorText>(11);
            builder.AddAttribute(12, "Typography", Typography.Label);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, "Display")));
            builder.CloseComponent();

            builder.AddMarkupContent(15, "\r\n                ");

            builder.OpenElement(16, "select");
            builder.AddAttribute(17, "class", "velvodor-property__input");
            builder.AddAttribute(18, "value", _container.Type);
            // Sends the chosen option's value, which is a type's FullName or the blank value of
            // "Standard".
            builder.AddAttribute(19, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnContainerTypeChange(e.Value!.ToString()!)));
            builder.AddAttribute(20, CssScope);

            builder.OpenElement(21, "option");
            builder.AddAttribute(22, "value");
            builder.AddAttribute(23, CssScope);
            builder.AddContent(24, "Standard");
            builder.CloseElement();

            // Sequence numbers 25 to 28 repeat on each pass, since the same code emits every
            // option.
            foreach (var containerType in _containerTypes)
            {
                builder.OpenElement(25, "option");
                builder.AddAttribute(26, "value", containerType.FullName);
                builder.AddAttribute(27, CssScope);
                builder.AddContent(28, containerType.Name);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // _properties is null when the type is blank or matches no registered container, so
            // then no editors render.
            if (_properties != null && _properties.Any())
            {
                foreach (var property in _properties)
                {
                    builder.OpenComponent<PropertyEditorNew>(29);
                    builder.AddAttribute(30, "Property", property);
                    builder.AddAttribute(31, "Value", (object)_model);
                    builder.CloseComponent();
                }
            }

            builder.OpenComponent<VelvodorButton>(32);
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, "Save")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            _container = new ContainerData
            {
                Type = Container.Default.Type,
                Configuration = Container.Default.Configuration
            };

            // Runs with the saved type so the first view shows that type's properties and its
            // stored configuration.
            OnContainerTypeChange(_container.Type);

            base.OnParametersSet();
        }

        private void Save()
        {
            Container.Default.Type = _container.Type;
            // The whole dynamic model is stored as a JSON string, the form OnContainerTypeChange
            // reads back.
            Container.Default.Configuration = JsonSerializer.Serialize(_model);

            _contentManagementEditingService.ContentUpdateEvent?.Invoke(this, new ContentUpdateEvent
            {
                Id = Container.Id,
                Message = "Container configuration changed."
            });
        }

        /// <summary>
        /// Being async void, the caller resumes at the first await; the final StateHasChanged
        /// re-renders once the properties and model are in place.
        /// </summary>
        private async void OnContainerTypeChange(string type)
        {
            if (!string.IsNullOrWhiteSpace(type))
            {
                var container = _containerTypes.FirstOrDefault(c => c.FullName == type);

                if (container != null)
                {
                    _properties = await container.GetProperties();
                }
                else
                {
                    _properties = null!;
                }
            }
            else
            {
                _properties = null!;
            }

            // Example: with saved type A and a stored configuration, choosing B gives an empty
            // model, and choosing A again re-reads the saved JSON rather than any unsaved edits.
            if (!string.IsNullOrWhiteSpace(Container.Default.Configuration) && type == Container.Default.Type)
            {
                _model = JsonSerializer.Deserialize<System.Dynamic.ExpandoObject>(Container.Default.Configuration, ContentManagementEditingService.Options)!;
            }
            else
            {
                _model = new System.Dynamic.ExpandoObject();
            }

            // Stored last so that the select's value follows the choice on the next render.
            _container.Type = type;

            StateHasChanged();
        }
    }
}
