/*
 * Edits the name, start time, end time and experience groups of an Item through a separate buffer
 * object rather than the item itself. Each time parameters are set, the buffer is rebuilt from
 * Item, and the form inputs write only to the buffer. Clicking Apply Changes copies the buffer
 * back onto Item and then raises the editing service's key-updated and content-update
 * notifications. Edits that have not been applied are lost whenever the parent sets parameters
 * again.
 */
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

public class ItemEditor : ComponentBase
{
    /// <summary>
    /// Edit buffer and form model; it is replaced with a fresh instance in OnParametersSet and read
    /// back in ApplyChanges.
    /// </summary>
    private ItemConfiguration _configuration;

    /// <summary>
    /// Receives both change notifications raised in ApplyChanges.
    /// </summary>
    [Inject]
    private ContentManagementEditingService _contentManagementEditingService { get; set; }
    /// <summary>
    /// Supplies the experience-group suggestions for the tag selector through Search.
    /// </summary>
    [Inject]
    private IContentManagementApi _contentManagementApi { get; set; }
    /// <summary>
    /// Must be non-null before the first render, because OnParametersSet reads its fields straight
    /// away.
    /// </summary>
    [Parameter]
    public Item Item { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Model is the buffer, not Item, so the EditForm's EditContext tracks ItemConfiguration;
        // because OnParametersSet assigns a new instance, EditForm gets a new model reference each
        // time.
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", _configuration);
        // The EditContext argument is not used; every input binds directly to _configuration.
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => childBuilder =>
        {
            childBuilder.OpenElement(3, "div");
            childBuilder.AddAttribute(4, "class", "properties-list");

            childBuilder.OpenElement(5, "div");
            childBuilder.AddAttribute(6, "class", "velvodor-property");
            childBuilder.OpenElement(7, "label");
            childBuilder.OpenComponent<VelvodorText>(8);
            childBuilder.AddAttribute(9, "Typography", Typography.Label);
            childBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(innerBuilder => innerBuilder.AddContent(11, "Name")));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(12, "\r\n                ");
            childBuilder.OpenComponent<InputText>(13);
            childBuilder.AddAttribute(14, "class", "velvodor-property__input");
            childBuilder.AddAttribute(15, "TValue", "string");
            // Value, ValueChanged and ValueExpression together make a two-way binding: typing
            // calls the callback, which writes Name on the buffer, and the expression tells the
            // form which field the input edits.
            childBuilder.AddAttribute(16, "Value", _configuration.Name);
            childBuilder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _configuration.Name = value));
            childBuilder.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => _configuration.Name));
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
            childBuilder.CloseElement();
            childBuilder.AddMarkupContent(19, "\r\n\r\n        ");

            childBuilder.OpenElement(20, "div");
            childBuilder.AddAttribute(21, "class", "velvodor-property");
            childBuilder.OpenElement(22, "label");
            childBuilder.OpenComponent<VelvodorText>(23);
            childBuilder.AddAttribute(24, "Typography", Typography.Label);
            childBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(innerBuilder => innerBuilder.AddContent(26, "Start Time")));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(27, "\r\n                ");
            // The nullable DateTime lets an emptied input store null; DateTimeLocal renders one
            // picker for both date and time.
            childBuilder.OpenComponent<InputDate<DateTime?>>(28);
            childBuilder.AddAttribute(29, "class", "velvodor-property__input");
            childBuilder.AddAttribute(30, "Type", InputDateType.DateTimeLocal);
            // Same binding pattern as Name, writing StartTime on the buffer.
            childBuilder.AddAttribute(31, "Value", _configuration.StartTime);
            childBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _configuration.StartTime = value));
            childBuilder.AddAttribute(33, "ValueExpression", (Expression<Func<DateTime?>>)(() => _configuration.StartTime));
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
            childBuilder.CloseElement();
            childBuilder.AddMarkupContent(34, "\r\n\r\n        ");

            childBuilder.OpenElement(35, "div");
            childBuilder.AddAttribute(36, "class", "velvodor-property");
            childBuilder.OpenElement(37, "label");
            childBuilder.OpenComponent<VelvodorText>(38);
            childBuilder.AddAttribute(39, "Typography", Typography.Label);
            childBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(innerBuilder => innerBuilder.AddContent(41, "End Time")));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(42, "\r\n                ");
            childBuilder.OpenComponent<InputDate<DateTime?>>(43);
            childBuilder.AddAttribute(44, "class", "velvodor-property__input");
            childBuilder.AddAttribute(45, "Type", InputDateType.DateTimeLocal);
            // Same binding pattern, writing EndTime; nothing here checks that EndTime falls after
            // StartTime.
            childBuilder.AddAttribute(46, "Value", _configuration.EndTime);
            childBuilder.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _configuration.EndTime = value));
            childBuilder.AddAttribute(48, "ValueExpression", (Expression<Func<DateTime?>>)(() => _configuration.EndTime));
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
            childBuilder.CloseElement();
            childBuilder.AddMarkupContent(49, "\r\n\r\n        ");

            // The tag selector calls Search with the typed term to get suggestions and reports the
            // chosen list through ValueChanged, which replaces Groups on the buffer.
            childBuilder.OpenComponent<TagSelector<string>>(50);
            childBuilder.AddAttribute(51, "Search", new Func<string, Task<List<string>>>(Search));
            childBuilder.AddAttribute(52, "Label", "Experience Groups");
            childBuilder.AddAttribute(53, "Value", _configuration.Groups);
            childBuilder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => _configuration.Groups = value));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(55, "\r\n\r\n\r\n        ");

            childBuilder.OpenComponent<VelvodorButton>(56);
            // The only path that writes edits back to Item.
            childBuilder.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyChanges));
            childBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(innerBuilder => innerBuilder.AddContent(59, "Apply Changes")));
            childBuilder.CloseComponent();

            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs on the first render and again whenever the parent passes parameters, so the buffer
    /// always restarts from Item's current values.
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

    /// <summary>
    /// Wraps the typed term in a SearchRequest and returns the matching group names from the API.
    /// </summary>
    private async Task<List<string>> Search(string term)
    {
        return await _contentManagementApi.SearchExperienceGroups(new SearchRequest { SearchTerm = term });
    }

    /// <summary>
    /// Fields are copied before any notification is raised, so subscribers already see the new
    /// values on Item.
    /// </summary>
    private void ApplyChanges()
    {
        Item.Name = _configuration.Name;
        Item.Start = _configuration.StartTime;
        Item.End = _configuration.EndTime;
        Item.Groups = _configuration.Groups;
        // Reports the change under the item's Id.
        _contentManagementEditingService.KeyUpdated(this, Item.Id);
        // The null-conditional call skips the event when nobody has subscribed.
        _contentManagementEditingService.ContentUpdateEvent?.Invoke(this, new ContentUpdateEvent { Id = Item.Id,  Message = "Item schedule configuration changed." });
    }

    /// <summary>
    /// Plain holder for the four editable fields, kept apart from Item so unapplied edits do not
    /// touch it.
    /// </summary>
    public class ItemConfiguration
    {
        public string Name { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public List<string> Groups { get; set; }
    }
}
