/*
 * Runs each branch of the two filter lists against the three seeded placeholders and expects a
 * sorted, comma-joined list of the employee codes it matches. Within one list the values are
 * alternatives, and separate criteria must all hold. With Scope Units, the Company part decides: a
 * named location and a named department must both match, and a company that names nothing matches
 * no one. Otherwise the Units part decides, where a unit that names nothing is the whole unit. An
 * exception removes whoever it would select, and only details marked active take part.
 */
using ZENVELIX.Common.Domain.Shared.Objects.Shared;
using ZENVELIX.Common.Enums.Company;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Tests;

/// <summary>
/// The branches of both filter lists: for an employee (ApplicableForEmployee) and for a permission
/// (ApplicablesForPermission). Employee A is all dimension 1, B all dimension 2, X is in another company.
/// Scope Units selects the company branch and any other scope the unit branch, as the repository reads it.
/// </summary>
public class FilterBranchTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own application on a new
    /// database.
    /// </summary>
    private readonly IEmployeePlaceholderAppService _app = TestApp.Library();
    private Guid _companyId;

    /// <summary>
    /// Seeds before each test. X sits in another company, so each expected list below can only be
    /// made of A and B.
    /// </summary>
    public async Task InitializeAsync() => _companyId = (await Data.SeedAsync(_app)).CompanyId;

    public Task DisposeAsync() => Task.CompletedTask;

    /// <summary>
    /// Codes are sorted before joining, so the store's order never matters, and no match gives "".
    /// </summary>
    private async Task<string> ForEmployee(ApplicableForEmployee applicable) =>
        Data.Codes(await _app.FilterByApplicableForEmployeeAsync(_companyId, applicable));

    private async Task<string> ForPermission(ApplicablesForPermission applicable) =>
        Data.Codes(await _app.FilterByApplicableForPermissionAsync(_companyId, applicable));

    /// <summary>
    /// These helpers wrap a seeded id in the shape each filter list takes for units, locations,
    /// departments and designations.
    /// </summary>
    private static IdMultiLingualNamesDict Id(Guid id) => new() { Id = id };
    private static ApplicableLocation Location(Guid id) => new() { LocationId = id };
    private static ApplicableDepartment Department(Guid id) => new() { DepartmentId = id };

    [Fact]
    public async Task Gender_marital_status_nationality_and_designation()
    {
        // An empty filter keeps the whole company, so X is still left out by the company id.
        Assert.Equal("A,B", await ForEmployee(new ApplicableForEmployee()));
        // Each single criterion picks the one employee whose dimension has that value. For
        // example, Male is dimension 1, which is A.
        Assert.Equal("A", await ForEmployee(new() { Genders = [GenderEnum.Male] }));
        Assert.Equal("B", await ForEmployee(new() { MaritalStatuses = [MaritalStatusEnum.Married] }));
        Assert.Equal("A", await ForEmployee(new() { Nationalities = [CountryEnum.India] }));
        Assert.Equal("B", await ForEmployee(new() { Designations = [Id(Data.Designation2)] }));

        // The permission list uses its own property names, such as Gender, MaritalStatus and
        // Nationality, for the same values the employee list covers.
        Assert.Equal("A,B", await ForPermission(new ApplicablesForPermission()));
        Assert.Equal("B", await ForPermission(new() { Gender = [GenderEnum.Female] }));
        Assert.Equal("A", await ForPermission(new() { MaritalStatus = [MaritalStatusEnum.Single] }));
        Assert.Equal("B", await ForPermission(new() { Nationality = [CountryEnum.UnitedArabEmirates] }));
        Assert.Equal("A", await ForPermission(new() { Designations = [Id(Data.Designation1)] }));
    }

    [Fact]
    public async Task Company_scope_with_locations_and_departments_locations_only_and_departments_only()
    {
        // Location 1 holds only A and department 2 holds only B, so requiring both matches no one.
        Assert.Equal("", await ForEmployee(new() { Scope = ScopeEnum.Units,
            Company = new() { Locations = [Location(Data.Location1)], Departments = [Department(Data.Department2)] } }));
        Assert.Equal("A", await ForEmployee(new() { Scope = ScopeEnum.Units,
            Company = new() { Locations = [Location(Data.Location1)], Departments = [Department(Data.Department1)] } }));
        // An empty departments list adds no limit, so location 2 alone picks B.
        Assert.Equal("B", await ForEmployee(new() { Scope = ScopeEnum.Units,
            Company = new() { Locations = [Location(Data.Location2)], Departments = [] } }));
        Assert.Equal("A", await ForEmployee(new() { Scope = ScopeEnum.Units, Company = new() { Departments = [Department(Data.Department1)] } }));
        // With no company part at all, Units scope keeps everyone.
        Assert.Equal("A,B", await ForEmployee(new() { Scope = ScopeEnum.Units, Company = null }));

        Assert.Equal("B", await ForPermission(new() { Scope = ScopeEnum.Units,
            Company = new() { WorkLocations = [Id(Data.Location2)], Departments = [Id(Data.Department2)] } }));
        Assert.Equal("A", await ForPermission(new() { Scope = ScopeEnum.Units, Company = new() { WorkLocations = [Id(Data.Location1)], Departments = [] } }));
        Assert.Equal("B", await ForPermission(new() { Scope = ScopeEnum.Units, Company = new() { Departments = [Id(Data.Department2)] } }));

        // departments left null: the locations alone decide, or no one when none are named
        Assert.Equal("A", await ForEmployee(new() { Scope = ScopeEnum.Units, Company = new() { Locations = [Location(Data.Location1)], Departments = null } }));
        // The company part is present but names no location and no department, so no one matches.
        // This differs from a null company, which keeps everyone.
        Assert.Equal("", await ForEmployee(new() { Scope = ScopeEnum.Units, Company = new() { Locations = [], Departments = null } }));
        Assert.Equal("B", await ForPermission(new() { Scope = ScopeEnum.Units, Company = new() { WorkLocations = [Id(Data.Location2)], Departments = null } }));
        // Null location and department lists in the permission form also leave no one.
        Assert.Equal("", await ForPermission(new() { Scope = ScopeEnum.Units, Company = new() { WorkLocations = null, Departments = null } }));
    }

    [Fact]
    public async Task Unit_scope_with_locations_and_departments_locations_only_and_departments_only()
    {
        // A scope left at its default reads the Units part. Unit 1 with location 1 and department
        // 1 matches A.
        Assert.Equal("A", await ForEmployee(new() { Units = [new() { UnitId = Data.Unit1,
            Locations = [Location(Data.Location1)], Departments = [Department(Data.Department1)] }] }));
        // A is in unit 1 but at location 1, not location 2, so this unit entry matches no one.
        Assert.Equal("", await ForEmployee(new() { Units = [new() { UnitId = Data.Unit1,
            Locations = [Location(Data.Location2)], Departments = [] }] }));
        // Several unit entries are alternatives, so unit 1 with department 1 or unit 2 with
        // department 2 picks both.
        Assert.Equal("A,B", await ForEmployee(new() { Units = [
            new() { UnitId = Data.Unit1, Departments = [Department(Data.Department1)] },
            new() { UnitId = Data.Unit2, Departments = [Department(Data.Department2)] }] }));

        Assert.Equal("B", await ForPermission(new() { Units = [new() { Id = Data.Unit2,
            WorkLocations = [Id(Data.Location2)], Departments = [Id(Data.Department2)] }] }));
        // B's department is 2, so asking for department 1 inside unit 2 leaves no one.
        Assert.Equal("", await ForPermission(new() { Units = [new() { Id = Data.Unit2,
            WorkLocations = [Id(Data.Location2)], Departments = [Id(Data.Department1)] }] }));
        Assert.Equal("A", await ForPermission(new() { Units = [new() { Id = Data.Unit1, WorkLocations = [Id(Data.Location1)], Departments = [] }] }));
        Assert.Equal("B", await ForPermission(new() { Units = [new() { Id = Data.Unit2, Departments = [Id(Data.Department2)] }] }));

        // a unit with no locations and no departments named is the whole unit; null departments are none
        Assert.Equal("A", await ForEmployee(new() { Units = [new() { UnitId = Data.Unit1 }] }));
        // Unlike a company part that names nothing, a unit that names nothing selects everyone in
        // that unit.
        Assert.Equal("B", await ForPermission(new() { Units = [new() { Id = Data.Unit2 }] }));
        Assert.Equal("A", await ForEmployee(new() { Units = [new() { UnitId = Data.Unit1, Locations = [Location(Data.Location1)], Departments = null }] }));
        Assert.Equal("B", await ForPermission(new() { Units = [new() { Id = Data.Unit2, WorkLocations = [Id(Data.Location2)], Departments = null }] }));
    }

    [Fact]
    public async Task Exceptions_leave_out_what_they_name()
    {
        // India is A's nationality, so excepting it leaves B.
        Assert.Equal("B", await ForEmployee(new() { Exception = new() { Nationalities = [CountryEnum.India] } }));
        Assert.Equal("A", await ForEmployee(new() { Exception = new() { Designations = [Id(Data.Designation2)] } }));
        // Units scope with no company part keeps both employees. The exception then removes A, who
        // is at location 1 in department 1.
        Assert.Equal("B", await ForEmployee(new() { Scope = ScopeEnum.Units,
            Exception = new() { Company = new() { Locations = [Location(Data.Location1)], Departments = [Department(Data.Department1)] } } }));
        // Empty lists in a unit exception mean the whole unit, so all of unit 2, which is B, is
        // removed.
        Assert.Equal("A", await ForEmployee(new() { Exception = new() { Units = [new() { UnitId = Data.Unit2, Locations = [], Departments = [] }] } }));
        // a unit exception with departments leaves out only the employees of that unit in those departments
        Assert.Equal("B", await ForEmployee(new() { Exception = new() { Units = [new() { UnitId = Data.Unit1, Departments = [Department(Data.Department1)] }] } }));
        // Only those in unit 1 at location 1 are removed, which is A.
        Assert.Equal("B", await ForEmployee(new() { Exception = new() { Units = [new() { UnitId = Data.Unit1, Locations = [Location(Data.Location1)] }] } }));
        // each excepted unit is left out, and a company exception leaves out only who is in its locations and departments
        Assert.Equal("", await ForEmployee(new() { Exception = new() { Units = [new() { UnitId = Data.Unit1 }, new() { UnitId = Data.Unit2 }] } }));
        // No one is both at location 1 and in department 2, so this exception removes no one.
        Assert.Equal("A,B", await ForEmployee(new() { Scope = ScopeEnum.Units,
            Exception = new() { Company = new() { Locations = [Location(Data.Location1)], Departments = [Department(Data.Department2)] } } }));
        Assert.Equal("A", await ForEmployee(new() { Exception = new() { Units = [new() { UnitId = Data.Unit2, Locations = null, Departments = null }] } }));
        Assert.Equal("B", await ForEmployee(new() { Scope = ScopeEnum.Units, Exception = new() { Company = new() { Locations = [Location(Data.Location1)], Departments = null } } }));
        // A company exception that names nothing removes no one, which matches how such a company
        // part selects no one.
        Assert.Equal("A,B", await ForEmployee(new() { Scope = ScopeEnum.Units, Exception = new() { Company = new() { Locations = [], Departments = null } } }));

        // The same exception rules are checked through the permission list's property names.
        Assert.Equal("A", await ForPermission(new() { Exception = new() { Nationality = [CountryEnum.UnitedArabEmirates] } }));
        Assert.Equal("B", await ForPermission(new() { Exception = new() { Designations = [Id(Data.Designation1)] } }));
        // Location 2 with no departments named removes B.
        Assert.Equal("A", await ForPermission(new() { Scope = ScopeEnum.Units,
            Exception = new() { Company = new() { WorkLocations = [Id(Data.Location2)], Departments = [] } } }));
        Assert.Equal("B", await ForPermission(new() { Exception = new() { Units = [new() { Id = Data.Unit1, WorkLocations = [], Departments = [] }] } }));
        Assert.Equal("A", await ForPermission(new() { Exception = new() { Units = [new() { Id = Data.Unit2, Departments = [Id(Data.Department2)] }] } }));
        Assert.Equal("A", await ForPermission(new() { Exception = new() { Units = [new() { Id = Data.Unit2,
            WorkLocations = [Id(Data.Location2)], Departments = [Id(Data.Department2)] }] } }));
        // Excepting every unit leaves an empty list.
        Assert.Equal("", await ForPermission(new() { Exception = new() { Units = [new() { Id = Data.Unit1 }, new() { Id = Data.Unit2 }] } }));
        Assert.Equal("A,B", await ForPermission(new() { Scope = ScopeEnum.Units,
            Exception = new() { Company = new() { WorkLocations = [Id(Data.Location2)], Departments = [Id(Data.Department1)] } } }));
        Assert.Equal("B", await ForPermission(new() { Exception = new() { Units = [new() { Id = Data.Unit1, WorkLocations = null, Departments = null }] } }));
        Assert.Equal("A", await ForPermission(new() { Scope = ScopeEnum.Units, Exception = new() { Company = new() { WorkLocations = [Id(Data.Location2)], Departments = null } } }));
        // Null lists in a company exception remove no one.
        Assert.Equal("A,B", await ForPermission(new() { Scope = ScopeEnum.Units, Exception = new() { Company = new() { WorkLocations = null, Departments = null } } }));
    }

    [Fact]
    public async Task Inactive_details_are_left_out()
    {
        // E's active details are in dimension 2 and its inactive details in dimension 1. E must
        // never match a dimension 1 criterion.
        var e = Data.Placeholder(_companyId, "E", 2, 1);
        await _app.CreateEmployeePlaceholderAsync(e, isConsumer: false);

        // E counts in the unfiltered list because it has active details.
        Assert.Equal("A,B,E", await ForEmployee(new()));
        // Designation 1 belongs only to E's inactive details, so E is not matched.
        Assert.Equal("A", await ForEmployee(new() { Designations = [Id(Data.Designation1)] }));
        Assert.Equal("A", await ForEmployee(new() { Scope = ScopeEnum.Units, Company = new() { Departments = [Department(Data.Department1)] } }));
        Assert.Equal("A", await ForPermission(new() { Units = [new() { Id = Data.Unit1, Departments = [Id(Data.Department1)] }] }));
    }
}
