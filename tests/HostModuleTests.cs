/*
 * Checks that the host module resolves the app service to EmployeePlaceholderAppService, and that
 * GetPlaceholder gives new detail ids only when isConsumer is true.
 */
using ZENVELIX.Common.Placeholders.Employee.Application.AppService.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Tests;

public class HostModuleTests
{
    [Fact]
    public void Host_module_gives_the_app_service_that_renews_detail_ids_only_for_isConsumer()
    {
        var service = Assert.IsType<EmployeePlaceholderAppService>(TestApp.Library());
        // Builds an active dimension 1 detail and an inactive dimension 2 detail. The dto is only
        // mapped here and never stored.
        var dto = Data.Placeholder(Guid.NewGuid(), "A", 1, 2);
        var givenIds = dto.PlaceholdersDetails.Select(d => d.Id).ToList();

        var renewed = service.GetPlaceholder(dto, isConsumer: true);
        var kept = service.GetPlaceholder(dto, isConsumer: false);

        Assert.Equal((dto.Id, dto.CompanyId, "A"), (renewed.Id, renewed.CompanyId, renewed.EmployeeCode));
        // Both renewed ids must be new, and they must differ from each other.
        Assert.Equal(2, renewed.PlaceholdersDetails.Select(d => d.Id).Except(givenIds).Distinct().Count());
        Assert.Equal(givenIds, kept.PlaceholdersDetails.Select(d => d.Id));
        // When ids are kept, the active flags keep their given order as well.
        Assert.Equal(new[] { true, false }, kept.PlaceholdersDetails.Select(d => d.IsActive));
    }
}
