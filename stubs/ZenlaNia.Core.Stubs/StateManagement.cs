// Stand-in for the host framework's client state (ZenlaNia.Core.Shared.Client), which is not
// published: the signed-in user's AuthenticationResult, with an event for each change.
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

namespace ZenlaNia.Core.Shared.Client.StateManagement;

public interface IAuthState
{
    StateItem<AuthenticationResult> Auth { get; }
}

public class AuthState : IAuthState
{
    public StateItem<AuthenticationResult> Auth { get; } = new();
}

public class StateItem<T> where T : class
{
    private T? _item;

    public event Action? Changed;

    public T? GetItem() => _item;

    public void SetItem(T? item)
    {
        _item = item;
        Changed?.Invoke();
    }
}
