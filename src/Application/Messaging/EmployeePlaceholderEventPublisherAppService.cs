/*
 * Sends employee placeholder create and update events through the injected
 * IEmployeePlaceholderRMQBus. Each method awaits one publish call and returns no result.
 */
using System.Threading.Tasks;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;
using ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Shared;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging;

public class EmployeePlaceholderEventPublisherAppService : BaseEmployeePlaceholderAppService, IEmployeePlaceholderEventPublisherAppService
{
    private readonly IEmployeePlaceholderRMQBus _busControl;

    public EmployeePlaceholderEventPublisherAppService(IEmployeePlaceholderRMQBus busControl)
    {
        _busControl = busControl;
    }

    public async Task PublishCreatedEmployeePlh(CreateEmployeePlaceholderEto createEmployeePlaceholderEto)
    {
        // Only the EmployeePlaceholder property is passed, wrapped in an anonymous object, with
        // CreateEmployeePlaceholderEto as the type argument.
        await _busControl.Publish<CreateEmployeePlaceholderEto>(new { createEmployeePlaceholderEto.EmployeePlaceholder });
    }

    public async Task PublishUpdatedEmployeePlh(UpdateEmployeePlaceholderEto updateEmployeePlaceholderEto)
    {
        // Likewise, only PlaceholdersDetails is sent, under the UpdateEmployeePlaceholderEto type
        // argument.
        await _busControl.Publish<UpdateEmployeePlaceholderEto>(new { updateEmployeePlaceholderEto.PlaceholdersDetails });
    }
}
