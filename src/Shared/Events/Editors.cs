/*
 * Names which editor panel an event concerns, and which editors a close request targets.
 */
namespace ZenlaNia.Core.ContentManagement.Shared.Events;

public enum EditorType
{
    Content,
    ContentSlot,
    ContentSlotHolder,
    Component,
    Container,
    Layout
}

public record CloseEditorsEvent(bool CloseAll, List<EditorEvent> Editors);

public record EditorEvent(EditorType Type, string Key);
