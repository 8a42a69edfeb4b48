/*
 * Describes who something applies to: gender, marital status, nationality and designation lists, a
 * Scope beside optional Company and Units targets, and an Exception of this same type, which can
 * nest. The collections start null.
 */
using ZENVELIX.Common.Domain.Shared.Objects.Shared;
using ZENVELIX.Common.Enums.Company;
using ZENVELIX.Common.Enums.Shared;

namespace ZENVELIX.Common.Objects.Shared;

public class ApplicableForEmployee
{
    public ScopeEnum Scope { get; set; }
    public ICollection<GenderEnum> Genders { get; set; }
    public ICollection<MaritalStatusEnum> MaritalStatuses { get; set; }
    public ICollection<CountryEnum> Nationalities { get; set; }
    public ICollection<IdMultiLingualNamesDict> Designations { get; set; }
    public ApplicableCompany? Company { get; set; }
    public ICollection<ApplicableUnit>? Units { get; set; }
    public ApplicableForEmployee? Exception { get; set; }
}
