/*
 * Sets up the shared domain layer. It embeds this assembly's files into ABP's virtual file system,
 * registers the EmployeePlaceholderLib localization resource with English as its default culture,
 * and maps exception codes in the ZENVELIX namespace to that resource.
 */
using Volo.Abp.Localization;
using Volo.Abp.Localization.ExceptionHandling;
using Volo.Abp.Modularity;
using Volo.Abp.Validation;
using Volo.Abp.Validation.Localization;
using Volo.Abp.VirtualFileSystem;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Localization;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.Shared;

[DependsOn(
    typeof(AbpValidationModule)
)]
public class EmployeePlaceholderLibDomainSharedModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpVirtualFileSystemOptions>(options =>
        {
            options.FileSets.AddEmbedded<EmployeePlaceholderLibDomainSharedModule>();
        });

        Configure<AbpLocalizationOptions>(options =>
        {
            // Keys missing from this resource fall back to AbpValidationResource.
            options.Resources
                .Add<EmployeePlaceholderLibResource>("en")
                .AddBaseTypes(typeof(AbpValidationResource));
        });

        Configure<AbpExceptionLocalizationOptions>(options =>
        {
            // Exception codes prefixed ZENVELIX take their messages from this resource.
            options.MapCodeNamespace("ZENVELIX", typeof(EmployeePlaceholderLibResource));
        });
    }
}
