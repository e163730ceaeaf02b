using Bunit;
using Microsoft.Extensions.DependencyInjection;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ImagesModule.Shared;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.Shared.ClientModuleConfiguration;

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// A bUnit context with the module's services and what a host supplies.
/// </summary>
public static class TestHost
{
    public static BunitContext Create(HttpClient httpClient = null)
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.AddBunitPersistentComponentState();
        context.AddAuthorization().SetAuthorized("editor");
        context.Services.AddSingleton(httpClient ?? new HttpClient { BaseAddress = new Uri("http://localhost/") });
        context.Services.AddSingleton<IAuthState, AuthState>();
        context.Services.AddScoped<IImagesManagementApi, ImagesManagementApiClient>();
        new ContentManagementConfigureModule().Configure(new ClientConfigurationBuilder(context.Services));
        return context;
    }
}
