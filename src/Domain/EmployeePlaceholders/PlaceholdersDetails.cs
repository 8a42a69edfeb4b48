/*
 * Snapshot of an employee's profile held by an EmployeePlaceholder: identity, company, personal
 * data, organisational assignments, separation and contract details, the IsActive and IsPublished
 * flags, and a per-field change tracker. It is a fully audited entity with its own Guid id. The
 * only constructor copies each of its 31 arguments straight into the matching property without
 * checks, so a null reference argument overrides the non-null default that the property
 * initialiser would otherwise give.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;
using ZENVELIX.Common.Enums.Employee;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;
public class PlaceholdersDetails : FullAuditedEntity<Guid>
{
    public Guid EmployeeId { get; set; }
    public string EmployeeCode { get; set; } = null!;
    /// <summary>
    /// Keyed by string and empty by default.
    /// </summary>
    public Dictionary<string, EmployeeNameProperty> EmployeeName { get; set; } = new Dictionary<string, EmployeeNameProperty>();
    public Guid CompanyId { get; set; }
    /// <summary>
    /// This is named CompanyNames here but CompanyName in EmployeePlaceholderFlattened, so a
    /// mapping by property-name convention would not pair these two.
    /// </summary>
    public Dictionary<string, NameProperty> CompanyNames { get; set; } = new Dictionary<string, NameProperty>();

    /// <summary>
    /// The manager's UpdatePlaceholderDetailsAsInActiveAsync targets this record by the employee id
    /// and this entity's id.
    /// </summary>
    public bool IsActive { get; set; }

    /// <summary>
    /// UpdatePlaceholderDetailsAsPublishedAsync addresses this record in the same way, using the
    /// employee id plus this entity's id.
    /// </summary>
    public bool IsPublished { get; set; }

    public string? Type { get; set; }
    public string? OfficialEmail { get; set; }
    /// <summary>
    /// This is nullable here, while the flattened model's Nationality is not.
    /// </summary>
    public CountryEnum? Nationality { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public GenderEnum Gender { get; set; }
    public MaritalStatusEnum MaritalStatus { get; set; }
    public DateTime DateOfJoining { get; set; }
    public DateTime DateOfConfirmation { get; set; }
    /// <summary>
    /// Each organisational assignment starts as an empty IdMultiLingualNamesDict rather than null.
    /// </summary>
    public IdMultiLingualNamesDict Unit { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict Department { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict WorkLocation { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict Designation { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict Level { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict CostCenter { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict PrimaryTeam { get; set; } = new IdMultiLingualNamesDict();
    public IdMultiLingualNamesDict AdditionalTeam { get; set; } = new IdMultiLingualNamesDict();
    /// <summary>
    /// ReportingTo and HrPartner use IdEmployeeNameDict instead of IdMultiLingualNamesDict.
    /// </summary>
    public IdEmployeeNameDict ReportingTo { get; set; } = new IdEmployeeNameDict();
    public IdEmployeeNameDict HrPartner { get; set; } = new IdEmployeeNameDict();
    public EmployeeTypeEnum EmploymentType { get; set; }
    /// <summary>
    /// Separation and WorkContract default to empty instances, so their DateTime members read
    /// DateTime.MinValue and their strings read null until set.
    /// </summary>
    public SeparationDetails Separation { get; set; } = new SeparationDetails();
    public WorkContractDetails WorkContract { get; set; } = new WorkContractDetails();
    /// <summary>
    /// Holds one action value for each field listed in EmployeePlaceholderChangeTracker. Fields not
    /// listed there have no marker.
    /// </summary>
    public EmployeePlaceholderChangeTracker ChangeTracker { get; set; } = new EmployeePlaceholderChangeTracker();
    public EmployeeStatusEnum EmployeeStatus { get; set; }
    /// <summary>
    /// With no parameterless constructor, every instance needs all 31 values, including the id
    /// passed to the audited base.
    /// </summary>
    public PlaceholdersDetails(
    Guid id,
    Guid employeeId,
    string employeeCode,
    Dictionary<string, EmployeeNameProperty> employeeName,
    Guid companyId,
    Dictionary<string, NameProperty> companyNames,
    bool isActive,
    bool isPublished,
    string type,
    string officialEmail,
    CountryEnum? nationality,
    DateTime? dateOfBirth,
    GenderEnum gender,
    MaritalStatusEnum maritalStatus,
    DateTime dateOfJoining,
    DateTime dateOfConfirmation,
    IdMultiLingualNamesDict unit,
    IdMultiLingualNamesDict department,
    IdMultiLingualNamesDict workLocation,
    IdMultiLingualNamesDict designation,
    IdMultiLingualNamesDict level,
    IdMultiLingualNamesDict costCenter,
    IdMultiLingualNamesDict primaryTeam,
    IdMultiLingualNamesDict additionalTeam,
    IdEmployeeNameDict reportingTo,
    IdEmployeeNameDict hrPartner,
    EmployeeTypeEnum employmentType,
    SeparationDetails separation,
    WorkContractDetails workContract,
    EmployeePlaceholderChangeTracker changeTracker,
    EmployeeStatusEnum employeeStatus
) : base(id)
    {
        EmployeeId = employeeId;
        EmployeeCode = employeeCode;
        EmployeeName = employeeName;
        CompanyId = companyId;
        CompanyNames = companyNames;
        IsActive = isActive;
        IsPublished = isPublished;
        Type = type;
        OfficialEmail = officialEmail;
        Nationality = nationality;
        DateOfBirth = dateOfBirth;
        Gender = gender;
        MaritalStatus = maritalStatus;
        DateOfJoining = dateOfJoining;
        DateOfConfirmation = dateOfConfirmation;
        Unit = unit;
        Department = department;
        WorkLocation = workLocation;
        Designation = designation;
        Level = level;
        CostCenter = costCenter;
        PrimaryTeam = primaryTeam;
        AdditionalTeam = additionalTeam;
        ReportingTo = reportingTo;
        HrPartner = hrPartner;
        EmploymentType = employmentType;
        Separation = separation;
        WorkContract = workContract;
        ChangeTracker = changeTracker;
        EmployeeStatus = employeeStatus;
    }



}

/// <summary>
/// Plain holder for the separation date, the ModeOfSeparationEnum category and a free-text reason.
/// </summary>
public class SeparationDetails
{
    public DateTime SeparationDate { get; set; }

    public ModeOfSeparationEnum Category { get; set; }

    public string Reason { get; set; }
}

/// <summary>
/// Duration is free text and nothing here derives it from ContractDate and ExpiryDate, so the three
/// can disagree.
/// </summary>
public class WorkContractDetails
{
    public DateTime ContractDate { get; set; }

    public string Duration { get; set; }

    public DateTime ExpiryDate { get; set; }

    /// <summary>
    /// Stored as a plain string.
    /// </summary>
    public string UploadDocument { get; set; }
}
