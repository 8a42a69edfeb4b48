namespace ZENVELIX.Common.Domain.Shared.Objects.Shared;

public class ApplicableCompany
{
    public ICollection<ApplicableLocation>? Locations { get; set; }
    public ICollection<ApplicableDepartment>? Departments { get; set; }
}

public class ApplicableUnit
{
    public Guid UnitId { get; set; }
    public ICollection<ApplicableLocation>? Locations { get; set; }
    public ICollection<ApplicableDepartment>? Departments { get; set; }
}

public class ApplicableLocation
{
    public Guid LocationId { get; set; }
}

public class ApplicableDepartment
{
    public Guid DepartmentId { get; set; }
}
