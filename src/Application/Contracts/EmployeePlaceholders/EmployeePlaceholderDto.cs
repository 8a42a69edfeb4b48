/*
 * Employee placeholder aggregate as a DTO: tenant, company, employee code, and a list of details
 * records.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders
{
    public class EmployeePlaceholderDto : EntityDto<Guid>
    {
        public Guid? TenantId { get; set; }
        public Guid CompanyId { get; set; }
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is non-null unless a caller sets it to null.
        /// </summary>
        public List<PlaceholdersDetailsDto> PlaceholdersDetails { get; set; } = new();
    }
}
