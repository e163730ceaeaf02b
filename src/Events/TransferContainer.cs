/*
 * Event record carrying a layout container together with a layout row for a transfer.
 */
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Events;
public record TransferContainer(LayoutContainer TransferringContainer, LayoutRow TransferringRow)
{
}
