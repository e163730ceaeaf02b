using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties;

/// <summary>
/// Edits a copy of the item's name, times and groups. The item itself changes only when Apply
/// Changes is pressed.
/// </summary>
public class ItemEditor : ComponentBase
{
    private ItemConfiguration _configuration;

    [Inject]
    private ContentManagementEditingService _contentManagementEditingService { get; set; }
    [Inject]
    private IContentManagementApi _contentManagementApi { get; set; }
    [Parameter]
    public Item Item { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditForm>(0);
        // EditForm takes the working copy as its model, so edits land in _configuration and not in
        // Item.
        __builder.AddAttribute(1, "Model", _configuration);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => __builder2 =>
        {
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "class", "properties-list");

            __builder2.OpenElement(5, "div");
            __builder2.AddAttribute(6, "class", "velvodor-property");
            __builder2.OpenElement(7, "label");
            __builder2.OpenComponent<VelvodorText>(8);
            __builder2.AddAttribute(9, "Typography", Typography.Label);
            __builder2.AddAttribute(10, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(11, "Name")));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(12, "\r\n                ");
            __builder2.OpenComponent<InputText>(13);
            __builder2.AddAttribute(14, "class", "velvodor-property__input");
            __builder2.AddAttribute(15, "TValue", "string");
            __builder2.AddAttribute(16, "Value", _configuration.Name);
            __builder2.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _configuration.Name = value));
            __builder2.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => _configuration.Name));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(19, "\r\n\r\n        ");

            __builder2.OpenElement(20, "div");
            __builder2.AddAttribute(21, "class", "velvodor-property");
            __builder2.OpenElement(22, "label");
            __builder2.OpenComponent<VelvodorText>(23);
            __builder2.AddAttribute(24, "Typography", Typography.Label);
            __builder2.AddAttribute(25, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(26, "Start Time")));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(27, "\r\n                ");
            // A nullable DateTime lets an empty date field bind as null instead of failing to
            // parse.
            __builder2.OpenComponent<InputDate<DateTime?>>(28);
            __builder2.AddAttribute(29, "class", "velvodor-property__input");
            __builder2.AddAttribute(30, "Type", InputDateType.DateTimeLocal);
            __builder2.AddAttribute(31, "Value", _configuration.StartTime);
            __builder2.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _configuration.StartTime = value));
            __builder2.AddAttribute(33, "ValueExpression", (Expression<Func<DateTime?>>)(() => _configuration.StartTime));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(34, "\r\n\r\n        ");

            __builder2.OpenElement(35, "div");
            __builder2.AddAttribute(36, "class", "velvodor-property");
            __builder2.OpenElement(37, "label");
            __builder2.OpenComponent<VelvodorText>(38);
            __builder2.AddAttribute(39, "Typography", Typography.Label);
            __builder2.AddAttribute(40, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(41, "End Time")));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(42, "\r\n                ");
            __builder2.OpenComponent<InputDate<DateTime?>>(43);
            __builder2.AddAttribute(44, "class", "velvodor-property__input");
            __builder2.AddAttribute(45, "Type", InputDateType.DateTimeLocal);
            __builder2.AddAttribute(46, "Value", _configuration.EndTime);
            __builder2.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _configuration.EndTime = value));
            __builder2.AddAttribute(48, "ValueExpression", (Expression<Func<DateTime?>>)(() => _configuration.EndTime));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(49, "\r\n\r\n        ");

            // Groups is passed by reference. A selector that mutates the list in place would
            // therefore change Item.Groups before Apply, since the copy shares the same list.
            __builder2.OpenComponent<TagSelector<string>>(50);
            // Every search term goes to the API through Search, which returns the matching group
            // names.
            __builder2.AddAttribute(51, "Search", new Func<string, Task<List<string>>>(Search));
            __builder2.AddAttribute(52, "Label", "Experience Groups");
            __builder2.AddAttribute(53, "Value", _configuration.Groups);
            __builder2.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => _configuration.Groups = value));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(55, "\r\n\r\n\r\n        ");

            __builder2.OpenComponent<VelvodorButton>(56);
            __builder2.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyChanges));
            __builder2.AddAttribute(58, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(59, "Apply Changes")));
            __builder2.CloseComponent();

            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The working copy is rebuilt every time parameters are set. Any parent re-render therefore
    /// discards edits that have not been applied. Item must not be null here.
    /// </summary>
    protected override void OnParametersSet()
    {
        _configuration = new ItemConfiguration
        {
            Name = Item.Name,
            StartTime = Item.Start,
            EndTime = Item.End,
            Groups = Item.Groups
        };
        base.OnParametersSet();
    }

    private async Task<List<string>> Search(string term)
    {
        return await _contentManagementApi.SearchExperienceGroups(new SearchRequest { SearchTerm = term });
    }

    /// <summary>
    /// Copies all four fields back to Item, then signals the change. Listeners run after the item
    /// is updated, so they see the new values.
    /// </summary>
    private void ApplyChanges()
    {
        Item.Name = _configuration.Name;
        Item.Start = _configuration.StartTime;
        Item.End = _configuration.EndTime;
        Item.Groups = _configuration.Groups;
        // Marks this item's key as changed with the editing service, separately from the event
        // raised below.
        _contentManagementEditingService.KeyUpdated(this, Item.Id);
        // The event is raised only if someone has subscribed to it. With no subscriber, only the
        // key update above happens.
        _contentManagementEditingService.ContentUpdateEvent?.Invoke(this, new ContentUpdateEvent { Id = Item.Id,  Message = "Item schedule configuration changed." });
    }

    /// <summary>
    /// Form model that holds pending edits separately from Item.
    /// </summary>
    public class ItemConfiguration
    {
        public string Name { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public List<string> Groups { get; set; }
    }
}
