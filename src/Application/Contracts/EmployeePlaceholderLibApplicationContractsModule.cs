/*
 * ABP module for the application contracts layer that declares dependencies on the shared domain,
 * DDD application contracts and authorization modules, with no setup of its own.
 */
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared;
using Volo.Abp.Application;
using Volo.Abp.Authorization;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;
using Volo.Abp.VirtualFileSystem;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts
{
    [DependsOn(
    typeof(EmployeePlaceholderLibDomainSharedModule),
    typeof(AbpDddApplicationContractsModule),
    typeof(AbpAuthorizationModule)
    )]
    public class EmployeePlaceholderLibApplicationContractsModule : AbpModule
    {
    }
}
