/*
 * Name constants for this module; the remote service name and module name hold the same string.
 */
namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts
{
    public class EmployeePlaceholderLibConsts
    {
        public const string RemoteServiceName = "EmployeePlaceholderLib";

        public const string ModuleName = "EmployeePlaceholderLib";
    }
}
