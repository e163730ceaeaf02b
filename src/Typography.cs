/*
 * Seven text styles, numbered from zero in the order declared.
 */
namespace ZenlaNia.Core.ContentManagement.Client;

public enum Typography
{
    Header1,
    Header2,
    Header3,
    Header4,
    Body,
    Label,
    Label2
}
