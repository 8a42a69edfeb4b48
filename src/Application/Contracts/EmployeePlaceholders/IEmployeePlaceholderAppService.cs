/*
 * Application service contract for employee placeholders, exposing the same operations as the
 * domain manager but in DTO form. It covers list queries filtered by company and by permission or
 * employee applicability rules, single lookups by employee id, by employee code, or by company and
 * code, creation of the aggregate and of a details record, flag updates on details, and flattened
 * views. The publisher service uses only the create, details read, details create and deactivate
 * operations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders
{
    public interface IEmployeePlaceholderAppService : IApplicationService
    {
        Task<List<EmployeePlaceholderDto>> FilterByApplicableForPermissionAsync(Guid companyId,
            ApplicablesForPermission applicable);

        Task<List<EmployeePlaceholderDto>> FilterByApplicableForEmployeeAsync(Guid companyId,
            ApplicableForEmployee applicable);

        Task<List<EmployeePlaceholderDto>> GetEmployeePlaceholderListAsync(Guid companyId);

        /// <summary>
        /// The three overloads differ only by key: employee id, employee code alone, or company
        /// plus code.
        /// </summary>
        Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(Guid employeeId);

        Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(string employeeCode);

        Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(Guid companyId, string employeeCode);

        /// <summary>
        /// Takes an isConsumer flag that the domain manager's create method does not have.
        /// </summary>
        Task<EmployeePlaceholderDto> CreateEmployeePlaceholderAsync(EmployeePlaceholderDto dto,
            bool isConsumer);

        Task<PlaceholdersDetailsDto> GetPlaceholderDetailsAsync(Guid employeeId);

        Task<PlaceholdersDetailsDto> CreatePlaceholderDetailsAsync(Guid empId,
            PlaceholdersDetailsDto placeholderDetails);

        /// <summary>
        /// Both flag updates identify the record by employee id plus a details or placeholder id
        /// and report the outcome as a bool.
        /// </summary>
        Task<bool> UpdatePlaceholderDetailsAsInActiveAsync(Guid empId, Guid placeholderId);

        Task<bool> UpdatePlaceholderDetailsAsPublishedAsync(Guid empId, Guid detailsId);

        Task<List<EmployeePlaceholderFlattenedDto>> GetApplicableEmployeeBasicsList(Guid companyId,
            ApplicableForEmployee applicable);

        /// <summary>
        /// Returns only the matching employee ids, against the full flattened rows from
        /// GetApplicableEmployeeBasicsList for the same filter.
        /// </summary>
        Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId, ApplicableForEmployee applicable);

        /// <summary>
        /// Limits the flattened rows to the given employee ids within one company.
        /// </summary>
        Task<List<EmployeePlaceholderFlattenedDto>> GetFlattenedListAsync(Guid companyId,
            ICollection<Guid> employeeIds);
    }
}
