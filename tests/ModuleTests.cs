/*
 * Checks the content-management client module outside the page: that its registrations resolve,
 * that the editing service's JSON options read and write dynamic models, that the list extensions
 * move or copy as expected, how ComponentProperty.ConvertValue treats text, and which controls
 * PropertyEditorNew renders. Each test builds its own services or context, so nothing is shared
 * between tests.
 */
using System.Dynamic;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Extensions;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using ZenlaNia.Core.Shared.ClientModuleConfiguration;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class ModuleTests
{
    [Fact]
    public void Configure_registers_every_service_the_module_uses()
    {
        var services = new ServiceCollection();
        // What a host supplies.
        services.AddSingleton(new HttpClient { BaseAddress = new Uri("http://localhost/") });
        services.AddSingleton(new ComponentStatePersistenceManager(NullLogger<ComponentStatePersistenceManager>.Instance).State);
        new ContentManagementConfigureModule().Configure(new ClientConfigurationBuilder(services));

        // ValidateOnBuild checks every registration's dependencies when the provider is built, and
        // ValidateScopes refuses scoped services from the root, hence the explicit scope.
        using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true, ValidateScopes = true });
        using var scope = provider.CreateScope();
        // Only the module's own service types are checked; host and library registrations are
        // skipped.
        foreach (var descriptor in services.Where(d => d.ServiceType.Assembly == typeof(ContentManagementConfigureModule).Assembly))
        {
            Assert.NotEmpty(scope.ServiceProvider.GetServices(descriptor.ServiceType));
        }

        // Sequence equality pins the registration order, which matters because PropertyEditorNew
        // takes the last handler that can render.
        Assert.Equal(new[] { typeof(StringPropertyHandler), typeof(BooleanPropertyHandler), typeof(IntPropertyHandler), typeof(DateTimePropertyHandler), typeof(ArrayPropertyHandler), typeof(ImagePropertyHandler), typeof(MultiValuePropertyHandler) },
            scope.ServiceProvider.GetServices<IRenderPropertyHandler>().Select(h => h.GetType()));
        Assert.Equal(new[] { typeof(BasicCarousel), typeof(CustomStyles) }, scope.ServiceProvider.GetServices<ILayoutContainer>().Select(c => c.GetType()));

        var dataSources = scope.ServiceProvider.GetRequiredService<DataSourcePropertyHandler>();
        // The single footer entry pairs a display name (Key) with the value used to look up its
        // handler.
        var footer = Assert.Single(dataSources.GetRegisteredHandlers("footer"));
        Assert.Equal("Footer", footer.Key);
        Assert.IsType<FooterDataSourcePropertyHandler>(dataSources.GetHandler(footer.Value));
        Assert.Empty(dataSources.GetRegisteredHandlers(null));
    }

    [Fact]
    public void Options_reads_objects_and_arrays_as_dictionaries_and_lists_and_writes_them_back()
    {
        // The document covers a string, an integer, a fraction, a boolean, a null, and an array of
        // objects that holds a nested array.
        const string json = """{"Title":"Hi","Count":3,"Price":2.5,"Show":true,"None":null,"Links":[{"Text":"a","Tags":["x","y"]}]}""";

        var model = JsonSerializer.Deserialize<object>(json, ContentManagementEditingService.Options);

        var values = Assert.IsType<ExpandoObject>(model) as IDictionary<string, object>;
        Assert.Equal("Hi", values["Title"]);
        // Object equality means Count must come back as a boxed int and Price as a double, not as
        // any other numeric type.
        Assert.Equal(3, values["Count"]);
        Assert.Equal(2.5, values["Price"]);
        Assert.Equal(true, values["Show"]);
        Assert.Null(values["None"]);
        var link = Assert.IsType<ExpandoObject>(Assert.Single(Assert.IsType<List<object>>(values["Links"]))) as IDictionary<string, object>;
        Assert.Equal(new object[] { "x", "y" }, Assert.IsType<List<object>>(link["Tags"]));
        // Both round trips must reproduce the input exactly, so property order survives and no
        // whitespace is added.
        Assert.Equal(json, JsonSerializer.Serialize(model));
        Assert.Equal(json, JsonSerializer.Serialize(model, ContentManagementEditingService.Options));
    }

    [Fact]
    public void List_extensions_move_in_place_and_return_changed_copies()
    {
        var rows = new List<string> { "A", "B", "C" };
        // Each result matches removing the item and then inserting it at the target index minus
        // one when moving forward: for Move(0, 2), removing A from A,B,C gives B,C, and inserting
        // at 1 gives B,A,C; for Move(0, 3), the insert lands at 2.
        rows.Move(0, 2);
        Assert.Equal(new[] { "B", "A", "C" }, rows);
        rows.Move(0, 3);
        Assert.Equal(new[] { "A", "C", "B" }, rows);
        rows.Move(2, 0);
        Assert.Equal(new[] { "B", "A", "C" }, rows);

        IEnumerable<object> items = new List<object> { 1, 2, 3 };
        // These extensions return new sequences, and the last assert shows the source is
        // unchanged; Remove(1) takes index 1, which holds the value 2.
        Assert.Equal(new object[] { 1, 2, 3, 4 }, items.Add(4));
        Assert.Equal(new object[] { 1, 3 }, items.Remove(1));
        Assert.Equal(new object[] { 3, 2, 1 }, items.Swap(0, 2));
        Assert.Equal(new object[] { 1, 9, 3 }, items.Set(1, 9));
        Assert.Equal(new object[] { 1, 2, 3 }, items);
    }

    [Fact]
    public void ConvertValue_turns_text_into_the_value_type_and_blank_into_null_except_for_strings()
    {
        Assert.Equal(42, new ComponentProperty { ValueType = PropertyValueType.Int32 }.ConvertValue("42"));
        // For non-string types, whitespace counts as blank, while a string keeps the whitespace as
        // it is.
        Assert.Null(new ComponentProperty { ValueType = PropertyValueType.Int32 }.ConvertValue(" "));
        Assert.Null(new ComponentProperty { ValueType = PropertyValueType.DateTime }.ConvertValue(""));
        Assert.Equal(" ", new ComponentProperty { ValueType = PropertyValueType.String }.ConvertValue(" "));
        Assert.Null(new ComponentProperty { ValueType = PropertyValueType.String }.ConvertValue(null));
        // Text that cannot be parsed throws instead of becoming null.
        Assert.Throws<FormatException>(() => new ComponentProperty { ValueType = PropertyValueType.Int32 }.ConvertValue("x"));
    }

    [Theory]
    [InlineData("ImageBrowser", false, "input,button")]
    [InlineData(null, true, "select")]
    [InlineData(null, false, "input")]
    [InlineData("textarea", false, "textarea")]
    public void PropertyEditorNew_takes_the_last_registered_handler_that_can_render(string attribute, bool withValues, string controls)
    {
        using var context = TestHost.Create();
        var property = new ComponentProperty { Name = "Picture", Type = PropertyType.Property, ValueType = PropertyValueType.String };
        if (attribute != null)
            property.Attributes.Add(attribute, "true");
        if (withValues)
            property.Values = new Dictionary<string, object> { { "Left", "left" }, { "Right", "right" } };

        // An empty ExpandoObject gives the editor no saved value.
        var editor = context.Render<PropertyEditorNew>(p => p.Add(e => e.Property, property).Add(e => e.Value, new ExpandoObject()));

        // For example, the ImageBrowser row renders an input followed by a button, while Values on
        // their own give a single select.
        Assert.Equal(controls, string.Join(",", editor.FindAll("input, select, textarea, button").Select(e => e.TagName.ToLowerInvariant())));
    }
}
