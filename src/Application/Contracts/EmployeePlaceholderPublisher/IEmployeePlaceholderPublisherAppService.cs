/*
 * Contract for creating or updating an employee placeholder and then publishing an event for the
 * result.
 */
using System;
using System.Threading.Tasks;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholderPublisher
{
    public interface IEmployeePlaceholderPublisherAppService
    {
        /// <summary>
        /// Declared non-nullable here, while the implementation accepts null and throws for it.
        /// </summary>
        Task CreateEmployeePlaceholderAndPublish(EmployeePlaceholderDto input);
        Task UpdateEmployeePlaceholderAndPublish(Guid empId, PlaceholdersDetailsDto input);
    }
}
