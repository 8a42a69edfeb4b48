/*
 * Mirrors the shape of ApplicableForEmployee, with the filters under singular names and company
 * and unit targets that hold IdMultiLingualNamesDict entries instead of bare location and
 * department ids. Exception nests the same type.
 */
using ZENVELIX.Common.Enums.Company;
using ZENVELIX.Common.Enums.Shared;

namespace ZENVELIX.Common.Objects.Shared;

public class ApplicablesForPermission
{
    public ScopeEnum Scope { get; set; }
    public ICollection<GenderEnum> Gender { get; set; }
    public ICollection<MaritalStatusEnum> MaritalStatus { get; set; }
    public ICollection<CountryEnum> Nationality { get; set; }
    public ICollection<IdMultiLingualNamesDict> Designations { get; set; }
    /// <summary>
    /// Not nullable but not initialized, so it stays null until set, unlike the lists inside it,
    /// which start empty.
    /// </summary>
    public WorkPermissionApplicableCompany Company { get; set; }
    public ICollection<WorkPermissionApplicableUnit> Units { get; set; }
    public ApplicablesForPermission? Exception { get; set; }
}

public class WorkPermissionApplicableCompany
{
    public List<IdMultiLingualNamesDict> WorkLocations { get; set; } = new();
    public List<IdMultiLingualNamesDict> Departments { get; set; } = new();
}

public class WorkPermissionApplicableUnit
{
    public Guid Id { get; set; }
    public List<IdMultiLingualNamesDict> WorkLocations { get; set; } = new();
    public List<IdMultiLingualNamesDict> Departments { get; set; } = new();
}
