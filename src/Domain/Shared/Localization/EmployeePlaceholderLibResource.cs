/*
 * Marker type with no members that names the EmployeePlaceholderLib localization resource.
 */
using Volo.Abp.Localization;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Localization;

[LocalizationResourceName("EmployeePlaceholderLib")]
public class EmployeePlaceholderLibResource
{

}
