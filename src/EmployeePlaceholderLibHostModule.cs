/*
 * Host module that pulls in the application, Autofac and MongoDB modules and sets the default
 * unit-of-work options for everything it hosts.
 */
using Volo.Abp.Autofac;
using Volo.Abp.Modularity;
using Volo.Abp.Uow;
using ZENVELIX.Common.Placeholders.Employee.Application;
using ZENVELIX.Common.Placeholders.Employee.MongoDB;

namespace ZENVELIX.Common.Placeholders.Employee;

[DependsOn(
    typeof(EmployeePlaceholderLibApplicationModule),
    typeof(AbpAutofacModule),
    typeof(EmployeePlaceholderLibMongoDbModule)
)]
public class EmployeePlaceholderLibHostModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpUnitOfWorkDefaultOptions>(options =>
            {
                // Default units of work open no database transaction, so writes inside one unit
                // are not rolled back together if it fails.
                options.TransactionBehavior = UnitOfWorkTransactionBehavior.Disabled;
            }
         );
    }
}
