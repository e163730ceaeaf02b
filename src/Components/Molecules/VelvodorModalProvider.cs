/*
 * Shows one modal at a time on behalf of IVelvodorModalService. When the ModalRequested event
 * fires, the provider stores the request, its TaskCompletionSource and a new ModalInstance, and
 * renders VelvodorModal around a DynamicComponent of the requested type. The instance is cascaded
 * so hosted content such as AlbumBrowser can close the modal or retitle it. Closing completes the
 * task, renders once with Dismissing set, and RemoveModal clears the state later. The subscription
 * is made in OnInitialized and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public class VelvodorModalProvider : ComponentBase, IDisposable
{
    private ModalRequest? _request;
    private TaskCompletionSource<ModalResult>? _source;
    private bool _dismissing;
    private ModalInstance? _instance;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-context", "velvodor-modal-provider");
        // _request is a nullable value, so HasValue alone decides whether a modal is shown.
        if (_request.HasValue)
        {
            builder.OpenComponent<CascadingValue<ModalInstance>>(2);
            builder.AddAttribute(3, "Value", _instance!);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder => {
                childBuilder.OpenComponent<VelvodorModal>(5);
                childBuilder.AddAttribute(6, "Dismissing", _dismissing);
                childBuilder.AddAttribute(7, "ModalInstance", _instance!);
                childBuilder.AddAttribute(8, "ModalRequest", _request.Value);
                childBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(innerBuilder => {
                    innerBuilder.OpenComponent<DynamicComponent>(10);
                    innerBuilder.AddAttribute(11, "Type", _request.Value.Component);
                    innerBuilder.AddAttribute(12, "Parameters", (Dictionary<string, object>)_request.Value.Parameters);
                    innerBuilder.CloseComponent();
                }
                ));
                childBuilder.CloseComponent();
            }
            ));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        _modalService.ModalRequested += ModalRequested;
        base.OnInitialized();
    }

    private void ModalRequested(object? sender, ModalRequestSource request)
    {
        _source = request.Source;
        _request = request.Request;
        _dismissing = false;
        // A new request replaces the current one, with its own instance; Cancel and Close each
        // bind to the CloseModal overload that matches their delegate type.
        _instance = new ModalInstance
        {
            Cancel = CloseModal,
            Close = CloseModal,
            SetTitle = UpdateTitle
        };

        StateHasChanged();
    }

    private void CloseModal()
    {
        // The _dismissing guard makes a second close a no-op; without it, SetResult on an already
        // completed source would throw InvalidOperationException.
        if (_dismissing)
            return;

        // The cancel path completes with a null result and the flag true; the other overload
        // passes the result with false.
        _source!.SetResult(new ModalResult(null, true));
        _dismissing = true;
        StateHasChanged();
        RemoveModal();
    }

    private void UpdateTitle(string title)
    {
        if (!_request.HasValue)
            return;

        // ModalRequest is copied with only the title changed, and the copy is stored back.
        _request = _request.Value with { Title = title };
        StateHasChanged();
    }

    private void CloseModal(object? result)
    {
        if (_dismissing)
            return;
        
        _source!.SetResult(new ModalResult(result, false));
        _dismissing = true;
        StateHasChanged();
        RemoveModal();
    }

    public void Dispose()
    {
        // Unsubscribing keeps the service from calling back into a disposed provider.
        _modalService.ModalRequested -= ModalRequested;
    }

    private async void RemoveModal()
    {
        // For 200 ms the modal stays rendered with Dismissing true, so it can animate out before
        // its state is cleared. A modal requested in the meantime brings its own source and stays.
        var source = _source;
        await Task.Delay(200);
        if (_source != source)
            return;
        _request      = null;
        _source       = null;
        _instance     = null;
        _dismissing   = false;
        StateHasChanged();
    }

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IVelvodorModalService _modalService { get; set; } = null!;
}
