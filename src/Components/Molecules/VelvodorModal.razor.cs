/*
 * Modal wrapper that focuses its referenced element after the first render so key presses reach
 * OnKey, closes on Escape unless the request disables dismissal, and derives CSS modifier classes
 * from the request's Fullscreen flag and the Dismissing parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules
{
    public partial class VelvodorModal : ComponentBase
    {
        private ElementReference? _elementReference;

        [Parameter]
        public ModalRequest ModalRequest { get; set; }
        [Parameter]
        public ModalInstance ModalInstance { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public bool Dismissing { get; set; }
        private void OnKey(KeyboardEventArgs eventArgs)
        {
            // The key code is lowercased before comparing, so "Escape" becomes "escape" and
            // matches.
            if (eventArgs.Code.ToLower() == "escape")
            {
                CloseModal();
            }
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Only the first render focuses, because the reference is set during rendering;
                // the null-forgiving operator assumes the markup binds it.
                await _elementReference!.Value.FocusAsync();
            }

            await base.OnAfterRenderAsync(firstRender);
        }
        private void CloseModal()
        {
            // When DisableDismiss is set, Escape has no effect and Cancel is not invoked.
            if (!ModalRequest.DisableDismiss)
            {
                ModalInstance.Cancel.Invoke();
            }
        }

        /// <summary>
        /// Each getter yields either a class name or an empty string, so an inactive modifier adds
        /// nothing to the class list.
        /// </summary>
        private string _dismissing { get => Dismissing ? "velvodor-modal--dismissing" : ""; }
        private string _noPadding { get => ModalRequest.Fullscreen ? "velvodor-modal__content--no-padding" : ""; }
        private string _fullscreen { get => ModalRequest.Fullscreen ? "velvodor-modal--fullscreen" : ""; }
        private string _fixedIcon { get => ModalRequest.Fullscreen ? "velvodor-modal__close--fixed" : ""; }


    }
}
