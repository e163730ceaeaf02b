/*
 * bUnit tests of the editor panels inside an EditorSession. They cover the item editor's
 * properties and schedule tabs, the container editor's type settings, the properties editor's
 * value and array handlers and footer data source, and the album browser that fills an image
 * field. Helpers find a field by its label, open a content slot's editor, and save a slot and read
 * its stored JSON back through the API. Several tests end by making the server unreachable to
 * check that a failed save throws to the click.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class EditorPanelTests
{
    /// <summary>
    /// Matches labels by prefix and takes the last match in document order, so where labels repeat,
    /// the one furthest down wins. It throws if a property has no label.
    /// </summary>
    private static IElement Field(IRenderedComponent<PropertiesEditor> editor, string label, string control)
        => editor.FindAll(".velvodor-property").Last(p => p.QuerySelector("label")!.TextContent.Trim().StartsWith(label)).QuerySelector(control)!;

    private static IRenderedComponent<PropertiesEditor> OpenSlot(EditorSession session, string text)
    {
        // The editor is treated as loaded once its first velvodor button has rendered.
        session.Element(".content-slot--editable", text).Click();
        session.Server.Settle();
        session.Page.WaitForAssertion(() => session.Page.FindComponent<PropertiesEditor>().Find("button.velvodor-button"));
        return session.Page.FindComponent<PropertiesEditor>();
    }

    private static async Task<string> SaveAndRead(EditorSession session, IRenderedComponent<PropertiesEditor> editor)
    {
        // The last velvodor button in the editor is its save button. The stored JSON is read only
        // after the "Properties Saved" toast appears, so the save has finished.
        editor.FindAll("button.velvodor-button").Last().Click();
        session.Page.WaitForAssertion(() => Assert.Contains("Properties Saved", session.Page.Find(".velvodor-toast").TextContent));
        return (await session.Api.GetContentSlot(editor.Instance.ContentSlot.ContentKey)).Configuration;
    }

    [Fact]
    public void Selecting_an_item_opens_properties_and_schedule_and_Apply_updates_the_item_and_its_row()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();

        // Selecting the first item loads its slot's properties, and its Title value contains
        // "Welcome".
        page.FindAll(".layout-item")[0].Click();
        session.Server.Settle();
        page.WaitForAssertion(() => Assert.Contains("Welcome", Field(page.FindComponent<PropertiesEditor>(), "Title", "input").GetAttribute("value")));
        // Switches to the second tab, which holds the ItemEditor with the name and group fields.
        session.Tab(1);
        var editor = page.FindComponent<ItemEditor>();
        editor.Find("input").Change("Hero");
        editor.Find(".velvodor-property__input--values").Click();
        // The typed text is matched case-insensitively, so "VISIT" returns both visitor groups.
        editor.Find(".velvodor-auto-complete__input").Input("VISIT");
        editor.WaitForAssertion(() => Assert.Equal(new[] { "New Visitors", "Returning Visitors" }, editor.FindAll(".velvodor-auto-complete__result").Select(r => r.TextContent.Trim())));
        // Picks the second result, "Returning Visitors".
        editor.FindAll(".velvodor-auto-complete__result")[1].Click();
        session.Element("button", "Apply Changes").Click();

        var item = session.Rows[0].Instance.Row.Containers[0].Items[0];
        Assert.Equal(("Hero", "Returning Visitors"), (item.Name, Assert.Single(item.Groups)));
        // The item's tag reads GROUPS once the item has at least one experience group.
        Assert.Equal("GROUPS", page.FindAll(".layout-item")[0].QuerySelector(".layout-item__tag")!.TextContent.Trim());
        Assert.Equal("Item schedule configuration changed.", session.Updates.Last().Message);
    }

    [Fact]
    public void Container_editor_writes_the_chosen_type_and_its_settings()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();
        page.FindAll(".editor-container")[0].Click();
        var editor = page.FindComponent<ContainerEditor>();

        editor.Find("select").Change(typeof(BasicCarousel).FullName);
        editor.Find("input[type=number]").Change("7");
        editor.Find("input[type=checkbox]").Change(true);
        session.Element(".container-editor button", "Save").Click();

        var container = session.Rows[0].Instance.Row.Containers[0];
        // The container stores its type by full name and its settings as a JSON string.
        Assert.Equal((typeof(BasicCarousel).FullName, """{"Duration":7,"HideArrowButtons":true}"""), (container.Default.Type, container.Default.Configuration));
        Assert.Equal("Container configuration changed.", session.Updates.Last().Message);

        // Another type starts from an empty model; back on the saved type, its settings return,
        // and opening the container again shows them too.
        editor.Find("select").Change(typeof(CustomStyles).FullName);
        Assert.Null(editor.Find("textarea").GetAttribute("value"));
        editor.Find("select").Change(typeof(BasicCarousel).FullName);
        Assert.Equal("7", editor.Find("input[type=number]").GetAttribute("value"));
        // Opening another container rebinds the editor to that container's own settings. Opening
        // the first container again shows 7.
        page.FindAll(".editor-container")[1].Click();
        Assert.Empty(editor.FindAll("input[type=number]"));
        page.FindAll(".editor-container")[0].Click();
        Assert.Equal("7", editor.Find("input[type=number]").GetAttribute("value"));
    }

    [Fact]
    public async Task Value_handlers_edit_their_properties_and_Save_stores_the_slot_and_reloads_it()
    {
        using var session = new EditorSession();
        var editor = OpenSlot(session, "Welcome");

        Field(editor, "Title", "input").Change("Hello");
        Field(editor, "Subtitle", "textarea").Change("Line one");
        Field(editor, "Show Button", "input").Change(false);
        Field(editor, "Image", "input").Change("/images/winter-1");
        Field(editor, "Alignment", "select").Change("right");

        // Each edited property is written under its own key, with values keeping their kinds: a
        // string, a boolean false, and the chosen option "right".
        Assert.Equal("""{"Title":"Hello","Subtitle":"Line one","ShowButton":false,"Image":"/images/winter-1","Alignment":"right"}""", await SaveAndRead(session, editor));
        // After the save, the page reloads the slot and renders the new Title as a heading.
        session.Page.WaitForAssertion(() => Assert.Contains("<h1>Hello</h1>", session.Page.Find(".trader-layout").InnerHtml));

        editor = OpenSlot(session, "Spring sale");
        Field(editor, "Discount", "input").Change("25");
        Field(editor, "Ends", "input").Change("2031-01-02T03:04");
        Assert.Equal("2031-01-02T03:04:00", Field(editor, "Ends", "input").GetAttribute("value"));
        // Adds a third Tags entry at index 2 and fills it with "new". The row actions on entries 0
        // and 1 then leave the tags as "sale" and "new".
        Field(editor, "Tags", ".velvodor-array__footer button").Click();
        editor.FindAll(".velvodor-single input")[2].Change("new");
        editor.FindAll(".velvodor-single")[0].QuerySelectorAll(".velvodor-array__actions button")[1].Click();
        editor.FindAll(".velvodor-single")[1].QuerySelectorAll(".velvodor-array__actions button")[2].Click();

        Assert.Equal("""{"Headline":"Spring sale","Discount":25,"EndsAt":"2031-01-02T03:04:00","Tags":["sale","new"]}""", await SaveAndRead(session, editor));

        // A save that fails reaches the click handler.
        session.Server.Unreachable = true;
        // With the server unreachable, the save's HttpRequestException reaches the click, not the
        // toast.
        await Assert.ThrowsAsync<HttpRequestException>(() => editor.FindAll("button.velvodor-button").Last().ClickAsync(new()));
    }

    [Fact]
    public async Task Object_arrays_add_move_and_remove_entries_and_the_footer_data_source_swaps_the_properties()
    {
        using var session = new EditorSession();
        var editor = OpenSlot(session, "Why us");

        // Adds a Features entry, names it "Friendly" and moves it with a row action. It then adds
        // another entry and removes it, so only "Friendly" and the seeded "Fast" remain.
        Field(editor, "Features", ".velvodor-array__footer button").Click();
        editor.FindAll(".velvodor-array")[1].QuerySelector("input")!.Change("Friendly");
        editor.FindAll(".velvodor-array")[1].QuerySelectorAll(".velvodor-array__actions button")[0].Click();
        Field(editor, "Features", ".velvodor-array__footer button").Click();
        editor.FindAll(".velvodor-array")[2].QuerySelectorAll(".velvodor-array__actions button")[2].Click();

        // "Friendly" has no Description key, so unset properties are left out of the saved JSON
        // instead of being written as null.
        Assert.Equal("""{"Heading":"Why us","Features":[{"Name":"Friendly"},{"Name":"Fast","Description":"Same-day delivery"}]}""", await SaveAndRead(session, editor));

        editor = OpenSlot(session, "Example Shop");
        // Before a data source is chosen, the footer shows only these two properties.
        Assert.Equal(new[] { "Data Source", "Copyright" }, editor.FindAll(".velvodor-property > label").Select(l => l.TextContent.Trim()));
        editor.Find("select").Change(typeof(FooterDataSourcePropertyHandler).FullName);
        // Counting only top-level properties keeps labels nested inside Links out of the list.
        // Links appears once FooterDataSourcePropertyHandler is chosen.
        Assert.Equal(new[] { "Data Source", "Copyright", "Links" }, editor.FindAll(".properties-editor__properties > .velvodor-property > label").Select(l => l.TextContent.Trim()));
        await SaveAndRead(session, editor);
        // The chosen data source is stored on the slot by its full type name.
        Assert.Equal(typeof(FooterDataSourcePropertyHandler).FullName, (await session.Api.GetContentSlot("footer")).DataSourceType);
    }

    [Fact]
    public void Album_browser_pages_albums_and_images_and_Done_returns_the_image_address()
    {
        using var session = new EditorSession();
        var page = session.Page;
        var editor = OpenSlot(session, "Welcome");
        // Takes the name from the first child of each entry's details; the browser's entries are
        // albums or images.
        string[] Names() => page.FindAll(".album-browser__album .album__details").Select(d => d.FirstElementChild!.TextContent.Trim()).ToArray();

        Field(editor, "Image", "button").Click();
        // Eight entries per page, two pagination buttons, and "Logos" alone on page 2 mean there
        // are nine albums in all.
        page.WaitForAssertion(() => Assert.Equal(8, Names().Length));
        Assert.Equal(2, page.FindAll(".velvodor-pagination button").Count);
        page.FindAll(".velvodor-pagination button")[1].Click();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Logos" }, Names()));
        page.FindAll(".velvodor-pagination button")[0].Click();
        page.WaitForAssertion(() => Assert.Equal(8, Names().Length));
        // Opening "Summer" lists its images and puts the album name in the modal title. Page 2
        // holds two images, so the album has ten.
        session.Element(".album-browser__album", "Summer").Click();
        page.WaitForAssertion(() => Assert.Equal("Beach", Names()[0]));
        Assert.Equal("Album - Summer", page.Find(".velvodor-modal__title").TextContent.Trim());
        page.FindAll(".velvodor-pagination button")[1].Click();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Lighthouse", "Cliffs" }, Names()));
        session.Element(".album-browser__album", "Cliffs").Click();
        // Done writes the chosen image's address into the field. The address is "/images/"
        // followed by the image id, so "Cliffs" gives "/images/summer-10".
        session.Element(".velvodor-modal button", "Done").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".velvodor-modal")));
        Assert.Equal("/images/summer-10", Field(editor, "Image", "input").GetAttribute("value"));

        Field(editor, "Image", "button").Click();
        page.WaitForAssertion(() => Assert.Equal(8, Names().Length));
        // Close leaves the field's value as it was.
        session.Element(".velvodor-modal button", "Close").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".velvodor-modal")));
        Assert.Equal("/images/summer-10", Field(editor, "Image", "input").GetAttribute("value"));
    }
}
