/*
 * Data holders for an applicability target: the company as a whole or units keyed by UnitId, each
 * narrowed by location and department id lists that start empty, not null.
 */
namespace ZENVELIX.Common.Domain.Shared.Objects.Shared;

public class ApplicableCompany
{
    public List<ApplicableLocation> Locations { get; set; } = new();
    public List<ApplicableDepartment> Departments { get; set; } = new();
}

public class ApplicableUnit
{
    public Guid UnitId { get; set; }
    public List<ApplicableLocation> Locations { get; set; } = new();
    public List<ApplicableDepartment> Departments { get; set; } = new();
}

public class ApplicableLocation
{
    public Guid LocationId { get; set; }
}

public class ApplicableDepartment
{
    public Guid DepartmentId { get; set; }
}
