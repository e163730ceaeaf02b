/*
 * Event record carrying an item together with the layout container it previously belonged to.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Events
{
    public record TransferItemSlot(Shared.Models.Item Item, Shared.Models.LayoutContainer PreviousContainer)
    {
    }
}
