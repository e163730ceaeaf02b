/*
 * Renders every open draggable requested through the injected service's OpenInstance event. Each
 * request is added to a list, given a Close action, and rendered as a DraggableBase inside one
 * div. The event is subscribed in OnInitialized and unsubscribed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Draggable;

public class DraggableProvider : ComponentBase, IDisposable
{
    private List<DraggableInstance> Instances { get; set; } = new();

    [Inject]
    public DraggableService DraggableService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-context", "draggable");

        foreach (var instance in Instances)
        {
            builder.OpenComponent<DraggableBase>(2);
            builder.AddAttribute(3, "Instance", instance);
            // Keying by Id keeps each window's component state when another is removed.
            builder.SetKey(instance.Id);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        DraggableService.OpenInstance += OpenInstance;

        base.OnInitialized();
    }

    private void OpenInstance(object sender, DraggableInstance e)
    {
        // Only non-blank keys deduplicate: a second request with a key already open is dropped.
        if (!string.IsNullOrWhiteSpace(e.Options.Key) && Instances.Any(i => i.Options.Key == e.Options.Key))
        {
            return;
        }

        // Close removes the instance by Id and rerenders, so calling it twice is harmless.
        e.Close = () =>
        {
            Instances.RemoveAll(i => i.Id == e.Id);
            
            StateHasChanged();
        };

        Instances.Add(e);
        
        StateHasChanged();
    }

    public void Dispose()
    {
        DraggableService.OpenInstance -= OpenInstance;
    }
}
