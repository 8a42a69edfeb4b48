/*
 * Supplies the two ABP startup modules the program chooses between and the controller that the
 * serving side maps. ServeModule loads the library's host and HTTP API modules, registers a
 * consumer bus from the RabbitMq settings and adds MVC controllers. PublishModule loads the host
 * module alone and registers a publisher bus.
 */
using MassTransit;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp.Modularity;
using ZENVELIX.Common.Placeholders.Employee;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Localization;
using ZENVELIX.Common.Placeholders.Employee.HttpApi;
using ZENVELIX.Common.Placeholders.Employee.HttpApi.Controllers;

namespace Example;

/// <summary>A consumer service: stores the placeholders it receives and serves them over HTTP.</summary>
[DependsOn(
    typeof(EmployeePlaceholderLibHostModule),
    typeof(EmployeePlaceholderLibHttpApiModule)
)]
public class ServeModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var configuration = context.Services.GetConfiguration();
        context.RegisterEmployeePlaceholderConsumerBus(configuration["RabbitMq:Host"],
            configuration["RabbitMq:CreateEndpoint"], configuration["RabbitMq:UpdateEndpoint"]);
        context.Services.AddMassTransit(x => x.UsingInMemory());
        // The builder from AddControllers is handed to each PreConfigure<IMvcBuilder> action that
        // modules queued in PreConfigureServices, and all of those ran before this
        // ConfigureServices.
        context.Services.ExecutePreConfiguredActions(context.Services.AddControllers());
    }
}

/// <summary>The employee service: stores placeholders in its own database and publishes them.</summary>
[DependsOn(typeof(EmployeePlaceholderLibHostModule))]
public class PublishModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.RegisterEmployeePlaceholderPublisherBus(context.Services.GetConfiguration()["RabbitMq:Host"]);
        // StartAsync then waits for the bus, so the program's publish, which follows StartAsync
        // directly, never runs on a bus that is still starting.
        context.Services.Configure<MassTransitHostOptions>(options => options.WaitUntilStarted = true);
    }
}

[Route("api/employee-placeholders")]
public class EmployeePlaceholderController : EmployeePlaceholderControllerBase<EmployeePlaceholderLibResource>
{
    public EmployeePlaceholderController(IEmployeePlaceholderAppService appService) : base(appService)
    {
    }
}
