/*
 * HTTP API module. Before services are configured, it adds this assembly as an MVC application
 * part so its controllers are discovered. It then extends the EmployeePlaceholderLib localization
 * resource with ABP's UI texts.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;

using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Localization;
using Localization.Resources.AbpUi;

namespace ZENVELIX.Common.Placeholders.Employee.HttpApi;

public class EmployeePlaceholderLibHttpApiModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        PreConfigure<IMvcBuilder>(mvcbuilder =>
        {
            // The IfNotExists variant avoids adding the assembly a second time.
            mvcbuilder.AddApplicationPartIfNotExists(typeof(EmployeePlaceholderLibHttpApiModule).Assembly);
        });
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpLocalizationOptions>(options =>
        {
            // Get looks up an existing registration rather than adding one, so the resource must
            // already be registered, as the shared domain module does.
            options.Resources.Get<EmployeePlaceholderLibResource>()
            .AddBaseTypes(typeof(AbpUiResource));
        });
    }
}
