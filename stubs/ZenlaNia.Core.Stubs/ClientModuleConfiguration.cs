// Stand-in for the host framework's module configuration (ZenlaNia.Core.Shared), which is not
// published: a module gets the host's service collection through ClientConfigurationBuilder.
using Microsoft.Extensions.DependencyInjection;

namespace ZenlaNia.Core.Shared.ClientModuleConfiguration;

public interface IClientConfigureModule
{
    string ModuleName { get; }

    string ShortDescription { get; }

    void Configure(ClientConfigurationBuilder builder);
}

public class ClientConfigurationBuilder
{
    public ClientConfigurationBuilder(IServiceCollection services)
    {
        Services = services;
    }

    public IServiceCollection Services { get; }
}
