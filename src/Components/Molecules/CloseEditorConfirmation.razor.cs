/*
 * Confirmation dialog content that receives its modal instance through a cascading parameter and
 * the list of pending content updates from its parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;
public partial class CloseEditorConfirmation : ComponentBase
{
    /// <summary>
    /// Filled from a ModalInstance cascaded by an ancestor component rather than passed as an
    /// attribute.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; }
    [Parameter] public List<ContentUpdateEvent> Changes { get; set; }
}
