using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using ZENVELIX.Common.Domain.Shared.Objects.Shared;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB.FilterDefinitions;

/// <summary>
/// Same filter rules as EmployeePlaceholderFilterDefinitionList, but over ApplicableCompany and
/// ApplicableUnit, which carry LocationId, DepartmentId and UnitId. Criteria on PlaceholdersDetails
/// use ElemMatch, so one detail entry must meet the whole inner filter. Null or empty criteria give
/// Filter.Empty.
/// </summary>
public static class FilterDefinitionList
{
    public static FilterDefinition<EmployeePlaceholder> TenancyFilter(Guid? tenantId)
    {
        // Both null and Guid.Empty drop the tenant condition, so such a call matches documents of
        // every tenant.
        if (tenantId is null || tenantId == Guid.Empty)
            return Builders<EmployeePlaceholder>.Filter.Empty;

        return Builders<EmployeePlaceholder>.Filter.Eq(emph => emph.TenantId, tenantId);
    }

    public static FilterDefinition<EmployeePlaceholder> CompanyFilter(Guid companyId)
    {
        return Builders<EmployeePlaceholder>.Filter.Eq(emph => emph.CompanyId, companyId);
    }

    /// <summary>
    /// One entry with the given IsActive value is enough. For false, a document with one inactive
    /// and one active entry matches.
    /// </summary>
    public static FilterDefinition<EmployeePlaceholder> IsActiveFilter(bool value)
    {
        var filter = Builders<PlaceholdersDetails>.Filter.Eq(emph => emph.IsActive, value);
        return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filter);
    }

    public static FilterDefinition<EmployeePlaceholder> GenderFilter(
     ICollection<GenderEnum> genders)
    {
        // There is no IsActive condition, so the matching entry may be inactive.
        if (genders != null && genders.Count > 0)
        {
            var filter = Builders<PlaceholdersDetails>.Filter.In(emph => emph.Gender, genders);
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    public static FilterDefinition<EmployeePlaceholder> MaritalStatusFilter(
    ICollection<MaritalStatusEnum> maritalStatuses)
    {
        if (maritalStatuses != null && maritalStatuses.Count > 0)
        {
            var filter = Builders<PlaceholdersDetails>.Filter.In(emph => emph.MaritalStatus, maritalStatuses);
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    public static FilterDefinition<EmployeePlaceholder> NationalityFilter(
     ICollection<CountryEnum> nationalities)
    {
        if (nationalities != null && nationalities.Count > 0)
        {
            // The cast gives the values the nullable type of Nationality, so In matches the field
            // type.
            var filter = Builders<PlaceholdersDetails>.Filter.In(emph => emph.Nationality, nationalities.Cast<CountryEnum?>());
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    public static FilterDefinition<EmployeePlaceholder> DesignationFilter(
     ICollection<IdMultiLingualNamesDict> designations)
    {
        if (designations != null && designations.Count > 0)
        {
            var designationsId = designations.Select(x => x.Id).ToList();
            var filter = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Designation.Id, designationsId);

            // IsActive is kept inside the same ElemMatch, so the active entry is the one holding
            // the designation.
            var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
            var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, filter);
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    /// <summary>
    /// companyScope picks the company criteria and ignores units; otherwise units are used. A null
    /// company, or null or empty units, gives Filter.Empty.
    /// </summary>
    public static FilterDefinition<EmployeePlaceholder> CompanyOrUnitFilter(bool companyScope,
      ApplicableCompany? company,
     ICollection<ApplicableUnit>? units)
    {
        if (companyScope)
        {
            if (company is not null)
            {
                // When both lists are null, the company adds no restriction. If either is
                // non-null, even when empty, a branch below runs. For example, Locations = [] with
                // Departments = null ends in In over an empty list, which matches no document.
                if (company.Locations != null || company.Departments != null)
                {
                    if (company.Locations?.Count > 0)
                    {
                        if (company.Departments?.Count > 0)
                        {
                            var locationsId = company.Locations.Select(x => x.LocationId).ToList();
                            var departmentsId = company.Departments.Select(x => x.DepartmentId).ToList();

                            var locationFilter = Builders<PlaceholdersDetails>.Filter.In(x => x.WorkLocation.Id, locationsId);

                            var departmentFilter = Builders<PlaceholdersDetails>.Filter.In(y => y.Department.Id, departmentsId);

                            var compFilter = Builders<PlaceholdersDetails>.Filter.And(locationFilter,
                                departmentFilter);

                            var isActiveFilterCompUnit = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);

                            var resultFilterCompUnit = Builders<PlaceholdersDetails>.Filter.And(isActiveFilterCompUnit, compFilter);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilterCompUnit);
                        }
                    }

                    // Locations without departments: only the location is tested.
                    if (company.Locations?.Count > 0)
                    {
                        if ((company.Departments?.Count ?? 0) <= 0)
                        {
                            var locationsId = company.Locations.Select(x => x.LocationId).ToList();

                            var locationFilter = Builders<PlaceholdersDetails>.Filter.In(x => x.WorkLocation.Id, locationsId);

                            var isActiveFilterCompUnit = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);

                            var resultFilterCompUnit = Builders<PlaceholdersDetails>.Filter.And(isActiveFilterCompUnit, locationFilter);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilterCompUnit);
                        }
                    }

                    // Reached with departments only, or with both lists empty; in the latter case
                    // the id list is empty.
                    var departmentsIds = (company.Departments ?? new()).Select(x => x.DepartmentId).ToList();

                    var depFilter = Builders<PlaceholdersDetails>.Filter.In(y => y.Department.Id, departmentsIds);

                    var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                    var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, depFilter);
                    return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
                }
            }

            return Builders<EmployeePlaceholder>.Filter.Empty;
        }

        if (units != null && units.Count > 0)
        {
            if (units.Select(x => x.UnitId).Count() > 0)
            {
                // OR of the per-unit filters: an active entry matches when it falls in any one
                // unit.
                var compUnitFilter = Builders<PlaceholdersDetails>.Filter.Or(
                       units.Select(x => BuildUnitApplicableFilter(x)));
                var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, compUnitFilter);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
            }
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    public static FilterDefinition<EmployeePlaceholder> NotInNationalityFilter(
     ICollection<CountryEnum> nationalities)
    {
        if (nationalities != null && nationalities.Count > 0)
        {
            // One entry outside the list is enough, so a document may still hold other entries
            // with listed nationalities. A null Nationality also satisfies Nin.
            var filter = Builders<PlaceholdersDetails>.Filter.Nin(emph => emph.Nationality, nationalities.Cast<CountryEnum?>());
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, filter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    public static FilterDefinition<EmployeePlaceholder> NotInDesignationFilter(
     ICollection<IdMultiLingualNamesDict> designations)
    {
        if (designations != null && designations.Count > 0)
        {
            var designationsId = designations.Select(x => x.Id).ToList();
            var filter = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Designation.Id, designationsId);

            var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
            var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, filter);
            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    /// <summary>
    /// This is the negation of CompanyOrUnitFilter: In becomes Nin, And becomes Or, and the OR
    /// across units becomes And. The IsActive test stays positive. Both lists null again gives
    /// Filter.Empty.
    /// </summary>
    public static FilterDefinition<EmployeePlaceholder> NotInCompanyOrUnitFilter(bool companyScope,
    ApplicableCompany? company,
   ICollection<ApplicableUnit>? units)
    {
        if (companyScope)
        {
            if (company is not null)
            {
                if (company.Locations != null || company.Departments != null)
                {
                    if (company.Locations?.Count > 0)
                    {
                        if (company.Departments?.Count > 0)
                        {
                            var locationsId = company.Locations.Select(x => x.LocationId).ToList();
                            var departmentsId = company.Departments.Select(x => x.DepartmentId).ToList();

                            var locationFilter = Builders<PlaceholdersDetails>.Filter.Nin(x => x.WorkLocation.Id, locationsId);

                            var departmentFilter = Builders<PlaceholdersDetails>.Filter.Nin(y => y.Department.Id, departmentsId);

                            // An entry is outside the company scope when either its location or
                            // its department is not listed.
                            var compFilter = Builders<PlaceholdersDetails>.Filter.Or(locationFilter,
                                departmentFilter);

                            var isActiveFilterCompUnit = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);

                            var resultFilterCompUnit = Builders<PlaceholdersDetails>.Filter.And(isActiveFilterCompUnit, compFilter);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilterCompUnit);
                        }
                    }

                    if (company.Locations?.Count > 0)
                    {
                        if ((company.Departments?.Count ?? 0) <= 0)
                        {
                            var locationsId = company.Locations.Select(x => x.LocationId).ToList();

                            var locationFilter = Builders<PlaceholdersDetails>.Filter.Nin(x => x.WorkLocation.Id, locationsId);

                            var isActiveFilterCompUnit = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);

                            var resultFilterCompUnit = Builders<PlaceholdersDetails>.Filter.And(isActiveFilterCompUnit, locationFilter);
                            return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilterCompUnit);
                        }
                    }

                    // With both lists empty, Nin over no values holds for every entry, so any
                    // document with an active entry matches.
                    var departmentsIds = (company.Departments ?? new()).Select(x => x.DepartmentId).ToList();

                    var depFilter = Builders<PlaceholdersDetails>.Filter.Nin(y => y.Department.Id, departmentsIds);

                    var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                    var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, depFilter);
                    return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
                }
            }

            return Builders<EmployeePlaceholder>.Filter.Empty;
        }

        if (units != null && units.Count > 0)
        {
            if (units.Select(x => x.UnitId).Count() > 0)
            {
                // The active entry must lie outside every unit, so the per-unit negations are
                // AND-ed.
                var compUnitFilter = Builders<PlaceholdersDetails>.Filter.And(
                       units.Select(x => BuildNotInUnitApplicableFilter(x)));
                var isActiveFilter = Builders<PlaceholdersDetails>.Filter.Where(x => x.IsActive == true);
                var resultFilter = Builders<PlaceholdersDetails>.Filter.And(isActiveFilter, compUnitFilter);
                return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, resultFilter);
            }
        }
        return Builders<EmployeePlaceholder>.Filter.Empty;
    }

    /// <summary>
    /// The unit id is always required; non-empty Locations and Departments narrow it. Example: unit
    /// U with departments [D1] and no locations gives Unit.Id == U and Department.Id in [D1].
    /// </summary>
    private static FilterDefinition<PlaceholdersDetails> BuildUnitApplicableFilter(
    ApplicableUnit unitApplicable)
    {
        if (unitApplicable.Locations?.Count > 0)
        {
            if (unitApplicable.Departments?.Count > 0)
            {
                var departmentsIds = unitApplicable.Departments.Select(x => x.DepartmentId).ToList();
                var locationsId = unitApplicable.Locations.Select(x => x.LocationId).ToList();

                var unitFilter = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.UnitId);
                var depFilter = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Department.Id, departmentsIds);
                var locFilter = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.WorkLocation.Id, locationsId);

                return Builders<PlaceholdersDetails>.Filter.And(unitFilter, depFilter, locFilter);
            }
        }

        if (unitApplicable.Locations?.Count > 0)
        {
            if ((unitApplicable.Departments?.Count ?? 0) <= 0)
            {
                var locationsId = unitApplicable.Locations.Select(x => x.LocationId).ToList();

                var unitFilter = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.UnitId);
                var locFilter = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.WorkLocation.Id, locationsId);

                return Builders<PlaceholdersDetails>.Filter.And(unitFilter, locFilter);
            }
        }

        if ((unitApplicable.Locations?.Count ?? 0) <= 0)
        {
            if ((unitApplicable.Departments?.Count ?? 0) <= 0)
            {
                return Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.UnitId);
            }
        }

        // Reached only with no locations and a non-empty Departments list.
        var deptIds = unitApplicable.Departments.Select(x => x.DepartmentId).ToList();

        var unitFilter1 = Builders<PlaceholdersDetails>.Filter.Eq(emphd => emphd.Unit.Id, unitApplicable.UnitId);
        var depFilter1 = Builders<PlaceholdersDetails>.Filter.In(emphd => emphd.Department.Id, deptIds);

        return Builders<PlaceholdersDetails>.Filter.And(unitFilter1, depFilter1);
    }

    /// <summary>
    /// This is the exact negation of BuildUnitApplicableFilter: Eq becomes Ne, In becomes Nin, and
    /// And becomes Or. Example: unit U with departments [D1] gives Unit.Id != U or Department.Id
    /// not in [D1].
    /// </summary>
    private static FilterDefinition<PlaceholdersDetails> BuildNotInUnitApplicableFilter(
    ApplicableUnit unitApplicable)
    {
        if (unitApplicable.Locations?.Count > 0)
        {
            if (unitApplicable.Departments?.Count > 0)
            {
                var departmentsIds = unitApplicable.Departments.Select(x => x.DepartmentId).ToList();
                var locationsId = unitApplicable.Locations.Select(x => x.LocationId).ToList();

                var unitFilter = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.UnitId);
                var depFilter = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Department.Id, departmentsIds);
                var locFilter = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.WorkLocation.Id, locationsId);

                return Builders<PlaceholdersDetails>.Filter.Or(unitFilter, depFilter, locFilter);
            }
        }

        if (unitApplicable.Locations?.Count > 0)
        {
            if ((unitApplicable.Departments?.Count ?? 0) <= 0)
            {
                var locationsId = unitApplicable.Locations.Select(x => x.LocationId).ToList();

                var unitFilter = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.UnitId);
                var locFilter = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.WorkLocation.Id, locationsId);

                return Builders<PlaceholdersDetails>.Filter.Or(unitFilter, locFilter);
            }
        }

        if ((unitApplicable.Locations?.Count ?? 0) <= 0)
        {
            if ((unitApplicable.Departments?.Count ?? 0) <= 0)
            {
                return Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.UnitId);
            }
        }

        // Reached only with no locations and a non-empty Departments list.
        var deptIds = unitApplicable.Departments.Select(x => x.DepartmentId).ToList();

        var unitFilter1 = Builders<PlaceholdersDetails>.Filter.Ne(emphd => emphd.Unit.Id, unitApplicable.UnitId);
        var depFilter1 = Builders<PlaceholdersDetails>.Filter.Nin(emphd => emphd.Department.Id, deptIds);

        return Builders<PlaceholdersDetails>.Filter.Or(unitFilter1, depFilter1);
    }

    /// <summary>
    /// Same filter as IsActiveFilter, written as a lambda inside ElemMatch.
    /// </summary>
    public static FilterDefinition<EmployeePlaceholder> PlaceholderDetailIsActiveFilter(bool value)
    {
        return Builders<EmployeePlaceholder>.Filter.ElemMatch(x => x.PlaceholdersDetails, ephd => ephd.IsActive == value);
    }
}
