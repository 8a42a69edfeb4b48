/*
 * Domain module that configures nothing and depends only on ABP's DDD domain module.
 */
using Volo.Abp.Domain;
using Volo.Abp.Modularity;

namespace ZENVELIX.Common.Placeholders.Employee.Domain;

[DependsOn(
        typeof(AbpDddDomainModule)
)]
public class EmployeePlaceholderLibDomainModule : AbpModule
{

}
