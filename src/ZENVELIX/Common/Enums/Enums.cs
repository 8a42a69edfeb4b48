/*
 * Shared value enums whose members number from 0 in declaration order, so reordering them changes
 * the integer values. The three employee enums have no members, leaving only the default 0.
 */
namespace ZENVELIX.Common.Enums.Shared
{
    public enum GenderEnum
    {
        Male,
        Female
    }

    public enum MaritalStatusEnum
    {
        Single,
        Married
    }

    public enum CountryEnum
    {
        India,
        UnitedArabEmirates
    }
}

namespace ZENVELIX.Common.Enums.Employee
{
    public enum EmployeeTypeEnum
    {
    }

    public enum EmployeeStatusEnum
    {
    }

    public enum ModeOfSeparationEnum
    {
    }
}

namespace ZENVELIX.Common.Enums.Company
{
    public enum ScopeEnum
    {
        Company,
        Units
    }
}
