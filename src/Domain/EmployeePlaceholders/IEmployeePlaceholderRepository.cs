/*
 * Repository contract for employee placeholders keyed by Guid. Through IRepository it inherits the
 * generic ABP query and persistence methods, and it adds the same custom operations the domain
 * manager exposes: filtered lists by company and applicability rule, lookups by employee id, code
 * or company plus code, creation of the aggregate and of details records, flag updates on details,
 * and flattened queries. The signatures match the manager's one for one, so a change to one
 * usually needs the same change in the other.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders
{
    public interface IEmployeePlaceholderRepository : IRepository<EmployeePlaceholder, Guid>
    {
        Task<List<EmployeePlaceholder>> FilterByApplicableForPermissionAsync(Guid companyId,
            ApplicablesForPermission applicable);

        Task<List<EmployeePlaceholder>> FilterByApplicableForEmployeeAsync(Guid companyId,
            ApplicableForEmployee applicable);

        Task<List<EmployeePlaceholder>> GetEmployeePlaceholderListAsync(Guid companyId);
        Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(Guid employeeId);
        Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(string employeeCode);
        Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(Guid companyId, string employeeCode);

        Task<EmployeePlaceholder> CreateEmployeePlaceholderAsync(EmployeePlaceholder employeePlaceholder);
        Task<PlaceholdersDetails> GetPlaceholderDetailsAsync(Guid employeeId);
        /// <summary>
        /// Details records are created and updated through the aggregate's repository, with no
        /// repository of their own.
        /// </summary>
        Task<PlaceholdersDetails> CreatePlaceholderDetailsAsync(Guid empId, PlaceholdersDetails placeholderDetails);
        Task<bool> UpdatePlaceholderDetailsAsInActiveAsync(Guid empId, Guid placeholderId);
        Task<bool> UpdatePlaceholderDetailsAsPublishedAsync(Guid empId, Guid detailsId);

        Task<List<EmployeePlaceholderFlattened>> GetApplicableEmployeeBasicsList(Guid companyId,
            ApplicableForEmployee applicable);

        Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId, ApplicableForEmployee applicable);

        Task<List<EmployeePlaceholderFlattened>> GetFlattenedListAsync(Guid companyId,
            ICollection<Guid> employeeIds);
    }
}
