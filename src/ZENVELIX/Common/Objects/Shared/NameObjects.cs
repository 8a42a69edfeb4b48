/*
 * Name holders; only IdMultiLingualNamesDict has a member, a Guid Id.
 */
namespace ZENVELIX.Common.Objects.Shared;

public class IdMultiLingualNamesDict
{
    public Guid Id { get; set; }
}

public class IdEmployeeNameDict
{
}

public class EmployeeNameProperty
{
}

public class NameProperty
{
}
