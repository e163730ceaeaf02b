/*
 * Carries one draggable's options, its close action and its identifier.
 */
using System;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Draggable;

public class DraggableInstance
{
    public DraggableOptions Options { get; set; }

    public Action Close { get; set; }

    public Guid Id { get; set; }
}
