/*
 * Abstract base that makes derived ABP controllers localize their messages with
 * EmployeePlaceholderLibResource. It defines no actions.
 */
using Volo.Abp.AspNetCore.Mvc;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Localization;

namespace ZENVELIX.Common.Placeholders.Employee.HttpApi;

public abstract class EmployeePlaceholderLibController : AbpControllerBase
{
    protected EmployeePlaceholderLibController()
    {
        LocalizationResource = typeof(EmployeePlaceholderLibResource);
    }
}
