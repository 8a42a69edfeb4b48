/*
 * One dated details record of an employee placeholder, holding the employee's personal, employment
 * and organisational data. A placeholder keeps a list of these, and the publisher service creates
 * a new one on update and marks the earlier one inactive, so IsActive tells which record is
 * current. IsPublished is a separate flag set through its own service call. Most reference and
 * collection properties start as new empty objects, so they are non-null unless a caller sets them
 * to null; only the string fields and nullable value fields can start empty of a value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;
using ZENVELIX.Common.Enums.Employee;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared;
using ZENVELIX.Common.Placeholders.Employee.Domain.Shared.Enums;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders
{
    public class PlaceholdersDetailsDto : EntityDto<Guid>
    {
        public Guid EmployeeId { get; set; }
        public string? EmployeeCode { get; set; }
        public Guid CompanyId { get; set; }
        /// <summary>
        /// Both flags default to false, so a new record is neither active nor published until set.
        /// </summary>
        public bool IsActive { get; set; } = false;
        public bool IsPublished { get; set; } = false;
        public string Type { get; set; }
        /// <summary>
        /// Keys of these name dictionaries are strings, mapped to name property objects.
        /// </summary>
        public Dictionary<string, EmployeeNameProperty> EmployeeName { get; set; } = new();
        public Dictionary<string, NameProperty> CompanyNames { get; set; } = new();
        public string OfficialEmail { get; set; }
        /// <summary>
        /// Nationality and date of birth are nullable, while joining and confirmation dates are
        /// plain DateTime and default to DateTime.MinValue when unset.
        /// </summary>
        public CountryEnum? Nationality { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public GenderEnum Gender { get; set; }
        public MaritalStatusEnum MaritalStatus { get; set; }
        public DateTime DateOfJoining { get; set; }
        public DateTime DateOfConfirmation { get; set; }
        public EmployeeTypeEnum EmploymentType { get; set; }
        public EmployeeStatusEnum EmployeeStatus { get; set; }

        /// <summary>
        /// Each organisational reference is held as an id-to-multilingual-names dictionary and
        /// starts empty rather than null.
        /// </summary>
        public IdMultiLingualNamesDict Unit { get; set; } = new();
        public IdMultiLingualNamesDict Department { get; set; } = new();
        public IdMultiLingualNamesDict WorkLocation { get; set; } = new();
        public IdMultiLingualNamesDict Designation { get; set; } = new();
        public IdMultiLingualNamesDict Level { get; set; } = new();
        public IdMultiLingualNamesDict CostCenter { get; set; } = new();
        public IdMultiLingualNamesDict PrimaryTeam { get; set; } = new();
        public IdMultiLingualNamesDict AdditionalTeam { get; set; } = new();

        /// <summary>
        /// Reporting line and HR partner use an id-to-employee-name dictionary instead of the
        /// multilingual names type.
        /// </summary>
        public IdEmployeeNameDict ReportingTo { get; set; } = new();
        public IdEmployeeNameDict HrPartner { get; set; } = new();

        public SeparationDetails Separation { get; set; } = new();
        public WorkContractDetails WorkContract { get; set; } = new();
        /// <summary>
        /// Change tracker typed from the domain layer, so this contract depends on the domain
        /// assembly.
        /// </summary>
        public EmployeePlaceholderChangeTracker ChangeTracker { get; set; } = new();
    }
}
