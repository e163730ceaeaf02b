/*
 * Wraps child content in the content-management modal, toast and editing components, but only when
 * running with an in-process JS runtime and the signed-in user holds the manage-content
 * permission. In every other case the children render unchanged. Access is worked out again on
 * each change of the authentication state.
 */
using System;
using ZenlaNia.Core.ContentManagement.Client.Components.Molecules;
using ZenlaNia.Core.ContentManagement.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client;

public class ContentManagementHelper : ComponentBase, IDisposable
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Set once in OnInitialized; when false, the auth subscription is never made.
    /// </summary>
    private bool _isClient;
    /// <summary>
    /// Recomputed by AuthOnChanged on every authentication change.
    /// </summary>
    private bool _canAccess;

    [Inject]
    IAuthState _authState { get; set; }

    [Inject]
    IJSRuntime _jsRuntime { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both flags must be true, otherwise the else branch renders the bare children.
        if (_isClient && _canAccess)
        {
            builder.OpenComponent<VelvodorModalProvider>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n    ");
            builder.OpenComponent<VelvodorToastProvider>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n    ");
            builder.OpenComponent<ContentManagementWrapper>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(6, ChildContent);
            }
            ));
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(7, ChildContent);
        }
    }

    protected override void OnInitialized()
    {
        // Only an in-process runtime, as in WebAssembly, implements IJSInProcessRuntime, so
        // prerendered or server output skips the editing tools.
        _isClient = _jsRuntime is IJSInProcessRuntime;

        if (_isClient)
        {
            _authState.Auth.Changed += AuthOnChanged;
            // Called directly once so the current auth state sets _canAccess before the first
            // render.
            AuthOnChanged();
        }
        base.OnInitialized();
    }

    private void AuthOnChanged()
    {
        AuthenticationResult authResult = _authState?.Auth.GetItem();
        // A null result, such as after signing out, takes the access away.
        _canAccess = false;
        if (authResult != null)
        {
            // The required permission is the enum type's full name, a dot and the member name, for
            // example Namespace.ContentManagementPermission.ManageContent.
            _canAccess = authResult.Permissions.Contains($"{typeof(ContentManagementPermission).FullName}.{ContentManagementPermission.ManageContent}");
        }
        // The change may come after the first render, so the tools are shown or hidden at once.
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Unsubscribes only when OnInitialized subscribed, keeping the handler count balanced.
        if (_isClient)
        {
            _authState.Auth.Changed -= AuthOnChanged;
        }
    }
}
