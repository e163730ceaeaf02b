/*
 * bUnit tests of edit mode: the editing tools appear and disappear with the ManageContent
 * permission, the layout editor's Close and Save flow, the component library's ordering, and the
 * modal and toast providers. Most tests run inside an EditorSession, which gives access to the
 * rendered page, the server, its API and the layout rows. The modal test renders the providers
 * alone through TestHost.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Client.Components.Molecules;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

public class EditModeTests
{
    [Fact]
    public void Helper_shows_the_editing_tools_only_to_a_user_holding_ManageContent()
    {
        // The session starts with a user who lacks the permission, so the page renders its content
        // but no tools.
        using var session = new EditorSession(manageContent: false, enableCms: false);
        var page = session.Page;
        page.WaitForAssertion(() => Assert.Contains("Welcome", page.Markup));
        Assert.Empty(page.FindAll("[data-context], .cm-engagement"));

        // A later sign-in with the permission brings the tools.
        var auth = session.Context.Services.GetRequiredService<IAuthState>().Auth;
        // SetItem raises Changed, which makes components re-render. It is run through InvokeAsync
        // so that this happens on the renderer's dispatcher.
        page.InvokeAsync(() => auth.SetItem(new AuthenticationResult { Permissions = { EditorSession.ManageContent } }));
        // Two elements carry data-context once the permission is present.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("[data-context]").Count));
        page.Find(".cm-engagement button");

        // Signing out takes the tools away.
        page.InvokeAsync(() => auth.SetItem(null));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("[data-context], .cm-engagement")));
        Assert.Contains("Welcome", page.Markup);
    }

    [Fact]
    public async Task Close_asks_about_pending_changes_and_Save_stores_the_layout()
    {
        using var session = new EditorSession();
        var page = session.Page;
        session.OpenLayoutEditor();
        var view = page.FindComponent<LayoutEditorView>();

        // Moving container 1 to index 0 leaves a pending change. Close then lists that change in a
        // modal instead of leaving.
        await view.InvokeAsync(() => view.Instance.ReorderContainer(1, 0));
        page.Find(".cm-header__actions button").Click();
        page.WaitForAssertion(() => Assert.Contains("Reordered container at index 1 to index 0.", page.Find(".velvodor-modal li").TextContent));
        session.Element(".velvodor-modal__actions button", "Cancel").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".velvodor-modal")));
        page.Find(".content-management-wrapper");

        session.Element(".cm-header__actions button", "Save").Click();
        page.WaitForAssertion(() => Assert.Contains("Layout changes saved", page.Find(".velvodor-toast").TextContent));
        // The stored layout now starts with "c-promo", the container that was at index 1 before
        // the reorder.
        Assert.Equal("c-promo", (await session.Api.GetLayoutConfiguration("home")).Layouts[0].Rows[0].Containers[0].Id);

        // Saved: nothing pending, so Close leaves at once.
        page.Find(".cm-header__actions button").Click();
        // The engagement button reopens the editor after it has closed.
        page.WaitForElement(".cm-engagement button").Click();
        page.WaitForElement(".content-management-wrapper");
        session.OpenLayoutEditor();
        // Resizing a container leaves a new pending change. Okay in the Close modal then leaves
        // without saving, and the wrapper disappears.
        await session.Rows[0].InvokeAsync(() => session.Rows[0].Instance.ResizeContainer(8, 0, true));
        page.Find(".cm-header__actions button").Click();
        session.Element(".velvodor-modal__actions button", "Okay").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".content-management-wrapper")));

        // A save that fails reaches the click handler.
        page.Find(".cm-engagement button").Click();
        session.OpenLayoutEditor();
        // With the server unreachable, the save's HttpRequestException propagates out of the
        // click, not into a toast.
        session.Server.Unreachable = true;
        await Assert.ThrowsAsync<HttpRequestException>(() => session.Element(".cm-header__actions button", "Save").ClickAsync(new()));
    }

    [Fact]
    public void Library_lists_server_components_by_category_then_the_native_ones()
    {
        var server = new TestServer();
        using var context = TestHost.Create(server.CreateClient());
        // A native component registered as ILayoutComponent is listed after all server components,
        // under "Native".
        context.Services.AddScoped<ILayoutComponent, RenderTests.Greeting>();

        var library = context.Render<LayoutLibrary>();

        library.WaitForAssertion(() => Assert.Equal(new[] { "Banners", "Marketing", "Site", "Native" }, library.FindAll(".layout-library__category").Select(c => c.TextContent.Trim())));
        Assert.Equal(new[] { "Hero Banner", "Promotion", "Feature List", "Footer", "Greeting" }, library.FindAll(".library-item").Select(c => c.TextContent.Trim()));
    }

    /// <summary>Modal content that changes the title.</summary>
    public class Retitle : ComponentBase
    {
        /// <summary>
        /// The modal provider supplies this value, which lets the content retitle its own modal.
        /// </summary>
        [CascadingParameter] public ModalInstance Instance { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "retitle");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, () => Instance.SetTitle("Renamed")));
            builder.CloseElement();
        }
    }

    [Fact]
    public async Task Modal_closes_on_Escape_and_backdrop_unless_DisableDismiss_and_a_toast_comes_and_goes()
    {
        using var context = TestHost.Create();
        var modals = context.Services.GetRequiredService<IVelvodorModalService>();
        var provider = context.Render<VelvodorModalProvider>();
        // Open must run on the renderer's dispatcher, so it is called inside InvokeAsync and
        // waited on. The returned task stays pending until the modal closes.
        Task<ModalResult> Open(ModalRequest request)
        {
            Task<ModalResult> result = null;
            provider.InvokeAsync(() => { result = modals.Open(request); }).Wait();
            return result;
        }

        var locked = Open(new ModalRequest(typeof(Retitle), "Locked", DisableDismiss: true));
        provider.Find(".velvodor-modal").KeyDown(new KeyboardEventArgs { Code = "Escape" });
        provider.Find(".velvodor-modal").Click();
        Assert.False(locked.IsCompleted);
        provider.Find(".retitle").Click();
        Assert.Equal("Renamed", provider.Find(".velvodor-modal__title").TextContent.Trim());
        provider.Find(".velvodor-modal__close").Click();
        Assert.True((await locked).Cancelled);
        provider.WaitForAssertion(() => Assert.Empty(provider.FindAll(".velvodor-modal")));

        var escaped = Open(new ModalRequest(typeof(Retitle), "Open"));
        provider.Find(".velvodor-modal").KeyDown(new KeyboardEventArgs { Code = "Escape" });
        // A modal closed by Escape answers with no data and Cancelled true, compared as a whole
        // value.
        Assert.Equal(new ModalResult(null, true), await escaped);
        provider.WaitForAssertion(() => Assert.Empty(provider.FindAll(".velvodor-modal")));
        var clicked = Open(new ModalRequest(typeof(Retitle), "Open"));
        provider.Find(".velvodor-modal").Click();
        Assert.True((await clicked).Cancelled);
        // A modal opened while the closed one fades out stays open and answers its caller.
        var next = Open(new ModalRequest(typeof(Retitle), "Next"));
        // The delay lets the earlier modal's fade-out finish. The close button must still be
        // present afterwards, so the new modal survived that fade-out.
        await Task.Delay(400);
        provider.Find(".velvodor-modal__close").Click();
        Assert.True((await next.WaitAsync(TimeSpan.FromSeconds(5))).Cancelled);

        var toasts = context.Render<VelvodorToastProvider>();
        // The content is rendered as markup, so the <b> element exists. With a Duration of 100,
        // the toast removes itself within the three-second wait below.
        await toasts.InvokeAsync(() => context.Services.GetRequiredService<IVelvodorToastService>().Open(new VelvodorToastRequest { Title = "CMS", Content = "<b>Saved</b>", Duration = 100 }));
        Assert.Equal("Saved", toasts.Find(".velvodor-toast b").TextContent);
        toasts.WaitForAssertion(() => Assert.Empty(toasts.FindAll(".velvodor-toast")), TimeSpan.FromSeconds(3));
    }
}
