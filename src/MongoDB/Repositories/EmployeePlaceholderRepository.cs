/*
 * Reads and writes EmployeePlaceholder documents in a MongoDB collection through the ABP
 * MongoDbRepository base, scoping most queries to the current tenant. Each document carries a
 * PlaceholdersDetails array, and the methods treat the detail with IsActive set as the one to
 * read, filter on or flatten. The applicability queries build a list of filter definitions from an
 * ApplicableForEmployee or ApplicablesForPermission object, add exclusion filters when an
 * Exception is given, and AND them all into one Find. Detail entries are appended with
 * CreatePlaceholderDetailsAsync and later flagged inactive or published by their Id through the
 * positional array operator.
 */
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.MongoDB;
using Volo.Abp.MongoDB;
using Volo.Abp.Guids;
using Volo.Abp.Uow;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.MongoDB.FilterDefinitions;
using ZENVELIX.Common.Enums.Company;
using ZENVELIX.Common.Enums.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB.Repositories
{
    /// <summary>
    /// Repository for EmployeePlaceholder keyed by Guid; every method gets its collection from the
    /// base class per call rather than holding one in a field.
    /// </summary>
    public class EmployeePlaceholderRepository
        : MongoDbRepository<ZWMongoDbContext, EmployeePlaceholder, Guid>,
            IEmployeePlaceholderRepository
    {
        public EmployeePlaceholderRepository(IMongoDbContextProvider<ZWMongoDbContext> dbContextProvider) : base(dbContextProvider) { }

        /// <summary>
        /// Returns placeholders in the company that pass every permission criterion; each filter in
        /// the list must match because they are combined with And, so any added criterion can only
        /// shrink the result.
        /// </summary>
        public async Task<List<EmployeePlaceholder>> FilterByApplicableForPermissionAsync(Guid companyId, ApplicablesForPermission applicable)
        {
            // The flag is true only when the scope is Units, and it is passed unchanged to both
            // the inclusion and the exclusion company-or-unit filters so the two read the same
            // scope.
            bool companyScope = applicable.Scope == ScopeEnum.Units;
            var collection = await GetCollectionAsync();
            // Builders come from EmployeePlaceholderFilterDefinitionList here, whereas the
            // employee-based methods below use FilterDefinitionList with plural property names
            // such as Genders and Nationalities.
            var filters = new List<FilterDefinition<EmployeePlaceholder>>
            {
                EmployeePlaceholderFilterDefinitionList.TenancyFilter(CurrentTenant.Id),
                EmployeePlaceholderFilterDefinitionList.CompanyFilter(companyId),
                EmployeePlaceholderFilterDefinitionList.IsActiveDetailFilter(true),
                EmployeePlaceholderFilterDefinitionList.GenderFilter(applicable.Gender),
                EmployeePlaceholderFilterDefinitionList.MaritalStatusFilter(applicable.MaritalStatus),
                EmployeePlaceholderFilterDefinitionList.NationalityFilter(applicable.Nationality),
                EmployeePlaceholderFilterDefinitionList.DesignationFilter(applicable.Designations),
                EmployeePlaceholderFilterDefinitionList.CompanyOrUnitFilter(companyScope, applicable.Company, applicable.Units)
            };

            // Exclusions are added only when Exception is set; with a null Exception the query
            // carries just the inclusion filters.
            if( applicable.Exception != null)
            {
                filters.Add(EmployeePlaceholderFilterDefinitionList.NotInNationalityFilter(applicable.Exception.Nationality));
                filters.Add(EmployeePlaceholderFilterDefinitionList.NotInDesignationFilter(applicable.Exception.Designations));
                filters.Add(EmployeePlaceholderFilterDefinitionList.NotInCompanyOrUnitFilter(companyScope, applicable.Exception.Company, applicable.Exception.Units));
            }

            // And over the whole list makes a document match only if every inclusion filter and
            // every NotIn filter matches it.
            var combinedFilter = Builders<EmployeePlaceholder>.Filter.And(filters);
            return await collection.Find(combinedFilter).ToListAsync();
        }

        /// <summary>
        /// Same shape as the permission query but driven by an ApplicableForEmployee, with
        /// IsActiveFilter in place of the detail-level active filter.
        /// </summary>
        public async Task<List<EmployeePlaceholder>> FilterByApplicableForEmployeeAsync(Guid companyId, ApplicableForEmployee applicable)
        {
            bool companyScope = applicable.Scope == ScopeEnum.Units;
            var collection = await GetCollectionAsync();
            var filters = new List<FilterDefinition<EmployeePlaceholder>>
            {
                FilterDefinitionList.TenancyFilter(CurrentTenant.Id),
                FilterDefinitionList.CompanyFilter(companyId),
                FilterDefinitionList.IsActiveFilter(true),
                FilterDefinitionList.GenderFilter(applicable.Genders),
                FilterDefinitionList.MaritalStatusFilter(applicable.MaritalStatuses),
                FilterDefinitionList.NationalityFilter(applicable.Nationalities),
                FilterDefinitionList.DesignationFilter(applicable.Designations),
                FilterDefinitionList.CompanyOrUnitFilter(companyScope, applicable.Company, applicable.Units)
            };

            if (applicable.Exception != null)
            {
                filters.Add(FilterDefinitionList.NotInNationalityFilter(applicable.Exception.Nationalities));
                filters.Add(FilterDefinitionList.NotInDesignationFilter(applicable.Exception.Designations));
                filters.Add(FilterDefinitionList.NotInCompanyOrUnitFilter(companyScope, applicable.Exception.Company, applicable.Exception.Units));
            }

            var combinedFilter = Builders<EmployeePlaceholder>.Filter.And(filters);
            return await collection.Find(combinedFilter).ToListAsync();
        }

        /// <summary>
        /// Runs as a LINQ query translated by the driver; ToList executes it synchronously after
        /// the awaited collection fetch. Documents flagged IsDeleted are left out explicitly.
        /// </summary>
        public async Task<List<EmployeePlaceholder>> GetEmployeePlaceholderListAsync(Guid companyId)
        {
            return (await GetCollectionAsync()).AsQueryable().Where(e => e.TenantId == CurrentTenant.Id && e.CompanyId == companyId && e.IsDeleted == false).ToList();
        }

        /// <summary>
        /// Matches by document Id and requires at least one detail whose IsActive is true, so a
        /// placeholder with no active detail returns null even though it exists. No tenant
        /// condition is applied here.
        /// </summary>
        public async Task<EmployeePlaceholder> GetEmployeePlaceholderAsync(Guid employeeId)
        {
            IMongoCollection<EmployeePlaceholder> collection = await GetCollectionAsync();
            FilterDefinition<EmployeePlaceholder> filter = Builders<EmployeePlaceholder>.Filter.And(
                Builders<EmployeePlaceholder>.Filter.Eq(e => e.Id, employeeId),
                Builders<EmployeePlaceholder>.Filter.ElemMatch(
                    e => e.PlaceholdersDetails,
                    Builders<PlaceholdersDetails>.Filter.Eq(pd => pd.IsActive, true)
                )
            );
            // FirstOrDefault is the synchronous driver call; it yields null when nothing matches.
            return collection.Find(filter).FirstOrDefault();
        }

        /// <summary>
        /// Looks up by employee code within the current tenant across all companies; null when no
        /// undeleted match exists.
        /// </summary>
        public async Task<EmployeePlaceholder?> GetEmployeePlaceholderAsync(string employeeCode) => (await GetCollectionAsync()).AsQueryable().Where(e => e.TenantId == CurrentTenant.Id && e.EmployeeCode == employeeCode && e.IsDeleted == false).FirstOrDefault();

        /// <summary>
        /// Same lookup as above narrowed to one company; the chained Where calls are combined into
        /// one server-side condition.
        /// </summary>
        public async Task<EmployeePlaceholder?> GetEmployeePlaceholderAsync(Guid companyId, string employeeCode) => (await GetCollectionAsync()).AsQueryable().Where(e => e.TenantId == CurrentTenant.Id).Where(e => e.CompanyId == companyId).Where(e => e.EmployeeCode == employeeCode).Where(e => e.IsDeleted == false).FirstOrDefault();

        /// <summary>
        /// Inserts the document as given and hands back the same instance the caller passed in.
        /// </summary>
        public async Task<EmployeePlaceholder> CreateEmployeePlaceholderAsync(EmployeePlaceholder employeePlaceholder)
        {
            await (await GetCollectionAsync()).InsertOneAsync(employeePlaceholder);
            return employeePlaceholder;
        }

        /// <summary>
        /// Flattens the details of the tenant's document with this Id and returns the first active
        /// one, or null when the document is missing or has no active detail.
        /// </summary>
        public async Task<PlaceholdersDetails?> GetPlaceholderDetailsAsync(Guid employeeId)
        {
            return (await GetCollectionAsync()).AsQueryable().Where(e => e.TenantId == CurrentTenant.Id && e.Id == employeeId).SelectMany(e => e.PlaceholdersDetails).Where(pd => pd.IsActive == true).FirstOrDefault();
        }

        /// <summary>
        /// Appends the detail to the end of the PlaceholdersDetails array with a push; existing
        /// entries, including any still active, are left as they are.
        /// </summary>
        public async Task<PlaceholdersDetails> CreatePlaceholderDetailsAsync(Guid empId, PlaceholdersDetails placeholderDetails)
        {
            var collection = await GetCollectionAsync();
            var filter = Builders<EmployeePlaceholder>.Filter.Eq(plh => plh.Id, empId);
            // UpdateOne without upsert changes nothing when no document has this Id, and the
            // method still returns the argument since the result is not inspected.
            await collection.UpdateOneAsync(filter, Builders<EmployeePlaceholder>.Update.Push(x => x.PlaceholdersDetails, placeholderDetails));
            return placeholderDetails;
        }

        /// <summary>
        /// Clears IsActive on the one detail whose Id equals detailsId inside the given document.
        /// </summary>
        public async Task<bool> UpdatePlaceholderDetailsAsInActiveAsync(Guid empId, Guid detailsId)
        {
            var collection = await GetCollectionAsync();
            // The ElemMatch on the detail Id is what lets the positional operator below know which
            // array element to update.
            FilterDefinition<EmployeePlaceholder> filter = Builders<EmployeePlaceholder>.Filter.And(
                Builders<EmployeePlaceholder>.Filter.Eq(x => x.Id, empId),
                Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails,Builders<PlaceholdersDetails>.Filter.Eq(pl => pl.Id, detailsId))
            );
            // ElementAt(-1) is the driver's form of the positional "$" operator, so only the first
            // array element matched by the ElemMatch is changed, not the last element.
            UpdateResult result = await collection.UpdateOneAsync(filter, Builders<EmployeePlaceholder>.Update.Set(x => x.PlaceholdersDetails.ElementAt(-1).IsActive, false));
            // Success is judged by MatchedCount, so a detail that was already inactive still
            // returns true.
            return result.IsAcknowledged && result.MatchedCount > 0;
        }

        /// <summary>
        /// Sets IsPublished on the matched detail using the same positional update as the
        /// inactivation method.
        /// </summary>
        public async Task<bool> UpdatePlaceholderDetailsAsPublishedAsync(Guid empId, Guid detailsId)
        {
            var collection = await GetCollectionAsync();
            FilterDefinition<EmployeePlaceholder> filter = Builders<EmployeePlaceholder>.Filter.Eq(x => x.Id, empId) &
                Builders<EmployeePlaceholder>.Filter.ElemMatch(pl => pl.PlaceholdersDetails, Builders<PlaceholdersDetails>.Filter.Eq(plh => plh.Id, detailsId)); 
            UpdateResult result = await collection.UpdateOneAsync(filter, Builders<EmployeePlaceholder>.Update.Set(x => x.PlaceholdersDetails.ElementAt(-1).IsPublished, true));
            // Success here uses ModifiedCount, so republishing a detail whose IsPublished is
            // already true returns false, unlike the inactivation method.
            return result.IsAcknowledged && result.ModifiedCount > 0;
        }

        /// <summary>
        /// Returns one flattened row per matching placeholder; a null applicable falls back to
        /// tenant, company and active filters only, with no gender, nationality, designation or
        /// exclusion criteria.
        /// </summary>
        public async Task<List<EmployeePlaceholderFlattened>> GetApplicableEmployeeBasicsList(Guid companyId, ApplicableForEmployee applicable)
        {
            var collection = await GetCollectionAsync();
            FilterDefinition<EmployeePlaceholder> filter;
            if (applicable != null)
            {
                // Unlike the other applicability queries, this branch also appends
                // PlaceholderDetailIsActiveFilter to the inclusion list.
                bool companyScope = applicable.Scope == ScopeEnum.Units;
                var filters = new List<FilterDefinition<EmployeePlaceholder>>
                {
                    FilterDefinitionList.TenancyFilter(CurrentTenant.Id),
                    FilterDefinitionList.CompanyFilter(companyId),
                    FilterDefinitionList.IsActiveFilter(true),
                    FilterDefinitionList.GenderFilter(applicable.Genders),
                    FilterDefinitionList.MaritalStatusFilter(applicable.MaritalStatuses),
                    FilterDefinitionList.NationalityFilter(applicable.Nationalities),
                    FilterDefinitionList.DesignationFilter(applicable.Designations),
                    FilterDefinitionList.CompanyOrUnitFilter(companyScope, applicable.Company, applicable.Units),
                    FilterDefinitionList.PlaceholderDetailIsActiveFilter(true)
                };
                if (applicable.Exception != null)
                {
                    filters.Add(FilterDefinitionList.NotInNationalityFilter(applicable.Exception.Nationalities));
                    filters.Add(FilterDefinitionList.NotInDesignationFilter(applicable.Exception.Designations));
                    filters.Add(FilterDefinitionList.NotInCompanyOrUnitFilter(companyScope, applicable.Exception.Company, applicable.Exception.Units));
                }
                filter = Builders<EmployeePlaceholder>.Filter.And(filters);

            }
            else
            {
                // Fallback for a null applicable; the exclusion block is unreachable in this
                // branch.
                filter = Builders<EmployeePlaceholder>.Filter.And(
                    FilterDefinitionList.TenancyFilter(CurrentTenant.Id),
                    FilterDefinitionList.CompanyFilter(companyId),
                    FilterDefinitionList.IsActiveFilter(true),
                    FilterDefinitionList.PlaceholderDetailIsActiveFilter(true)
                    );
            }                       


            // Documents are loaded whole, and the mapping below runs in memory.
            var employeePlaceholderList = await collection.Find(filter).ToListAsync();
            List<EmployeePlaceholderFlattened> employeePlaceholderFlatteneds = new List<EmployeePlaceholderFlattened>();
            // Each field repeats Where(d => d.IsActive) and takes the first value, so all fields
            // come from the first active detail; with details [inactive A, active B, active C],
            // every value is read from B. When no detail is active, each field gets its type's
            // default.
            employeePlaceholderList.ForEach(x =>
            {
                employeePlaceholderFlatteneds.Add(new EmployeePlaceholderFlattened
                {
                    EmployeeCode = x.EmployeeCode,
                    CompanyId = x.CompanyId,
                    EmployeeName = x.PlaceholdersDetails.Where(d => d.IsActive).Select(m => m.EmployeeName).FirstOrDefault(),
                    DateOfBirth = x.PlaceholdersDetails.Where(d => d.IsActive).Select(t => t.DateOfBirth).FirstOrDefault(),                   
                    Gender = x.PlaceholdersDetails.Where(d => d.IsActive).Select(ep => ep.Gender).FirstOrDefault(),
                    MaritalStatus = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.MaritalStatus).FirstOrDefault(),
                    DateOfJoining = x.PlaceholdersDetails.Where(d => d.IsActive).Select(ep => ep.DateOfJoining).FirstOrDefault(),
                    DateOfConfirmation = x.PlaceholdersDetails.Where(d => d.IsActive).Select(ep => ep.DateOfConfirmation).FirstOrDefault(),
                    Nationality = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.Nationality.Value).FirstOrDefault(),
                    IsActive = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.IsActive).FirstOrDefault(),
                    CompanyName = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.CompanyNames).FirstOrDefault(),
                    EmployeeId = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.EmployeeId).FirstOrDefault(),
                    EmployeePlaceholderId = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.Id).FirstOrDefault()
                });
            });
            return employeePlaceholderFlatteneds;
        }

        /// <summary>
        /// Returns the EmployeeId of each active detail in the placeholders that match; applicable
        /// is dereferenced directly, so unlike the flattened list there is no null fallback.
        /// </summary>
        public async Task<IEnumerable<Guid>> GetApplicableEmployeeIdsList(Guid companyId, ApplicableForEmployee applicable)
        {
            var collection = await GetCollectionAsync();
            bool companyScope = applicable.Scope == ScopeEnum.Units;
            var filters = new List<FilterDefinition<EmployeePlaceholder>>
            {
                FilterDefinitionList.TenancyFilter(CurrentTenant.Id),
                FilterDefinitionList.CompanyFilter(companyId),
                FilterDefinitionList.IsActiveFilter(true),
                FilterDefinitionList.GenderFilter(applicable.Genders),
                FilterDefinitionList.MaritalStatusFilter(applicable.MaritalStatuses),
                FilterDefinitionList.NationalityFilter(applicable.Nationalities),
                FilterDefinitionList.DesignationFilter(applicable.Designations),
                FilterDefinitionList.CompanyOrUnitFilter(companyScope, applicable.Company, applicable.Units),
                FilterDefinitionList.PlaceholderDetailIsActiveFilter(true)
            };
            if (applicable.Exception != null)
            {
                filters.Add(FilterDefinitionList.NotInNationalityFilter(applicable.Exception.Nationalities));
                filters.Add(FilterDefinitionList.NotInDesignationFilter(applicable.Exception.Designations));
                filters.Add(FilterDefinitionList.NotInCompanyOrUnitFilter(companyScope, applicable.Exception.Company, applicable.Exception.Units));
            }
            var filter = Builders<EmployeePlaceholder>.Filter.And(filters);

            // Only these two detail fields are fetched, plus _id which a projection includes
            // unless excluded, keeping the payload small; deserialising into EmployeePlaceholder
            // leaves every other property at its default.
            ProjectionDefinition<EmployeePlaceholder> projection = Builders<EmployeePlaceholder>.Projection
                .Include("PlaceholdersDetails.EmployeeId").Include("PlaceholdersDetails.IsActive");

            // SelectMany emits one Id per active detail, so a placeholder with two active details
            // contributes two Ids; the result is a deferred sequence over the already-loaded list.
            return (await collection.Find(filter).Project<EmployeePlaceholder>(projection).ToListAsync()).SelectMany(x => x.PlaceholdersDetails.Where(d => d.IsActive)).Select(x => x.EmployeeId);
        }

        /// <summary>
        /// Loads the tenant's placeholders in the company whose document Id is in employeeIds and
        /// flattens each the same way as GetApplicableEmployeeBasicsList; an empty employeeIds
        /// makes the In filter match nothing.
        /// </summary>
        public async Task<List<EmployeePlaceholderFlattened>> GetFlattenedListAsync(Guid companyId, ICollection<Guid> employeeIds)
        {
            // The collection is taken from the DbContext directly instead of through
            // GetCollectionAsync.
            var collection = (await GetDbContextAsync()).Collection<EmployeePlaceholder>();
            var tenantFilter = Builders<EmployeePlaceholder>.Filter.Eq(eph => eph.TenantId, CurrentTenant.Id);
            var employeeIdFilter = Builders<EmployeePlaceholder>.Filter.In(eph => eph.Id, employeeIds);
            // Only tenant, company and Id conditions are applied; there are no active or
            // applicability filters, so placeholders without an active detail are returned with
            // default field values.
            var finalFilter = Builders<EmployeePlaceholder>.Filter.And(tenantFilter, FilterDefinitionList.CompanyFilter(companyId), employeeIdFilter);
            var employeePlaceholderList = await collection.Find(finalFilter).ToListAsync();
            List<EmployeePlaceholderFlattened> employeePlaceholderFlatteneds = new List<EmployeePlaceholderFlattened>();
            // Unlike the other flattening method, EmployeeCode is taken from the first active
            // detail rather than from the document.
            employeePlaceholderList.ForEach(x => employeePlaceholderFlatteneds.Add(new EmployeePlaceholderFlattened
            {                
                EmployeeName = x.PlaceholdersDetails.Where(d => d.IsActive).Select(m => m.EmployeeName).FirstOrDefault(),
                EmployeeCode = x.PlaceholdersDetails.Where(d => d.IsActive).Select(t => t.EmployeeCode).FirstOrDefault(),
                CompanyId = x.CompanyId,
                DateOfBirth = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.DateOfBirth).FirstOrDefault(),
                Gender = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.Gender).FirstOrDefault(),
                MaritalStatus = x.PlaceholdersDetails.Where(d => d.IsActive).Select(ep => ep.MaritalStatus).FirstOrDefault(),
                DateOfJoining = x.PlaceholdersDetails.Where(d => d.IsActive).Select(ep => ep.DateOfJoining).FirstOrDefault(),
                DateOfConfirmation = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.DateOfConfirmation).FirstOrDefault(),
                Nationality = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.Nationality.Value).FirstOrDefault(),
                IsActive = x.PlaceholdersDetails.Where(d => d.IsActive).Select(pd => pd.IsActive).FirstOrDefault(),
                CompanyName = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.CompanyNames).FirstOrDefault(),
                EmployeeId = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.EmployeeId).FirstOrDefault(),
                EmployeePlaceholderId = x.PlaceholdersDetails.Where(d => d.IsActive).Select(y => y.Id).FirstOrDefault()
            }));
            return employeePlaceholderFlatteneds;
        }
    }
}
