/*
 * Registers the employee placeholder MongoDB context once the ABP MongoDB and domain modules are
 * configured.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.MongoDB;
using Volo.Abp.Modularity;
using ZENVELIX.Common.Placeholders.Employee.Domain;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB;

[DependsOn(
    typeof(AbpMongoDbModule),
    typeof(EmployeePlaceholderLibDomainModule) 
    )]
public class EmployeePlaceholderLibMongoDbModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddMongoDbContext<ZWMongoDbContext>(options =>
        {
            // Passing true creates default repositories for every entity in the context, not only
            // aggregate roots.
            options.AddDefaultRepositories(true);
        });
    }
}
