/*
 * Records one EmployeePlaceholderActionsEnum value for each of eight PlaceholdersDetails fields.
 * Fields such as DateOfBirth or the teams have no change marker.
 */
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Enums;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.Shared;

public class EmployeePlaceholderChangeTracker
{
    /// <summary>
    /// An unset member holds the enum's default value.
    /// </summary>
    public EmployeePlaceholderActionsEnum OfficialEmail { get; set; }

    public EmployeePlaceholderActionsEnum Department { get; set; }

    public EmployeePlaceholderActionsEnum WorkLocation { get; set; }

    public EmployeePlaceholderActionsEnum Designation { get; set; }

    public EmployeePlaceholderActionsEnum Level { get; set; }

    public EmployeePlaceholderActionsEnum CostCenter { get; set; }

    public EmployeePlaceholderActionsEnum Unit { get; set; }

    public EmployeePlaceholderActionsEnum EmployeeStatus { get; set; }
}
