/*
 * Drives the layout editor through EditorSession with bUnit drag, drop and click events, then
 * checks the row models and the messages in Updates. Indexes into ".layout-item" and
 * ".editor-container" count every item or container on the page in document order, so each move
 * shifts the indexes that the next step uses. Captured model objects are live: they are the same
 * instances the editor mutates, so later asserts read their current state.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class LayoutEditorTests
{
    [Fact]
    public async Task Library_components_drop_onto_the_ghost_row_a_container_and_a_gap()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();
        // The second tab holds the library items that are dragged below.
        session.Tab(1);

        session.Element(".library-item", "Promotion").DragStart();
        // Dropping on the ghost row creates a new row at index 2 with one container, and a fresh
        // shadow row follows it, so the count goes from 3 to 4.
        page.Find(".editor-row__container--ghost").Drop();
        page.WaitForAssertion(() => Assert.Equal(4, session.Rows.Count));
        var row = session.Rows[2].Instance.Row;
        // A new container spans the full grid, columns 0 to 12 in the model.
        Assert.Equal((0, 12, "promotion"), (row.Containers[0].GridColumnStart, row.Containers[0].GridColumnEnd, row.Containers[0].Items[0].Scope));
        Assert.True(session.Rows[3].Instance.Row.IsShadow);
        // Creating a container and filling it raise two updates, in this order.
        Assert.Equal(new[] { "Created container.", "Added Promotion to container." }, session.Updates.Select(u => u.Message));

        session.Element(".library-item", "Feature List").DragStart();
        // Dropping on a container rather than on an item appends the component after the existing
        // hero-banner.
        page.FindAll(".editor-container")[0].Drop();
        page.WaitForAssertion(() => Assert.Equal(new[] { "hero-banner", "feature-list" }, session.Rows[0].Instance.Row.Containers[0].Items.Select(i => i.Scope)));

        // A narrower container leaves a gap that takes the next drop.
        await session.Rows[2].InvokeAsync(() => session.Rows[2].Instance.ResizeContainer(6, 0, true));
        session.Element(".library-item", "Hero Banner").DragStart();
        // The resize leaves the container at 0 to 6, and the shadow container fills the free 6 to
        // 12 span, so the drop lands there.
        session.Rows[2].Find(".editor-container__shadow").Drop();
        // The casts make the tuples compare with int literals.
        page.WaitForAssertion(() => Assert.Equal(new[] { (0, 6, "promotion"), (6, 12, "hero-banner") },
            row.Containers.Select(c => ((int)c.GridColumnStart, (int)c.GridColumnEnd, c.Items[0].Scope))));
        Assert.Equal("grid-row: 1;  grid-column-start: 7; grid-column-end: 13;", session.Rows[2].FindAll(".editor-container")[1].GetAttribute("style"));
        Assert.Contains("Resized container.", session.Updates.Select(u => u.Message));
    }

    [Fact]
    public async Task Items_move_within_and_between_containers_and_containers_swap_and_reorder()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();
        // Containers are held by reference so that later asserts can follow them as they move
        // between rows.
        var promo = session.Rows[1].Instance.Row.Containers[0];
        var carousel = session.Rows[1].Instance.Row.Containers[1];

        // The pending promotion dropped on the left half of the first item goes before it.
        page.FindAll(".layout-item")[3].Drag();
        // Item 0 is the hero item, and items 1 to 3 are the promotion items; here item 3
        // (promo-pending) is dropped on item 1 (promo-1) at offset 10, which counts as the left
        // half.
        page.FindAll(".layout-item")[1].Drop(new DragEventArgs { OffsetX = 10 });
        page.WaitForAssertion(() => Assert.Equal(new[] { "promo-pending", "promo-1", "promo-ended" }, promo.Items.Select(i => i.Id)));
        // Dropped on the right half of the last item, the first goes last.
        page.FindAll(".layout-item")[1].Drag();
        page.FindAll(".layout-item")[3].Drop(new DragEventArgs { OffsetX = 100 });
        page.WaitForAssertion(() => Assert.Equal(new[] { "promo-1", "promo-ended", "promo-pending" }, promo.Items.Select(i => i.Id)));

        // After the last move, item 1 is promo-1, and container 2 is the carousel, which receives
        // it at the end.
        page.FindAll(".layout-item")[1].Drag();
        page.FindAll(".editor-container")[2].Drop();
        page.WaitForAssertion(() => Assert.Equal(new[] { "features-1", "promo-2", "promo-1" }, carousel.Items.Select(i => i.Id)));
        Assert.Equal(new[] { "promo-ended", "promo-pending" }, promo.Items.Select(i => i.Id));
        // Dropped on an item of another container, it moves there once, before that item.
        page.FindAll(".layout-item")[5].Drag();
        page.FindAll(".layout-item")[1].Drop(new DragEventArgs { OffsetX = 10 });
        // The browser then bubbles the drop to that container, which finds the payload taken.
        page.FindAll(".editor-container")[1].Drop();
        page.WaitForAssertion(() => Assert.Equal(new[] { "promo-1", "promo-ended", "promo-pending" }, promo.Items.Select(i => i.Id)));
        Assert.Equal(new[] { "features-1", "promo-2" }, carousel.Items.Select(i => i.Id));

        // The hero container changes places and spans with the carousel.
        var hero = session.Rows[0].Instance.Row.Containers[0];
        // Container 0 is the hero, full width in row 0, and container 2 is the carousel, at 6 to
        // 12 in row 1; after the swap each takes the other's place and span.
        page.FindAll(".editor-container")[0].Drag();
        page.FindAll(".editor-container")[2].Drop();
        page.WaitForAssertion(() => Assert.Same(carousel, session.Rows[0].Instance.Row.Containers[0]));
        Assert.Same(hero, session.Rows[1].Instance.Row.Containers[1]);
        Assert.Equal((0, 12, 6, 12), (carousel.GridColumnStart, carousel.GridColumnEnd, hero.GridColumnStart, hero.GridColumnEnd));

        var view = page.FindComponent<LayoutEditorView>();
        var updates = session.Updates.Count;
        // A move to the same index and a target beyond the container count both leave the update
        // count unchanged.
        await view.InvokeAsync(() => view.Instance.ReorderContainer(1, 1));
        await view.InvokeAsync(() => view.Instance.ReorderContainer(0, 4));
        Assert.Equal(updates, session.Updates.Count);
        await view.InvokeAsync(() => view.Instance.ReorderContainer(0, 2));
        page.WaitForAssertion(() => Assert.Same(hero, session.Rows[0].Instance.Row.Containers[1]));
        Assert.Equal("Reordered container at index 0 to index 2.", session.Updates.Last().Message);
    }

    [Fact]
    public void Items_show_their_tags_and_deleting_an_item_or_a_container_closes_its_editor()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();

        // Tags appear in item order for the three promotion items.
        Assert.Equal(new[] { "GROUPS", "ENDED", "PENDING" }, page.FindAll(".layout-item__tag").Select(t => t.TextContent.Trim()));

        page.FindAll(".layout-item")[1].Click();
        page.WaitForAssertion(() => page.FindComponent<PropertiesEditor>());
        // Item 1 is promo-1, and the first tools option inside it deletes the item.
        page.FindAll(".layout-item")[1].QuerySelector(".layout-tools__option").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindComponents<PropertiesEditor>()));
        Assert.DoesNotContain(session.Rows[1].Instance.Row.Containers[0].Items, i => i.Id == "promo-1");
        Assert.Equal("Deleted item.", session.Updates.Last().Message);

        // Container 0 is the only container in row 0, so deleting it removes the row and leaves
        // two row editors, down from three.
        page.FindAll(".editor-container")[0].Click();
        page.WaitForAssertion(() => page.FindComponent<ContainerEditor>());
        page.Find(".editor-container > .layout-tools__options button").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindComponents<ContainerEditor>()));
        Assert.Equal(2, session.Rows.Count);
        Assert.Equal("Deleted container.", session.Updates.Last().Message);
    }
}
