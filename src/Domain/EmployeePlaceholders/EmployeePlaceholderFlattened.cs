/*
 * Flat read model that puts an employee's identity, company and personal fields into one row. The
 * manager's applicable-employee and flattened list queries return lists of it.
 */
using System;
using System.Collections.Generic;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

public class EmployeePlaceholderFlattened
{
    public string EmployeeCode { get; set; }

    /// <summary>
    /// Keyed by string and empty until filled.
    /// </summary>
    public Dictionary<string, EmployeeNameProperty> EmployeeName { get; set; } = new Dictionary<string, EmployeeNameProperty>();

    public Guid CompanyId { get; set; }

    public Dictionary<string, NameProperty> CompanyName { get; set; } = new Dictionary<string, NameProperty>();


    public Guid EmployeeId { get; set; }

    public Guid EmployeePlaceholderId { get; set; }

    public DateTime? DateOfBirth { get; set; }

    public GenderEnum Gender { get; set; }

    public MaritalStatusEnum MaritalStatus { get; set; }

    public DateTime DateOfJoining { get; set; }

    public DateTime DateOfConfirmation { get; set; }

    /// <summary>
    /// Unlike PlaceholdersDetails.Nationality, this is not nullable, so a missing source value
    /// cannot be carried over as null.
    /// </summary>
    public CountryEnum Nationality { get; set; }

    public bool IsActive { get; set; }
}
