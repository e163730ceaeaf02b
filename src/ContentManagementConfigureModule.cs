/*
 * Registers the content-management client services in the dependency-injection container when the
 * module is configured. Every service is scoped, so each user scope gets its own instance. Several
 * interfaces have more than one implementation, so consumers can ask for the whole set.
 */
using Microsoft.Extensions.DependencyInjection;
using ZenlaNia.Core.ContentManagement.Client.Components.Draggable;
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;
using ZenlaNia.Core.ContentManagement.Client.Components.Properties.Editors;
using ZenlaNia.Core.ContentManagement.Client.Services;
using ZenlaNia.Core.ContentManagement.Client.Services.Render;
using ZenlaNia.Core.ContentManagement.Shared;
using ZenlaNia.Core.ContentManagement.Shared.Clients;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Components.Modal;
using ZenlaNia.Core.ContentManagement.Shared.Components.Toast;
using ZenlaNia.Core.ContentManagement.Shared.Services;
using ZenlaNia.Core.ContentManagement.Shared.Services.Render;
using ZenlaNia.Core.Shared.ClientModuleConfiguration;

namespace ZenlaNia.Core.ContentManagement.Client;

/// <summary>
/// Client module that adds content editing, rendering, modal and toast services through one
/// Configure call.
/// </summary>
public class ContentManagementConfigureModule : IClientConfigureModule
{
    #region Properties

    public string ModuleName => "Content Management Configure Module";

    public string ShortDescription => "Client Stuff for Configuring Content!";

    #endregion Properties

    #region Public Methods

    /// <summary>
    /// Only adds registrations and resolves nothing, so the order matters only among
    /// implementations of the same interface.
    /// </summary>
    public void Configure(ClientConfigurationBuilder builder)
    {
        builder.Services.AddScoped<ContentManagementEditingService>();
        builder.Services.AddScoped<DraggableService>();
        builder.Services.AddScoped<IContentManagementApi, ContentManagementApiClient>();
        builder.Services.AddScoped<TraderLayoutEditorService>();
        builder.Services.AddScoped<ILayoutEditor, LayoutEditorProvider>();
        builder.Services.AddScoped<ContentPageHandler>();
        builder.Services.AddScoped<IContentManagementGuestApi, ContentManagementGuestApiClient>();
        builder.Services.AddScoped<IVelvodorModalService, VelvodorModalService>();
        builder.Services.AddScoped<IVelvodorToastService, VelvodorToastService>();
        builder.Services.AddScoped<IRenderContentSlotService, RenderContentSlotService>();
        builder.Services.AddScoped<IRenderTraderComponentService, RenderTraderComponentService>();
        builder.Services.AddScoped<IRenderTraderLayoutService, RenderTraderLayoutService>();

        // Each handler is added under the same interface, so resolving
        // IEnumerable<IRenderPropertyHandler> returns all seven in this order, while resolving the
        // single interface returns the last one, MultiValuePropertyHandler.
        builder.Services.AddScoped<IRenderPropertyHandler, StringPropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, BooleanPropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, IntPropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, DateTimePropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, ArrayPropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, ImagePropertyHandler>();
        builder.Services.AddScoped<IRenderPropertyHandler, MultiValuePropertyHandler>();

        // Each ILayoutContainer registered here is offered as a container type, and further
        // containers can be added the same way.
        builder.Services.AddScoped<ILayoutContainer, BasicCarousel>();
        builder.Services.AddScoped<ILayoutContainer, CustomStyles>();

        // FooterDataSourcePropertyHandler is the only implementation given under
        // IDataSourcePropertyHandler here.
        builder.Services.AddScoped<IDataSourcePropertyHandler, FooterDataSourcePropertyHandler>();
        // Registered by its own type, so it is resolved only when DataSourcePropertyHandler is
        // asked for directly, not through IDataSourcePropertyHandler.
        builder.Services.AddScoped<DataSourcePropertyHandler>();
    }

    #endregion Public Methods
}
