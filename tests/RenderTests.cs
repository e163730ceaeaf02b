/*
 * Renders content slots and layouts against a fresh in-process server, which is seeded, and checks
 * their markup, along with what clicks do in edit mode. Slot tests save through
 * IContentManagementApi and then reload the slot or render it. The carousel test clicks its arrows
 * in both directions, and the last test uses EditorSession to go from a slot's properties to the
 * layout editor and back.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class RenderTests
{
    /// <summary>A native component of the host.</summary>
    public class Greeting : ComponentBase, ILayoutComponent
    {
        /// <summary>
        /// A native slot passes its saved configuration here as the raw JSON text, as the native
        /// slot test shows.
        /// </summary>
        [Parameter] public string Configuration { get; set; }

        public string Name => "Greeting";

        public string Schema => null;

        public Task<List<ComponentProperty>> GetProperties() => Task.FromResult(new List<ComponentProperty>());

        /// <summary>
        /// The configuration is placed inside p.greeting so that the test can read it back.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddMarkupContent(0, $"<p class=\"greeting\">{Configuration}</p>");
    }

    [Fact]
    public async Task Slot_renders_its_template_with_the_saved_values_and_reloads_new_ones()
    {
        var server = new TestServer();
        using var context = TestHost.Create(server.CreateClient());

        // The scope and key select a slot that exists in the seeded store.
        var slot = context.Render<ContentSlot>(p => p.Add(s => s.Scope, "promotion").Add(s => s.Key, "promo-1"));

        slot.WaitForAssertion(() => Assert.Contains("<h2>Spring sale</h2>", slot.Markup));
        Assert.Contains("Save 20% until 2030-04-30T18:00:00", slot.Markup);

        // The save changes the server's store, but the rendered slot keeps its old values until
        // Reload runs.
        await context.Services.GetRequiredService<IContentManagementApi>().SaveContentSlot(new ContentSlotData { Id = "promo-1", Configuration = """{"Headline":"Summer sale","Discount":30}""" });
        await slot.InvokeAsync(() => slot.Instance.Reload());

        slot.WaitForAssertion(() => Assert.Contains("Summer sale", slot.Markup));
        // The new configuration has no end date, so the text stops after "until".
        Assert.Contains("<p>Save 30% until</p>", slot.Markup);
    }

    [Fact]
    public async Task Native_slot_renders_its_component_with_the_slot_values()
    {
        var server = new TestServer();
        using var context = TestHost.Create(server.CreateClient());
        // The native slot resolves this component through ILayoutComponent, and the scope passed
        // below is its full type name.
        context.Services.AddScoped<ILayoutComponent, Greeting>();
        await context.Services.GetRequiredService<IContentManagementApi>().SaveContentSlot(new ContentSlotData { Id = "greeting-1", Configuration = """{"Text":"Hello"}""" });

        var slot = context.Render<ContentSlot>(p => p.Add(s => s.Scope, typeof(Greeting).FullName).Add(s => s.Key, "greeting-1").Add(s => s.Native, true));

        // The text equals the saved JSON unchanged.
        slot.WaitForAssertion(() => Assert.Equal("""{"Text":"Hello"}""", slot.Find("p.greeting").TextContent));
    }

    [Fact]
    public void Layout_renders_its_rows_and_the_carousel_steps_through_its_items_both_ways()
    {
        var server = new TestServer();
        using var context = TestHost.Create(server.CreateClient());

        var layout = context.Render<TraderLayout>(p => p.Add(l => l.Scope, "home"));

        layout.WaitForAssertion(() => Assert.Contains("Why us", layout.Find(".velvodor-basic-carousel").TextContent));
        Assert.Equal(2, layout.FindAll(".trader-layout__row").Count);
        Assert.Equal("grid-column-start: 7; grid-column-end: 13;", layout.FindAll(".trader-layout__container")[2].GetAttribute("style"));
        layout.WaitForAssertion(() => Assert.Contains("Welcome", layout.Markup));

        layout.Find(".velvodor-basic-carousel__arrow--right").Click();
        layout.WaitForAssertion(() => Assert.Contains("Bundle deal", layout.Find(".velvodor-basic-carousel").TextContent));
        // Arrow 0 moves back; from the first item, it goes around to "Bundle deal" and then back
        // to "Why us".
        layout.FindAll(".velvodor-basic-carousel__arrow")[0].Click();
        layout.WaitForAssertion(() => Assert.Contains("Why us", layout.Find(".velvodor-basic-carousel").TextContent));
        layout.FindAll(".velvodor-basic-carousel__arrow")[0].Click();
        layout.WaitForAssertion(() => Assert.Contains("Bundle deal", layout.Find(".velvodor-basic-carousel").TextContent));

        // A carousel with no items shows its arrows and nothing else.
        var empty = context.Render<BasicCarousel>(p => p.Add(c => c.Items, new List<Item>()));
        // With no items, no content slot is rendered.
        Assert.Empty(empty.FindAll(".content-slot"));
    }

    [Fact]
    public void In_edit_mode_a_slot_click_opens_its_properties_and_the_layout_opens_in_the_editor()
    {
        using var session = new EditorSession();
        var page = session.Page;

        // The :has(hr) selector picks the footer slot, and its ContentKey confirms that.
        page.Find(".content-slot--editable:has(hr)").Click();
        page.WaitForAssertion(() => page.FindComponent<PropertiesEditor>().Find("input.velvodor-property__input"));
        Assert.Equal("footer", page.FindComponent<PropertiesEditor>().Instance.ContentSlot.ContentKey);

        session.OpenLayoutEditor();
        // While the editor is open, the rendered layout is replaced by it.
        Assert.Empty(page.FindAll(".trader-layout"));

        // This button closes the editor, and the layout returns with its two rows.
        page.Find(".layout-editor-view__button button").Click();
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".trader-layout__row").Count));
        Assert.Empty(page.FindComponents<LayoutEditorView>());
    }
}
