/*
 * Flat, one-row-per-employee view that pulls the employee and company identity together with a few
 * detail fields from the placeholder.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders
{
    public class EmployeePlaceholderFlattenedDto
    {
        public Guid? TenantId { get; set; }
        /// <summary>
        /// Not initialized, so this and the other dictionaries and name dictionaries stay null
        /// unless set.
        /// </summary>
        public Dictionary<string, EmployeeNameProperty> EmployeeName { get; set; }
        public string? EmployeeCode { get; set; }
        public Guid CompanyId { get; set; }
        public Dictionary<string, NameProperty> CompanyName { get; set; }
        public Guid EmployeeId { get; set; }
        /// <summary>
        /// Carries both the employee id and the placeholder id, so a row can be linked back to
        /// either record.
        /// </summary>
        public Guid EmployeePlaceholderId { get; set; }
        /// <summary>
        /// Non-nullable here, while the details DTO declares date of birth and nationality as
        /// nullable.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public GenderEnum Gender { get; set; }
        public MaritalStatusEnum MaritalStatus { get; set; }
        public DateTime DateOfJoining { get; set; }
        public DateTime DateOfConfirmation { get; set; }
        public CountryEnum Nationality { get; set; }
        public bool IsActive { get; set; }
        public IdMultiLingualNamesDict Unit { get; set; }
        public IdMultiLingualNamesDict Department { get; set; }
        public IdMultiLingualNamesDict WorkLocation { get; set; }
        public IdMultiLingualNamesDict Designation { get; set; }
    }
}
