/*
 * Runs J5 to J10 on an application built by the host module, each test on a new database. The
 * tests cover lookups by id, by code and by company and code, reading the active details, marking
 * details inactive and published, both applicability filters, and the basics and flattened
 * projections. Several tests reverse the details list to show that the active entry is found
 * wherever it stands.
 */
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Tests;

/// <summary>J5 to J10 through the application built from the host module, on the MongoDB stand-in.</summary>
public class QueryJobTests
{
    [Fact]
    public async Task J5_looks_up_placeholders_by_company_employee_id_and_code()
    {
        var app = TestApp.Library();
        var (companyId, a, b) = await Data.SeedAsync(app);
        // I's only details are inactive.
        var inactive = Data.Placeholder(companyId, "I", 1);
        inactive.PlaceholdersDetails[0].IsActive = false;
        await app.CreateEmployeePlaceholderAsync(inactive, isConsumer: false);

        // The company list still includes I, although the single lookup by id does not.
        Assert.Equal("A,B,I", Data.Codes(await app.GetEmployeePlaceholderListAsync(companyId)));
        Assert.Equal("A", (await app.GetEmployeePlaceholderAsync(a.Id)).EmployeeCode);
        // A placeholder with no active details reads as null by id.
        Assert.Null(await app.GetEmployeePlaceholderAsync(inactive.Id));
        // Looking up by code alone needs no company id.
        Assert.Equal(b.Id, (await app.GetEmployeePlaceholderAsync("B")).Id);
        Assert.Equal(a.Id, (await app.GetEmployeePlaceholderAsync(companyId, "A")).Id);
        // X exists, but in another company, so the lookup by company and code gives null.
        Assert.Null(await app.GetEmployeePlaceholderAsync(companyId, "X"));
    }

    [Fact]
    public async Task J6_gives_the_active_details_of_an_employee()
    {
        var app = TestApp.Library();
        var placeholder = Data.Placeholder(Guid.NewGuid(), "A", 2, 1);
        // Reversing puts the inactive details first, so the active details end up at index 1.
        placeholder.PlaceholdersDetails.Reverse();
        await app.CreateEmployeePlaceholderAsync(placeholder, isConsumer: false);

        var details = await app.GetPlaceholderDetailsAsync(placeholder.Id);

        Assert.Equal(placeholder.PlaceholdersDetails[1].Id, details.Id);
        Assert.Equal(Data.Department2, details.Department.Id);
    }

    [Fact]
    public async Task J7_adds_details_and_marks_exactly_the_given_details_inactive_and_published()
    {
        var app = TestApp.Library();
        var (_, a, b) = await Data.SeedAsync(app);
        var oldId = a.PlaceholdersDetails[0].Id;

        // This adds active dimension 2 details to A, so A now has two active entries until the old
        // one is marked.
        var added = await app.CreatePlaceholderDetailsAsync(a.Id, Data.Details(a.Id, 2));

        Assert.True(await app.UpdatePlaceholderDetailsAsInActiveAsync(a.Id, oldId));
        Assert.True(await app.UpdatePlaceholderDetailsAsPublishedAsync(a.Id, added.Id));
        // Publishing the same details a second time returns false.
        Assert.False(await app.UpdatePlaceholderDetailsAsPublishedAsync(a.Id, added.Id));
        // B's details id under A's placeholder id matches nothing, so the call returns false and B
        // stays active.
        Assert.False(await app.UpdatePlaceholderDetailsAsInActiveAsync(a.Id, b.PlaceholdersDetails[0].Id));
        var stored = (await app.GetEmployeePlaceholderAsync(a.Id)).PlaceholdersDetails;
        // The stored order is the old details first, then the added ones.
        Assert.Equal(new[] { (oldId, false, false), (added.Id, true, true) }, stored.Select(d => (d.Id, d.IsActive, d.IsPublished)));
        Assert.True((await app.GetEmployeePlaceholderAsync(b.Id)).PlaceholdersDetails.Single().IsActive);
    }

