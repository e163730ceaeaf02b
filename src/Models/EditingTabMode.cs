/*
 * Four editing tab modes, with None first and so zero.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Models;

public enum EditingTabMode
{
    None,
    Library,
    Editor,
    Schedule
}
