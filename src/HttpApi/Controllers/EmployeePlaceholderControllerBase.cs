/*
 * Generic base for HTTP controllers that serve read-only employee placeholder queries. Each action
 * awaits the matching IEmployeePlaceholderAppService call and returns its DTOs unchanged. The type
 * argument T only selects the localization resource. No route prefix is declared here.
 */
using Microsoft.AspNetCore.Mvc;
using Volo.Abp.AspNetCore.Mvc;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.HttpApi.Controllers
{
    public abstract class EmployeePlaceholderControllerBase<T> : AbpControllerBase
    {
        private readonly IEmployeePlaceholderAppService _appService;

        /// <summary>
        /// Chains to the protected constructor, so LocalizationResource is set before the service
        /// is stored.
        /// </summary>
        public EmployeePlaceholderControllerBase(IEmployeePlaceholderAppService appService) : this()
        {
            _appService = appService;
        }

        /// <summary>
        /// This constructor alone leaves _appService null, so derived controllers must chain to the
        /// public one or every action throws.
        /// </summary>
        protected EmployeePlaceholderControllerBase()
        {
            LocalizationResource = typeof(T);
        }

        /// <summary>
        /// Only this route is the bare id. The other routes add a fixed suffix segment after the
        /// first id.
        /// </summary>
        [HttpGet("{companyId}")]
        public async Task<List<EmployeePlaceholderDto>> GetEmployeePlaceholderList(Guid companyId)
        {
            return await _appService.GetEmployeePlaceholderListAsync(companyId);
        }

        /// <summary>
        /// This overload and the next share the action name. Their different route suffixes, not
        /// their parameter types, tell them apart.
        /// </summary>
        [HttpGet("{employeeId}/getemployeeplaceholder")]
        public async Task<EmployeePlaceholderDto> GetEmployeePlaceholder(Guid employeeId)
        {
            return await _appService.GetEmployeePlaceholderAsync(employeeId);
        }

        [HttpGet("{employeeCode}/getemployeeplaceholderbycode")]
        public async Task<EmployeePlaceholderDto> GetEmployeePlaceholder(string employeeCode)
        {
            return await _appService.GetEmployeePlaceholderAsync(employeeCode);
        }

        /// <summary>
        /// The nullable return type lets the service report missing details as null.
        /// </summary>
        [HttpGet("{employeeId}/getplaceholderdetails")]
        public async Task<PlaceholdersDetailsDto?> GetPlaceholderDetails(Guid employeeId)
        {
            return await _appService.GetPlaceholderDetailsAsync(employeeId);
        }

        [HttpGet("{companyId}/getapplicablemployeebasicslist")]
        public async Task<List<EmployeePlaceholderFlattenedDto>> GetApplicableEmployeeBasicsList(Guid companyId, ApplicableForEmployee applicable)
        {
            return await _appService.GetApplicableEmployeeBasicsList(companyId, applicable);
        }

        /// <summary>
        /// Returns the same selection as the basics list, but as ids only.
        /// </summary>
        [HttpGet("{companyId}/getapplicableemployeeidslist")]
        public async Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId, ApplicableForEmployee applicable)
        {
            return await _appService.GetApplicableEmployeeIdsList(companyId, applicable);
        }

        /// <summary>
        /// Rows are limited to the given employeeIds within the company.
        /// </summary>
        [HttpGet("{companyId}/getflattenedlistasync")]
        public async Task<List<EmployeePlaceholderFlattenedDto>> GetFlattenedListAsync(Guid companyId, ICollection<Guid> employeeIds)
        {
            return await _appService.GetFlattenedListAsync(companyId, employeeIds);
        }
    }
}
