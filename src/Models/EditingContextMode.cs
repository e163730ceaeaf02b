/*
 * Three editing context modes, with None first and so zero.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Models;

public enum EditingContextMode
{
    None,
    ContentSlot,
    TraderLayout
}
