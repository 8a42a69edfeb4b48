/*
 * Base for this library's application services; it ties their object mapping to the AutoMapper
 * setup registered by the library's application module.
 */
using Volo.Abp.Application.Services;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application;

public class BaseEmployeePlaceholderAppService : ApplicationService
{
    public BaseEmployeePlaceholderAppService()
    {
        ObjectMapperContext = typeof(EmployeePlaceholderLibApplicationModule);
    }
}
