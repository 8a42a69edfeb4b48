/*
 * Aggregate for one employee in one company and tenant. It holds the employee code and a
 * collection of PlaceholdersDetails records, with ABP full auditing and soft delete.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

public class EmployeePlaceholder : FullAuditedEntity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid CompanyId { get; set; }
    public string EmployeeCode { get; set; } = null!;
    public ICollection<PlaceholdersDetails> PlaceholdersDetails { get; set; } = new List<PlaceholdersDetails>();

    public EmployeePlaceholder()
    {

    }

    /// <summary>
    /// Lets callers assign the Id after building the entity with the parameterless constructor.
    /// </summary>
    public void SetId(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// The given collection is stored as is and replaces the default empty list, so passing null
    /// leaves PlaceholdersDetails null.
    /// </summary>
    public EmployeePlaceholder(Guid? tenantId, Guid id, Guid companyId, string employeeCode, ICollection<PlaceholdersDetails> placeholdersDetails)
        : base(id)
    {
        TenantId = tenantId;
        CompanyId = companyId;
        EmployeeCode = employeeCode;
        PlaceholdersDetails = placeholdersDetails;
    }
}