    [Fact]
    public async Task J8_filters_by_applicability_for_a_permission()
    {
        var app = TestApp.Library();
        var (companyId, _, _) = await Data.SeedAsync(app);

        var result = await app.FilterByApplicableForPermissionAsync(companyId, new ApplicablesForPermission
        {
            Gender = [GenderEnum.Male, GenderEnum.Female],
            Designations = [new IdMultiLingualNamesDict { Id = Data.Designation2 }]
        });

        // Both genders are allowed, and designation 2 must also hold, so only B passes.
        Assert.Equal("B", Data.Codes(result));
    }

    [Fact]
    public async Task J9_filters_by_applicability_for_an_employee_with_basics_and_ids_lists()
    {
        var app = TestApp.Library();
        var (companyId, a, b) = await Data.SeedAsync(app);
        var female = new ApplicableForEmployee { Genders = [GenderEnum.Female] };

        Assert.Equal("B", Data.Codes(await app.FilterByApplicableForEmployeeAsync(companyId, female)));
        var basics = Assert.Single(await app.GetApplicableEmployeeBasicsList(companyId, female));
        // EmployeeId is the placeholder's id, while EmployeePlaceholderId is the id of its active
        // details.
        Assert.Equal((b.Id, b.PlaceholdersDetails[0].Id, "B", GenderEnum.Female, CountryEnum.UnitedArabEmirates),
            (basics.EmployeeId, basics.EmployeePlaceholderId, basics.EmployeeCode, basics.Gender, basics.Nationality));
        // A null filter gives everyone in the company, A and B but not X.
        var everyone = await app.GetApplicableEmployeeBasicsList(companyId, null);
        Assert.Equal(new[] { a.Id, b.Id }.Order(), everyone.Select(e => e.EmployeeId).Order());
        Assert.Equal(new[] { b.Id }, await app.GetApplicableEmployeeIdsList(companyId, female));

        // the basics come from the active details, wherever they stand in the list
        var moved = Data.Placeholder(companyId, "M", 1, 2);
        moved.PlaceholdersDetails.Reverse();
        await app.CreateEmployeePlaceholderAsync(moved, isConsumer: false);
        var male = Assert.Single(await app.GetApplicableEmployeeBasicsList(companyId, new ApplicableForEmployee { Genders = [GenderEnum.Male] }), e => e.EmployeeCode == "M");
        // M's active details sit at index 1 after the reverse, and the basics take their id,
        // gender and flag from them.
        Assert.Equal((moved.PlaceholdersDetails[1].Id, GenderEnum.Male, true), (male.EmployeePlaceholderId, male.Gender, male.IsActive));
    }

    [Fact]
    public async Task J10_gives_the_flattened_list_of_the_given_employees()
    {
        var app = TestApp.Library();
        var (companyId, a, _) = await Data.SeedAsync(app);
        var moved = Data.Placeholder(companyId, "M", 1, 2);
        // After the reverse, M's inactive dimension 2 details come first. Those carry a joining
        // day of 2, female gender and married status.
        moved.PlaceholdersDetails.Reverse();
        await app.CreateEmployeePlaceholderAsync(moved, isConsumer: false);

        var flattened = await app.GetFlattenedListAsync(companyId, [a.Id, moved.Id]);

        // Both rows show dimension 1 values, so M's row comes from its active details and not from
        // the first entry in the list.
        Assert.Equal(new[] { (a.Id, "A", companyId, GenderEnum.Male, MaritalStatusEnum.Single, new DateTime(2024, 1, 1), true),
                (moved.Id, "M", companyId, GenderEnum.Male, MaritalStatusEnum.Single, new DateTime(2024, 1, 1), true) },
            flattened.OrderBy(f => f.EmployeeCode).Select(f => (f.EmployeeId, f.EmployeeCode, f.CompanyId, f.Gender, f.MaritalStatus, f.DateOfJoining.Date, f.IsActive)));
    }
}
