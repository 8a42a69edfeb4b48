/*
 * Builds MongoDB driver filters over EmployeePlaceholder documents, with each static method
 * returning one independent filter that callers can combine. Most filters test the
 * PlaceholdersDetails array through ElemMatch, so a document matches when at least one detail
 * element meets every condition at once. A null or empty criterion gives Filter.Empty, which
 * matches all documents and so leaves a combined query unnarrowed. The company and unit methods
 * choose a filter shape from which of WorkLocations and Departments hold items. The NotIn variants
 * build the negated shape, using Nin, Ne and Or in place of In, Eq and And, while still requiring
 * an active element.
 */
using MongoDB.Driver;
using System.Collections.Generic;
using System;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;
using System.Linq;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB.FilterDefinitions
{
    public class EmployeePlaceholderFilterDefinitionList

    {
        /// <summary>
        /// A null tenantId adds no tenant restriction, while any value compares against the
        /// document's top-level TenantId rather than a detail element.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> TenancyFilter(Guid? tenantId)
        {
            return tenantId switch
            {
                null => Builders<EmployeePlaceholder>.Filter.Empty,
                not null => Builders<EmployeePlaceholder>.Filter.Eq(e => e.TenantId, tenantId)
            };
        }
        public static FilterDefinition<EmployeePlaceholder> CompanyFilter(Guid companyId)
        {
            return Builders<EmployeePlaceholder>.Filter.Eq(emph => emph.CompanyId, companyId);
        }
        /// <summary>
        /// Because this uses ElemMatch, passing false matches documents with at least one inactive
        /// detail, not documents that lack an active one.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> IsActiveDetailFilter(bool value)
        {
            var filterEmp = Builders<PlaceholdersDetails>.Filter.Eq(emph => emph.IsActive, value);
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
        }
        /// <summary>
        /// Any detail element counts, whatever its IsActive value; for example, genders {G1}
        /// matches a document whose only G1 detail is inactive.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> GenderFilter(ICollection<GenderEnum> genders)
        {
            if (genders != null && genders.Count > 0)
            {
                var filterEmp = Builders<PlaceholdersDetails>.Filter.In(emph => emph.Gender, genders);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }

        public static FilterDefinition<EmployeePlaceholder> MaritalStatusFilter(ICollection<MaritalStatusEnum> maritalStatuses)
        {
            if (maritalStatuses != null && maritalStatuses.Count > 0)
            {
                var filterEmp = Builders<PlaceholdersDetails>.Filter.In(emph => emph.MaritalStatus, maritalStatuses);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }
        public static FilterDefinition<EmployeePlaceholder> NationalityFilter(ICollection<CountryEnum> nationalities)
        {
            if (nationalities != null && nationalities.Count > 0)
            {
                // The Cast gives the values the nullable element type that the In call is built
                // on.
                var filterEmp = Builders<PlaceholdersDetails>.Filter.In(emph => emph.Nationality, nationalities.Cast<CountryEnum?>());
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }
        /// <summary>
        /// Only the Id of each designation is used, and the names it carries play no part in
        /// matching.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> DesignationFilter(ICollection<IdMultiLingualNamesDict> designations)
        {
            if (designations != null && designations.Count > 0)
            {
                var designationIds = designations.Select(x=> x.Id).ToList();
                var filterEmp = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Designation.Id, designationIds);
                var filterActive = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                // Active and designation are combined inside one ElemMatch so both hold on the
                // same element; two separate ElemMatch filters could each be met by a different
                // element.
                var filterEmpActive = Builders<PlaceholdersDetails>.Filter.And(filterActive, filterEmp);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmpActive);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }

        /// <summary>
        /// When companyScope is true only company is read and units are ignored; when false only
        /// units are read.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> CompanyOrUnitFilter(bool companyScope, WorkPermissionApplicableCompany company, ICollection<WorkPermissionApplicableUnit> units)
        {
            if (companyScope)
            {
                if (company != null)
                {
                    if (company.WorkLocations?.Count > 0)
                    {
                        if (company.Departments?.Count > 0)
                        {
                            // For example, locations {L1} and departments {D1, D2} match a
                            // document that has an active element at L1 in D1 or D2.
                            var locationMatches = company.WorkLocations.Select(x => x.Id).ToList();
                            var deptMatches = company.Departments.Select(x => x.Id).ToList();
                            var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.In(x => x.WorkLocation.Id, locationMatches);
                            var unitApplicableDepartment = Builders<PlaceholdersDetails>.Filter.In(y => y.Department.Id, deptMatches);
                            var unitApplicable = Builders<PlaceholdersDetails>.Filter.And(unitApplicableWorkLocation, unitApplicableDepartment); 
                            var activeFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                            var filterEmp = Builders<PlaceholdersDetails>.Filter.And(activeFilter, unitApplicable);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
                        }
                        
                    }

                    // Reached only when the first branch did not return, so this handles locations
                    // without departments.
                    if (company.WorkLocations?.Count > 0)
                    {
                        if ((company.Departments?.Count ?? 0) <= 0)
                        {
                            var locationMatches = company.WorkLocations.Select(x => x.Id).ToList();
                            var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.In(x => x.WorkLocation.Id, locationMatches);
                            var activeFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                            var filterEmp = Builders<PlaceholdersDetails>.Filter.And(activeFilter, unitApplicableWorkLocation);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
                        }
                        
                    }


                    // Reached only when there are no work locations; if departments are null or
                    // empty too, the list is empty, and an In over an empty list matches no
                    // element, so no document matches.
                    var departmentMatches = (company.Departments ?? new()).Select(x => x.Id).ToList();
                    var unitApplicableDept = Builders<PlaceholdersDetails>.Filter.In(y => y.Department.Id, departmentMatches);
                    var activeFilterEmp = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                    var filterEmployee = Builders<PlaceholdersDetails>.Filter.And(activeFilterEmp, unitApplicableDept);
                    return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmployee);
                }
                
                // A null company in company scope adds no restriction.
                return Builders<EmployeePlaceholder>.Filter.Empty;
            }
            else
            {
                if (units != null && units.Count > 0)
                {
                    if (units.Select(x => x.Id).Count() > 0)
                    {
                        // Each unit yields its own condition and they are ORed, so an element
                        // passes when it fits any one unit, and active status is still required on
                        // that same element.
                        var unitFilterList = units.Select(x => BuildUnitApplicableFilter(x)).ToList();
                        var unitApplicableFilter = Builders<PlaceholdersDetails>.Filter.Or(unitFilterList);
                        var activeFilterEmployee = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                        var filterEmployeeDetail = Builders<PlaceholdersDetails>.Filter.And(activeFilterEmployee, unitApplicableFilter);
                        return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmployeeDetail);
                    }
                }

                // Null or empty units outside company scope add no restriction.
                return Builders<EmployeePlaceholder>.Filter.Empty;
            }

        }

        /// <summary>
        /// A document matches when any one detail element has a nationality outside the list, even
        /// if other elements have a listed nationality.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> NotInNationalityFilter(ICollection<CountryEnum> nationalities)
        {
            if (nationalities != null && nationalities.Count > 0)
            {
                var filterEmp = Builders<PlaceholdersDetails>.Filter.Nin(emph => emph.Nationality, nationalities.Cast<CountryEnum?>());
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }
        /// <summary>
        /// The element must be active and hold a designation outside the list; documents with no
        /// active detail never match.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> NotInDesignationFilter(ICollection<IdMultiLingualNamesDict> designations)
        {
            if (designations != null && designations.Count > 0)
            {
                var designationIds = designations.Select(x => x.Id).ToList();
                var filterEmp = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Designation.Id, designationIds);
                var filterActive = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                var filterEmpActive = Builders<PlaceholdersDetails>.Filter.And(filterActive, filterEmp);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmpActive);
            }
            return Builders<EmployeePlaceholder>.Filter.Empty;
        }
        /// <summary>
        /// Mirrors CompanyOrUnitFilter by negating each condition while keeping the active check
        /// unnegated, so a match needs an active element outside the given scope.
        /// </summary>
        public static FilterDefinition<EmployeePlaceholder> NotInCompanyOrUnitFilter(bool companyScope, WorkPermissionApplicableCompany company, ICollection<WorkPermissionApplicableUnit> units)
        {
            if (companyScope)
            {
                if (company != null)
                {
                    if (company.WorkLocations?.Count > 0)
                    {
                        if (company.Departments?.Count > 0)
                        {
                            var locationMatches = company.WorkLocations.Select(x => x.Id).ToList();
                            var deptMatches = company.Departments.Select(x => x.Id).ToList();
                            var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.Nin(x => x.WorkLocation.Id, locationMatches);
                            var unitApplicableDepartment = Builders<PlaceholdersDetails>.Filter.Nin(y => y.Department.Id, deptMatches);
                            // Or is the negation of the And used for inclusion: an element passes
                            // when its location is outside the set or its department is outside
                            // the set. For example, with {L1} and {D1}, an element at L1 in D2
                            // passes.
                            var unitApplicable = Builders<PlaceholdersDetails>.Filter.Or(unitApplicableWorkLocation, unitApplicableDepartment);
                            var activeFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                            var filterEmp = Builders<PlaceholdersDetails>.Filter.And(activeFilter, unitApplicable);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
                        }
                        
                    }

                    if (company.WorkLocations?.Count > 0)
                    {
                        if ((company.Departments?.Count ?? 0) <= 0)
                        {
                            var locationMatches = company.WorkLocations.Select(x => x.Id).ToList();
                            // With no departments, only the location is negated.
                            var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.Nin(x => x.WorkLocation.Id, locationMatches);
                            var activeFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                            var filterEmp = Builders<PlaceholdersDetails>.Filter.And(activeFilter, unitApplicableWorkLocation);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmp);
                        }
                        
                    }


                    // Reached only when there are no work locations; with departments also empty,
                    // a Nin over an empty list matches every element, so the filter reduces to
                    // having any active detail.
                    var departmentMatches = (company.Departments ?? new()).Select(x => x.Id).ToList();
                    var unitApplicableDept = Builders<PlaceholdersDetails>.Filter.Nin(y => y.Department.Id, departmentMatches);
                    var activeFilterEmp = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                    var filterEmployee = Builders<PlaceholdersDetails>.Filter.And(activeFilterEmp, unitApplicableDept);
                    return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmployee);


                }
                
                return Builders<EmployeePlaceholder>.Filter.Empty;
            }
            else
            {
                if (units != null && units.Count > 0)
                {
                    if (units.Select(x => x.Id).Count() > 0)
                    {
                        // The negated unit conditions are ANDed, so an element passes only when it
                        // lies outside every unit's scope, the negation of the Or in
                        // CompanyOrUnitFilter.
                        var unitFilterList = units.Select(x => BuildNotInUnitApplicableFilter(x)).ToList();
                        var unitApplicableFilter = Builders<PlaceholdersDetails>.Filter.And(unitFilterList);
                        var activeFilterEmployee = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                        var filterEmployeeDetail = Builders<PlaceholdersDetails>.Filter.And(activeFilterEmployee, unitApplicableFilter);
                        return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filterEmployeeDetail);
                    }
                }

                return Builders<EmployeePlaceholder>.Filter.Empty;
            }

        }

        /// <summary>
        /// Builds the condition for one detail element to lie inside a unit: always the unit Id,
        /// plus any listed departments and work locations.
        /// </summary>
        private static FilterDefinition<PlaceholdersDetails> BuildUnitApplicableFilter(WorkPermissionApplicableUnit unitApplicable)
        {
            // Same order of cases as the company branch: both lists, locations only, neither, then
            // departments only.
            if (unitApplicable.WorkLocations?.Count > 0)
            {
                if (unitApplicable.Departments?.Count > 0)
                {
                    var deptMatches = unitApplicable.Departments.Select(x => x.Id).ToList();
                    var locationMatches = unitApplicable.WorkLocations.Select(x => x.Id).ToList();
                    var unitApplicableUnit = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.Id);
                    var unitApplicableDepartment = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Department.Id, deptMatches);
                    var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.WorkLocation.Id, locationMatches);
                    // For example, unit U1 with departments {D1} and locations {L1} requires
                    // Unit.Id U1, department D1 and location L1 together.
                    return Builders<PlaceholdersDetails>.Filter.And(unitApplicableUnit, unitApplicableDepartment, unitApplicableWorkLocation);

                }

            }
            if (unitApplicable.WorkLocations?.Count > 0)
            {
                if ((unitApplicable.Departments?.Count ?? 0) <= 0)
                {
                    var locationMatches = unitApplicable.WorkLocations.Select(x => x.Id).ToList();
                    var unitApplicableUnit = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.Id);
                    var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.WorkLocation.Id, locationMatches);
                    return Builders<PlaceholdersDetails>.Filter.And(unitApplicableUnit, unitApplicableWorkLocation);

                }

            }
            if ((unitApplicable.WorkLocations?.Count ?? 0) <= 0)
            {
                if ((unitApplicable.Departments?.Count ?? 0) <= 0)
                {
                    // A unit with neither list covers every element whose Unit.Id equals the
                    // unit's Id.
                    return Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.Id);
                }
            }
            // Only reached when WorkLocations is null or empty and Departments has items, since
            // every other combination returned above.
            var deptMatch = unitApplicable.Departments.Select(x => x.Id).ToList();
            var isolatedAppUnitFilter = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.Id);
            var isolatedApplicableDepartmentFilter = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Department.Id, deptMatch);
            return Builders<PlaceholdersDetails>.Filter.And(isolatedAppUnitFilter, isolatedApplicableDepartmentFilter);

        }

        /// <summary>
        /// Gives the negation of BuildUnitApplicableFilter for the same unit, following the same
        /// four cases with Ne, Nin and Or.
        /// </summary>
        private static FilterDefinition<PlaceholdersDetails> BuildNotInUnitApplicableFilter(WorkPermissionApplicableUnit unitApplicable)
        {
            if (unitApplicable.WorkLocations?.Count > 0)
            {
                if (unitApplicable.Departments?.Count > 0)
                {
                    var deptMatches = unitApplicable.Departments.Select(x => x.Id).ToList();
                    var locationMatches = unitApplicable.WorkLocations.Select(x => x.Id).ToList();
                    var unitApplicableUnit = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.Id);
                    var unitApplicableDepartment = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Department.Id, deptMatches);
                    var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.WorkLocation.Id, locationMatches);
                    // An element falls outside the unit if any one part differs. For example, for
                    // U1 with {D1} and {L1}, an element in U1 at L1 but in D2 passes.
                    return Builders<PlaceholdersDetails>.Filter.Or(unitApplicableUnit, unitApplicableDepartment, unitApplicableWorkLocation);

                }

            }
            if (unitApplicable.WorkLocations?.Count > 0)
            {
                if ((unitApplicable.Departments?.Count ?? 0) <= 0)
                {
                    var locationMatches = unitApplicable.WorkLocations.Select(x => x.Id).ToList();
                    var unitApplicableUnit = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.Id);
                    var unitApplicableWorkLocation = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.WorkLocation.Id, locationMatches);
                    return Builders<PlaceholdersDetails>.Filter.Or(unitApplicableUnit, unitApplicableWorkLocation);

                }

            }
            if ((unitApplicable.WorkLocations?.Count ?? 0) <= 0)
            {
                if ((unitApplicable.Departments?.Count ?? 0) <= 0)
                {
                    // With no lists, only a different Unit.Id places an element outside the unit.
                    return Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.Id);
                }
            }
            // Reached only with no work locations and at least one department, matching the final
            // case of BuildUnitApplicableFilter.
            var deptMatch = unitApplicable.Departments.Select(x => x.Id).ToList();
            var isolatedAppUnitFilter = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.Id);
            var isolatedApplicableDepartmentFilter = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Department.Id, deptMatch);
            return Builders<PlaceholdersDetails>.Filter.Or(isolatedAppUnitFilter, isolatedApplicableDepartmentFilter);
        }
    }
}
