// The host's part, and no more: the services a host supplies, the module's Configure, and one page.
using System.Net.Http.Json;
using ContentManagementExample;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using ZenlaNia.Core.ContentManagement.Client;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using ZenlaNia.Core.ImagesModule.Shared;
using ZenlaNia.Core.Shared.Client.StateManagement;
using ZenlaNia.Core.Shared.ClientModuleConfiguration;
using ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

var baseAddress = new Uri(builder.HostEnvironment.BaseAddress);
builder.Services.AddScoped(_ => new HttpClient { BaseAddress = baseAddress });
builder.Services.AddSingleton<IAuthState, AuthState>();
builder.Services.AddAuthorizationCore();
builder.Services.AddScoped<AuthenticationStateProvider, AuthStateAuthenticationProvider>();
builder.Services.AddScoped<IImagesManagementApi, ImagesManagementApiClient>();
builder.Services.AddScoped<ILayoutComponent, OpeningHours>();
new ContentManagementConfigureModule().Configure(new ClientConfigurationBuilder(builder.Services));

var host = builder.Build();

// The sign-in stand-in: the server tells who is signed in, before the first render.
using (var httpClient = new HttpClient { BaseAddress = baseAddress })
{
    host.Services.GetRequiredService<IAuthState>().Auth.SetItem(await httpClient.GetFromJsonAsync<AuthenticationResult>("api/auth/me"));
}

await host.RunAsync();
