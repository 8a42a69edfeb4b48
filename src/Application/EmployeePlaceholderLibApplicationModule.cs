/*
 * Application layer module. Once its listed ABP dependencies are loaded, it registers an
 * AutoMapper-backed object mapper keyed to this module and adds the mapping profiles found in this
 * module's assembly.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts;
using ZENVELIX.Common.Placeholders.Employee.Domain;

namespace ZENVELIX.Common.Placeholders.Employee.Application;

[DependsOn(
    typeof(AbpAutoMapperModule),
    typeof(EmployeePlaceholderLibDomainModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpDddApplicationContractsModule)
)]
public class EmployeePlaceholderLibApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<EmployeePlaceholderLibApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // With validate set to false, AutoMapper configuration validation is skipped, so
            // unmapped destination members in these profiles are not reported at startup.
            options.AddMaps<EmployeePlaceholderLibApplicationModule>(validate: false);
        });
    }
}
