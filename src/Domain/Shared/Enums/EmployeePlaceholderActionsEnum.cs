/*
 * Action states for a placeholder change, with explicit integer values from 0 to 5.
 */
namespace ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Enums
{
    public enum EmployeePlaceholderActionsEnum
    {
        NotChanged = 0,
        Changed = 1,
        ActionTaken = 2,
        Update = 3,
        Deleted = 4,
        StaticUpdate = 5
    }
}
