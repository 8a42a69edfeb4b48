/*
 * Domain service that serves employee placeholder reads and writes by passing every call and its
 * arguments unchanged to IEmployeePlaceholderRepository. It adds no validation, caching or
 * mapping, so the repository alone decides what happens on missing records, empty collections or
 * failures.
 */
using Volo.Abp.Domain.Services;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;
public class EmployeePlaceholderManager : DomainService, IEmployeePlaceholderManager
{
    private readonly IEmployeePlaceholderRepository _repository;

    public EmployeePlaceholderManager(IEmployeePlaceholderRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Both filter methods also receive companyId. The criteria type differs between them:
    /// ApplicablesForPermission here and ApplicableForEmployee below.
    /// </summary>
    public async Task<List<EmployeePlaceholder>> FilterByApplicableForPermissionAsync(Guid companyId, ApplicablesForPermission applicable)
    {
        return await _repository.FilterByApplicableForPermissionAsync(companyId, applicable);
    }

    public async Task<List<EmployeePlaceholder>> FilterByApplicableForEmployeeAsync(Guid companyId, ApplicableForEmployee applicable)
    {
        return await _repository.FilterByApplicableForEmployeeAsync(companyId, applicable);
    }

    /// <summary>
    /// Returns every placeholder the repository finds for the company.
    /// </summary>
    public async Task<List<EmployeePlaceholder>> GetEmployeePlaceholderListAsync(Guid companyId)
    {
        return await _repository.GetEmployeePlaceholderListAsync(companyId);
    }

    /// <summary>
    /// Three overloads look up one placeholder: by employee id, by employee code alone, or by
    /// company and code. The code-only overload passes no company id.
    /// </summary>
    public async Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(Guid employeeId)
    {
        return await _repository.GetEmployeePlaceholderAsync(employeeId);
    }

    public async Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(string employeeCode)
    {
        return await _repository.GetEmployeePlaceholderAsync(employeeCode);
    }

    public async Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(Guid companyId, string employeeCode)
    {
        return await _repository.GetEmployeePlaceholderAsync(companyId, employeeCode);
    }

    /// <summary>
    /// Returns the entity as the repository hands it back after creation, not necessarily the same
    /// instance that was passed in.
    /// </summary>
    public async Task<EmployeePlaceholder> CreateEmployeePlaceholderAsync(EmployeePlaceholder employeePlaceholder)
    {
        return await _repository.CreateEmployeePlaceholderAsync(employeePlaceholder);
    }

    /// <summary>
    /// Returns one PlaceholdersDetails for the employee. If several exist, the repository decides
    /// which one is returned.
    /// </summary>
    public async Task<PlaceholdersDetails> GetPlaceholderDetailsAsync(Guid employeeId)
    {
        return await _repository.GetPlaceholderDetailsAsync(employeeId);
    }

    /// <summary>
    /// Adds a details record under the employee identified by employeeId.
    /// </summary>
    public async Task<PlaceholdersDetails> CreatePlaceholderDetailsAsync(Guid employeeId, PlaceholdersDetails placeholderDetails)
    {
        return await _repository.CreatePlaceholderDetailsAsync(employeeId, placeholderDetails);
    }

    /// <summary>
    /// Both status updates take the employee id plus a details id and return the repository's bool
    /// result unchanged.
    /// </summary>
    public async Task<bool> UpdatePlaceholderDetailsAsInActiveAsync(Guid empId, Guid placeholderId)
    {
        return await _repository.UpdatePlaceholderDetailsAsInActiveAsync(empId, placeholderId);
    }

    public async Task<bool> UpdatePlaceholderDetailsAsPublishedAsync(Guid empId, Guid detailsId)
    {
        return await _repository.UpdatePlaceholderDetailsAsPublishedAsync(empId, detailsId);
    }

    public async Task<List<EmployeePlaceholderFlattened>> GetApplicableEmployeeBasicsList(Guid companyId, ApplicableForEmployee applicable)
    {
        return await _repository.GetApplicableEmployeeBasicsList(companyId, applicable);
    }

    /// <summary>
    /// Uses the same ApplicableForEmployee filter as GetApplicableEmployeeBasicsList, but returns
    /// only ids instead of flattened rows.
    /// </summary>
    public async Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId, ApplicableForEmployee applicableData)
    {
        return await _repository.GetApplicableEmployeeIdsList(companyId, applicableData);
    }

    /// <summary>
    /// Builds flattened rows for an explicit set of employee ids within the company.
    /// </summary>
    public async Task<List<EmployeePlaceholderFlattened>> GetFlattenedListAsync(Guid companyId, ICollection<Guid> employeeIds)
    {
        return await _repository.GetFlattenedListAsync(companyId, employeeIds);
    }
}
