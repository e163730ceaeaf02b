/*
 * Describes a draggable: component type, title, parameters and optional deduplication key.
 */
using System;
using System.Collections.Generic;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Draggable;

public record DraggableOptions(Type Component, string Title, Dictionary<string, object> Parameters, string Key = null)
{
}
