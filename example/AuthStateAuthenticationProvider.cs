/*
 * Turns the authentication result held in IAuthState into a Blazor authentication state. The user
 * gets one "permission" claim for each permission. The state is published again whenever that
 * result changes.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using ZenlaNia.Core.Shared.Client.StateManagement;

namespace ContentManagementExample;

/// <summary>
/// Signed in while IAuthState holds a result; each permission is a claim.
/// </summary>
public class AuthStateAuthenticationProvider : AuthenticationStateProvider
{
    private readonly IAuthState _authState;

    public AuthStateAuthenticationProvider(IAuthState authState)
    {
        _authState = authState;
        // Each change of the held result hands Blazor a freshly built state, so its authorization
        // consumers re-evaluate without polling.
        _authState.Auth.Changed += () => NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var result = _authState.Auth.GetItem();
        // With no result, an identity without an authentication type reports IsAuthenticated as
        // false. Any non-empty type makes the user signed in, even with zero permissions.
        var identity = result == null
            ? new ClaimsIdentity()
            : new ClaimsIdentity(result.Permissions.Select(p => new Claim("permission", p)), "stand-in");
        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
    }
}
