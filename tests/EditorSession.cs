/*
 * Renders a ContentManagementHelper around the home TraderLayout and the footer ContentSlot,
 * served by an in-process TestServer. The constructor grants or withholds the permission,
 * subscribes to the editing service, renders, and can switch editing on, so updates raised after
 * that land in Updates in the order raised. OpenLayoutEditor must run before the row editors
 * exist, and each helper re-queries the markup so it sees the latest render.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// The example's page (the home layout and a footer slot) in ContentManagementHelper, against the
/// stand-in server, with the changes the editor records.
/// </summary>
public sealed class EditorSession : IDisposable
{
    /// <summary>
    /// This permission name goes into the user's Permissions when manageContent is true; otherwise
    /// the list is empty.
    /// </summary>
    public const string ManageContent = "ZenlaNia.Core.ContentManagement.Shared.ContentManagementPermission.ManageContent";

    public TestServer Server { get; } = new();

    public BunitContext Context { get; }

    public IRenderedComponent<ContentManagementHelper> Page { get; }

    public List<ContentUpdateEvent> Updates { get; } = new();

    public IContentManagementApi Api => Context.Services.GetRequiredService<IContentManagementApi>();

    public EditorSession(bool manageContent = true, bool enableCms = true)
    {
        Context = TestHost.Create(Server.CreateClient());
        // This is set before Render so the page's first render already sees these permissions.
        Context.Services.GetRequiredService<IAuthState>().Auth.SetItem(new AuthenticationResult { Permissions = manageContent ? new() { ManageContent } : new() });
        // The handler is subscribed before rendering so that no update raised during setup or a
        // test is missed.
        Context.Services.GetRequiredService<ContentManagementEditingService>().ContentUpdateEvent += (_, update) => Updates.Add(update);
        Page = Context.Render<ContentManagementHelper>(p => p.AddChildContent(b =>
        {
            b.OpenComponent<TraderLayout>(0);
            b.AddAttribute(1, "Scope", "home");
            b.CloseComponent();
            b.OpenComponent<ContentSlot>(2);
            b.AddAttribute(3, "Scope", "footer");
            b.CloseComponent();
        }));
        if (enableCms)
        {
            Page.Find(".cm-engagement button").Click();
            // The footer text appearing shows that editing is on and the footer slot has loaded
            // again.
            Page.WaitForAssertion(() => Assert.Contains("(c) Example Shop", Page.Markup));
        }
        Server.Settle();
    }

    public void OpenLayoutEditor()
    {
        Page.WaitForElement(".trader-layout__edit button").Click();
        // Three row editors are expected: the two rows of the seeded home layout plus the trailing
        // shadow row that takes new drops.
        Page.WaitForAssertion(() => Assert.Equal(3, Rows.Count));
        Server.Settle();
    }

    public IReadOnlyList<IRenderedComponent<LayoutRowEditor>> Rows => Page.FindComponents<LayoutRowEditor>();

    public IElement Element(string selector, string text)
    {
        // Content loads asynchronously, so this waits for a match first; FindAll runs again
        // afterwards because the earlier result may be stale.
        Page.WaitForAssertion(() => Assert.Contains(Page.FindAll(selector), e => e.TextContent.Contains(text)));
        return Page.FindAll(selector).First(e => e.TextContent.Contains(text));
    }

    public void Tab(int index) => Page.FindAll(".cm-tabs__tab")[index].Click();

    /// <summary>
    /// Only the context is disposed; the server's host stays up so that late fire-and-forget
    /// batches still get their answers.
    /// </summary>
    public void Dispose() => Context.Dispose();
}
