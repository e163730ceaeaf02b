namespace ZenlaNia.Core.ContentManagement.Shared.Components.Modal;

public interface IVelvodorModalService
{
    Task<ModalResult> Open(ModalRequest request);

    event EventHandler<ModalRequestSource> ModalRequested;
}

/// <summary>
/// Component is rendered in the modal with Parameters; DisableDismiss keeps Escape and the
/// backdrop from closing it.
/// </summary>
public record struct ModalRequest(Type Component, string? Title = null, bool DisableClose = false, bool DisableDismiss = false, bool Fullscreen = false, IDictionary<string, object>? Parameters = null);

public record ModalResult(object? Result, bool Cancelled);

/// <summary>
/// Cascaded to the modal's content so it can close itself or change the title.
/// </summary>
public class ModalInstance
{
    public Action Cancel { get; set; } = default!;

    public Action<object?> Close { get; set; } = default!;

    public Action<string> SetTitle { get; set; } = default!;
}

public class ModalRequestSource
{
    public ModalRequest Request { get; set; }

    public TaskCompletionSource<ModalResult> Source { get; set; } = default!;
}
