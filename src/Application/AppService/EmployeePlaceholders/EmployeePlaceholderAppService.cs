/*
 * Application-layer facade over the employee placeholder manager: each public method forwards its
 * arguments to IEmployeePlaceholderManager and converts the returned domain entities to DTOs, so
 * callers never handle EmployeePlaceholder or PlaceholdersDetails directly. Most conversions use
 * the inherited ObjectMapper, backed by ApplicationAutoMapperProfile, while the flattened lists go
 * through a privately built AutoMapper instance. Writes run the other way: GetPlaceholder and
 * CreatePlaceholderDetailsAsync rebuild domain entities from DTOs through their constructors. The
 * isConsumer flag decides whether detail ids are kept or regenerated. The create and update
 * message consumers call into this service.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.AppService.EmployeePlaceholders
{
    public class EmployeePlaceholderAppService : BaseEmployeePlaceholderAppService, IEmployeePlaceholderAppService
    {
        /// <summary>
        /// Sole dependency; every query and write is delegated to it, so any filtering or lookup
        /// logic belongs to the manager rather than to this class.
        /// </summary>
        private readonly IEmployeePlaceholderManager _manager;
        public EmployeePlaceholderAppService(IEmployeePlaceholderManager manager)
        {
            _manager = manager;
        }
        public async Task<List<EmployeePlaceholderDto>> FilterByApplicableForPermissionAsync(Guid companyId,
            ApplicablesForPermission applicable)
        {
            var result = await _manager.FilterByApplicableForPermissionAsync(companyId, applicable);
            return ObjectMapper.Map<List<EmployeePlaceholder>, List<EmployeePlaceholderDto>>(result);
        }
        public async Task<List<EmployeePlaceholderDto>> FilterByApplicableForEmployeeAsync(Guid companyId,
            ApplicableForEmployee applicable)
        {
            var result = await _manager.FilterByApplicableForEmployeeAsync(companyId, applicable);
            return ObjectMapper.Map<List<EmployeePlaceholder>, List<EmployeePlaceholderDto>>(result);
        }
        public async Task<List<EmployeePlaceholderDto>> GetEmployeePlaceholderListAsync(Guid companyId)
        {
            var entityList = await _manager.GetEmployeePlaceholderListAsync(companyId);
            return ObjectMapper.Map<List<EmployeePlaceholder>, List<EmployeePlaceholderDto>>(entityList);
        }
        public async Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(Guid employeeId)
        {
            var entity = await _manager.GetEmployeePlaceholderAsync(employeeId);
            return ObjectMapper.Map<EmployeePlaceholder, EmployeePlaceholderDto>(entity);
        }

        /// <summary>
        /// Looks up by employee code alone, unlike the next overload, which also passes the company
        /// id to the manager.
        /// </summary>
        public async Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(string employeeCode)
        {
            var entity = await _manager.GetEmployeePlaceholderAsync(employeeCode);
            return ObjectMapper.Map<EmployeePlaceholder, EmployeePlaceholderDto>(entity);
        }

        public async Task<EmployeePlaceholderDto> GetEmployeePlaceholderAsync(Guid companyId, string employeeCode)
        {
            var entity = await _manager.GetEmployeePlaceholderAsync(companyId, employeeCode);
            return ObjectMapper.Map<EmployeePlaceholder, EmployeePlaceholderDto>(entity);
        }

        /// <summary>
        /// GetPlaceholder runs first, so the isConsumer flag fixes the detail ids before the
        /// manager sees the entity. The returned DTO is mapped from what the manager returns, not
        /// from the input.
        /// </summary>
        public async Task<EmployeePlaceholderDto> CreateEmployeePlaceholderAsync(EmployeePlaceholderDto dto, bool isConsumer)
        {
            var placeholder = GetPlaceholder(dto, isConsumer);
            var result = await _manager.CreateEmployeePlaceholderAsync(placeholder);
            return ObjectMapper.Map<EmployeePlaceholder, EmployeePlaceholderDto>(result);
        }

        public async Task<PlaceholdersDetailsDto> GetPlaceholderDetailsAsync(Guid employeeId)
        {
            var entity = await _manager.GetPlaceholderDetailsAsync(employeeId);
            return ObjectMapper.Map<PlaceholdersDetails, PlaceholdersDetailsDto>(entity);
        }
        public async Task<PlaceholdersDetailsDto> CreatePlaceholderDetailsAsync(Guid empId,
            PlaceholdersDetailsDto dto)
        {
            // A fresh Guid is generated for the details record, so any Id on dto is dropped. Every
            // other field is copied from dto in constructor order.
            var entity = new PlaceholdersDetails(GuidGenerator.Create(), dto.EmployeeId, dto.EmployeeCode, dto.EmployeeName,
                dto.CompanyId, dto.CompanyNames, dto.IsActive, dto.IsPublished, dto.Type, dto.OfficialEmail,
                dto.Nationality, dto.DateOfBirth, dto.Gender, dto.MaritalStatus, dto.DateOfJoining, dto.DateOfConfirmation,
                dto.Unit, dto.Department, dto.WorkLocation, dto.Designation, dto.Level, dto.CostCenter,
                dto.PrimaryTeam, dto.AdditionalTeam, dto.ReportingTo, dto.HrPartner, dto.EmploymentType,
                dto.Separation, dto.WorkContract, dto.ChangeTracker, dto.EmployeeStatus);
            // The manager receives empId alongside an entity that carries dto.EmployeeId; the
            // update consumer passes the same value for both.
            var result = await _manager.CreatePlaceholderDetailsAsync(empId, entity);
            return ObjectMapper.Map<PlaceholdersDetails, PlaceholdersDetailsDto>(result);
        }

        public async Task<bool> UpdatePlaceholderDetailsAsInActiveAsync(Guid empId, Guid placeholderId)
        {
            return await _manager.UpdatePlaceholderDetailsAsInActiveAsync(empId, placeholderId);
        }
        public async Task<bool> UpdatePlaceholderDetailsAsPublishedAsync(Guid empId, Guid detailsId)
        {
            return await _manager.UpdatePlaceholderDetailsAsPublishedAsync(empId, detailsId);
        }

        public async Task<List<EmployeePlaceholderFlattenedDto>> GetApplicableEmployeeBasicsList(Guid companyId,
            ApplicableForEmployee applicable)
        {
            var result = await _manager.GetApplicableEmployeeBasicsList(companyId, applicable);
            // Flattened rows bypass ObjectMapper and are converted by CustomMapper.
            return CustomMapper(result);
        }
        public async Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId,
            ApplicableForEmployee applicableData)
        {
            return await _manager.GetApplicableEmployeeIdsList(companyId, applicableData);
        }

        public async Task<List<EmployeePlaceholderFlattenedDto>> GetFlattenedListAsync(Guid companyId, ICollection<Guid> employeeIds)
        {
            var result = await _manager.GetFlattenedListAsync(companyId, employeeIds);
            return CustomMapper(result);
        }

        /// <summary>
        /// Rebuilds the domain aggregate from a DTO. With isConsumer true, every detail gets a
        /// newly generated Guid; with false, each keeps the Id it arrived with. For example,
        /// details with ids A and B come out as A and B when false, and as two fresh ids when true.
        /// The parent's TenantId, Id, CompanyId and EmployeeCode are copied unchanged either way.
        /// An empty PlaceholdersDetails collection yields an aggregate with no details; a null one
        /// throws when the foreach starts.
        /// </summary>
        public EmployeePlaceholder GetPlaceholder(EmployeePlaceholderDto employeeDto, bool isConsumer)
        {
            var subDetails = new List<PlaceholdersDetails>();
            foreach (var details in employeeDto.PlaceholdersDetails)
            {
                var id = Guid.Empty;
                if(isConsumer)
                {
                    id = GuidGenerator.Create();
                }
                else
                {
                    id = details.Id;
                }
                var subDetail = new PlaceholdersDetails(id, details.EmployeeId, details.EmployeeCode, details.EmployeeName,
                details.CompanyId, details.CompanyNames, details.IsActive, details.IsPublished, details.Type, details.OfficialEmail,
                details.Nationality, details.DateOfBirth, details.Gender, details.MaritalStatus, details.DateOfJoining, details.DateOfConfirmation,
                details.Unit, details.Department, details.WorkLocation, details.Designation, details.Level, details.CostCenter,
                details.PrimaryTeam, details.AdditionalTeam, details.ReportingTo, details.HrPartner, details.EmploymentType,
                details.Separation, details.WorkContract, details.ChangeTracker, details.EmployeeStatus);
                subDetails.Add(subDetail);
            }
            return new EmployeePlaceholder(employeeDto.TenantId, employeeDto.Id, employeeDto.CompanyId,
                employeeDto.EmployeeCode, subDetails);
        }
        /// <summary>
        /// Builds a new MapperConfiguration on every call, so this mapping depends on neither
        /// ApplicationAutoMapperProfile nor the inherited ObjectMapper. ReverseMap registers both
        /// directions, but only flattened entity to DTO is used here.
        /// </summary>
        private static List<EmployeePlaceholderFlattenedDto> CustomMapper(List<EmployeePlaceholderFlattened> employeePlaceholderFlatteneds)
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<EmployeePlaceholderFlattenedDto, EmployeePlaceholderFlattened>()
                .ReverseMap();
            });

            IMapper mapper = new Mapper(config);
            return mapper.Map<List<EmployeePlaceholderFlattenedDto>>(employeePlaceholderFlatteneds);
        }
    }
}
