// Stand-in for the content-management, images and sign-in server, which is not published: the
// in-memory store behind its endpoints, loaded at start from the seed file.
using System.Text.Json;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ContentManagementServer;

public class ContentStore
{
    public List<StoredComponent> Components { get; set; } = new();

    public List<LayoutConfiguration> Layouts { get; set; } = new();

    public List<ContentSlotData> Slots { get; set; } = new();

    public List<string> ExperienceGroups { get; set; } = new();

    public List<StoredAlbum> Albums { get; set; } = new();

    public static ContentStore Load(string path)
        => JsonSerializer.Deserialize<ContentStore>(File.ReadAllText(path), JsonSerializerOptions.Web)!;

    /// <summary>
    /// For each layout scope the configuration's default layout, without items outside their
    /// Start/End window (and containers left empty by that); for each component scope its
    /// template; for each slot key its values.
    /// </summary>
    public ContentPageResponse GetContentPage(ContentPageRequest request, DateTime now)
    {
        var response = new ContentPageResponse();
        foreach (var scope in request.TraderLayoutScopes)
        {
            var configuration = Layouts.FirstOrDefault(l => l.Id == scope);
            var layout = configuration?.Layouts.FirstOrDefault(l => l.Id == configuration.Schedule.DefaultLayout);
            if (layout == null)
                continue;

            layout = Copy(layout);
            foreach (var row in layout.Rows)
            {
                row.Containers.ForEach(c => c.Items.RemoveAll(i => i.End < now || i.Start > now));
                row.Containers.RemoveAll(c => c.Items.Count == 0);
            }
            response.Layouts[scope] = layout;
        }

        foreach (var scope in request.TraderComponentScopes)
        {
            var component = Components.FirstOrDefault(c => c.Scope == scope);
            if (component != null)
                response.TraderComponents[scope] = new CompiledTraderComponentConfiguration { Template = component.Template };
        }

        foreach (var key in request.ContentSlotScopes)
        {
            var slot = Slots.FirstOrDefault(s => s.Id == key);
            if (slot?.Configuration != null)
                response.ContentSlots[key] = slot.Configuration;
        }

        return response;
    }

    public static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value))!;
}

public class StoredComponent
{
    public string Name { get; set; } = "";

    public string Category { get; set; } = "";

    public string Scope { get; set; } = "";

    public string? Schema { get; set; }

    public List<ComponentProperty> Properties { get; set; } = new();

    /// <summary>Markdown with a {{Name}} placeholder for each property.</summary>
    public string Template { get; set; } = "";
}

public class StoredAlbum
{
    public string Id { get; set; } = "";

    public string Name { get; set; } = "";

    public List<StoredImage> Images { get; set; } = new();
}

public class StoredImage
{
    public string Id { get; set; } = "";

    public string? Description { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }
}
