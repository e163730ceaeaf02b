/*
 * Open wraps the given options with a fresh Guid Id and raises OpenInstance for any subscribed
 * listener.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Components.Draggable;

public class DraggableService
{
    internal EventHandler<DraggableInstance>? OpenInstance;

    public void Open(DraggableOptions options)
    {
        OpenInstance?.Invoke(this, new DraggableInstance
        {
            Options = options,
            Id = Guid.NewGuid()
        });
    }
}
