/*
 * Event payload identifying, by key, a content slot whose editing closes.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Events;
public record struct CloseEditContentSlot(string Key);
