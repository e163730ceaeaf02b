// Stand-in for the content-management, images and sign-in server, which is not published: the
// endpoints that the module's API clients and the images client call, on an in-memory store.
using ContentManagementServer;
using ZenlaNia.Core.CommonModule.Api.Responses;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using ZenlaNia.Core.ImagesModule.Models;
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

var builder = WebApplication.CreateBuilder(args);
// The example app and the module's assets are served from the build output in any environment.
builder.WebHost.UseStaticWebAssets();
var store = ContentStore.Load(Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["SeedFile"] ?? "seed.json"));
var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

// The signed-in user; the ManageContent setting decides whether it may edit.
app.MapGet("/api/auth/me", () => new AuthenticationResult
{
    Permissions = app.Configuration.GetValue("ManageContent", true)
        ? new() { $"{typeof(ContentManagementPermission).FullName}.{ContentManagementPermission.ManageContent}" }
        : new()
});

var api = app.MapGroup("/api/content-management");
api.MapGet("/layouts/{scope}", (string scope) =>
{
    lock (store)
    {
        var configuration = store.Layouts.FirstOrDefault(l => l.Id == scope);
        return configuration == null ? Results.NotFound() : Results.Ok(configuration);
    }
});
api.MapPost("/layouts", (LayoutConfiguration configuration) =>
{
    lock (store)
    {
        store.Layouts.RemoveAll(l => l.Id == configuration.Id);
        store.Layouts.Add(configuration);
    }
});
api.MapGet("/library", () =>
{
    lock (store)
        return store.Components.Select(c => new LibraryComponent { Name = c.Name, Category = c.Category, Scope = c.Scope }).ToList();
});
api.MapGet("/components/{scope}", (string scope) =>
{
    lock (store)
    {
        var component = store.Components.FirstOrDefault(c => c.Scope == scope);
        return component == null
            ? Results.NotFound()
            : Results.Ok(new TraderComponentConfiguration { Schema = component.Schema, Properties = component.Properties });
    }
});
api.MapGet("/slots/{key}", (string key) =>
{
    lock (store)
    {
        var slot = store.Slots.FirstOrDefault(s => s.Id == key);
        return slot == null ? Results.NotFound() : Results.Ok(slot);
    }
});
api.MapPost("/slots", (ContentSlotData slot) =>
{
    lock (store)
    {
        store.Slots.RemoveAll(s => s.Id == slot.Id);
        store.Slots.Add(slot);
    }
});
api.MapPost("/experience-groups/search", (SearchRequest request) =>
{
    lock (store)
        return store.ExperienceGroups.Where(g => g.Contains(request.SearchTerm ?? "", StringComparison.OrdinalIgnoreCase)).ToList();
});
api.MapPost("/content-page", (ContentPageRequest request) =>
{
    lock (store)
        return store.GetContentPage(request, DateTime.Now);
});

// Images: every address points at the one blank placeholder below.
var images = app.MapGroup("/api/images");
images.MapGet("/albums", (int skip, int take) =>
{
    lock (store)
        return Page(store.Albums, skip, take, a => new AlbumInfo
        {
            Id = a.Id,
            Name = a.Name,
            ImageCount = a.Images.Count,
            PreviewImage = a.Images.Select(ToImageInfo).FirstOrDefault()
        });
});
images.MapGet("/albums/{id}/images", (string id, int skip, int take) =>
{
    lock (store)
    {
        var album = store.Albums.FirstOrDefault(a => a.Id == id);
        return album == null ? Results.NotFound() : Results.Ok(Page(album.Images, skip, take, ToImageInfo));
    }
});
app.MapGet("/images/{id}", (string id) => Results.Text(
    "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"300\" height=\"200\"><rect width=\"300\" height=\"200\" fill=\"#ddd\"/></svg>",
    "image/svg+xml"));

app.MapFallbackToFile("index.html");

app.Run();

static ImageInfo ToImageInfo(StoredImage image) => new()
{
    Id = image.Id,
    NavigateUrl = $"/images/{image.Id}",
    Description = image.Description,
    Width = image.Width,
    Height = image.Height
};

static PagedResponse<TOut> Page<TIn, TOut>(List<TIn> items, int skip, int take, Func<TIn, TOut> map) => new()
{
    Content = items.Skip(skip).Take(take).Select(map).ToList(),
    Page = take > 0 ? skip / take : 0,
    TotalElements = items.Count
};

public partial class Program;
