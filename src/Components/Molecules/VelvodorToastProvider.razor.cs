/*
 * Keeps the list of toasts that are currently shown. Each ToastRequested event adds a toast and
 * starts its own async timeline: the toast is shown for its Duration, then flagged Removing for
 * 300 ms, then removed. Because each toast has its own timeline, toasts expire independently of
 * each other.
 */
using Microsoft.AspNetCore.Components;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Molecules;

public partial class VelvodorToastProvider
{
    [Inject] private IVelvodorToastService _toastService { get; set; } = null!;
    private List<ToastWrapper> _toasts = new();

    protected override void OnInitialized()
    {
        _toastService.ToastRequested += ToastServiceOnToastRequested;
        base.OnInitialized();
    }

    private async void ToastServiceOnToastRequested(object? sender, VelvodorToastRequest request)
    {
        var wrapper = new ToastWrapper
        {
            Request = request
        };
        
        _toasts.Add(wrapper);
        StateHasChanged();

        await Task.Delay(request.Duration);
        wrapper.Removing = true;
        StateHasChanged();
        // These 300 ms keep the toast rendered with its removing class before it leaves the list.
        await Task.Delay(300);
        
        _toasts.Remove(wrapper);
        StateHasChanged();
    }

    public void Dispose()
    {
        _toastService.ToastRequested -= ToastServiceOnToastRequested;
    }

    public class ToastWrapper
    {
        public VelvodorToastRequest Request { get; set; } = default!;
        public bool Removing { get; set; } = false;
    }
}
