using Bunit;
using Microsoft.Extensions.DependencyInjection;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ImagesModule.Shared;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.Shared.ClientModuleConfiguration;

// The content-page batches run on the thread pool beside the renderer; one test at a time keeps
// their timing close to the browser's single thread.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZenlaNia.Core.ContentManagement.Client.Tests;

/// <summary>
/// A bUnit context with the module's services and what a host supplies.
/// </summary>
public static class TestHost
{
    public static BunitContext Create(HttpClient httpClient = null)
    {
        // A fresh in-process server answers its first request slowly.
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(5);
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
