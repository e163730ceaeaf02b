/*
 * Event payload naming a content slot to edit by scope and key, plus a Native flag.
 */
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;

namespace ZenlaNia.Core.ContentManagement.Client.Events;
public record struct EditContentSlot(string Scope, string Key, bool Native);
