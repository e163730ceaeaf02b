/*
 * Five button variants, numbered from zero in the order declared.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Models;

public enum ButtonVariant
{
    Primary,
    Secondary,
    Tertiary,
    Success,
    Danger
}
