/*
 * Subscribes a handler to the editing service's EditInstanceProperties event on initialization and
 * removes it on disposal, and passes editing toggle requests straight to that service, so the
 * editing state itself lives outside this component.
 */
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Services;

namespace ZenlaNia.Core.ContentManagement.Client.Components
{
    public partial class ContentManagementProvider : IDisposable
    {
        [Inject] Draggable.DraggableService _draggableService { get; set; } = default!;
        [Inject] ContentManagementEditingService _contentManagementEditingService { get; set; } = default!;


        protected override void OnInitialized()
        {
            _contentManagementEditingService.EditInstanceProperties += EditInstanceProperties;
            base.OnInitialized();
        }
        void EditInstanceProperties(object? sender, ContentSlot slot)
        {

        }


        private void ToggleEditing()
        {
            _contentManagementEditingService.ToggleEditing();
        }

        public void Dispose()
        {
            // Removing the handler that OnInitialized added lets the service drop its reference to
            // this component; without it, the service would keep calling a disposed instance.
            _contentManagementEditingService.EditInstanceProperties -= EditInstanceProperties;
        }
    }
}
