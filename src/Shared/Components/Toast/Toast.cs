namespace ZenlaNia.Core.ContentManagement.Shared.Components.Toast;

public interface IVelvodorToastService
{
    void Open(VelvodorToastRequest request);

    event EventHandler<VelvodorToastRequest> ToastRequested;
}

/// <summary>
/// Hands each request to the toast provider that listens.
/// </summary>
public class VelvodorToastService : IVelvodorToastService
{
    public void Open(VelvodorToastRequest request)
    {
        ToastRequested?.Invoke(this, request);
    }

    public event EventHandler<VelvodorToastRequest>? ToastRequested;
}

public class VelvodorToastRequest
{
    public string Title { get; set; } = "";

    /// <summary>Markup.</summary>
    public string Content { get; set; } = "";

    /// <summary>How long the toast shows, in milliseconds.</summary>
    public int Duration { get; set; } = 4000;

    public Guid Key { get; set; } = Guid.NewGuid();
}
