/*
 * Replaces an employee's placeholder details when an update message arrives. It reads the existing
 * details, creates a new details record from the message and marks the old one inactive. It then
 * republishes the input as EmployeePlaceholderUpdateSubscribedEvent on the injected IBus.
 */
using MassTransit;
using System.Threading.Tasks;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Consumers
{
    public class UpdateEmployeePlaceholderConsumer : IConsumer<UpdateEmployeePlaceholderEto>
    {
        private IEmployeePlaceholderAppService _appService;
        private IBus _localBus;
        public UpdateEmployeePlaceholderConsumer(IBus localBus, IEmployeePlaceholderAppService appService)
        {
            _appService = appService;
            _localBus = localBus;
        }
        public async Task Consume(ConsumeContext<UpdateEmployeePlaceholderEto> context)
        {
            var input = context.Message.PlaceholdersDetails;
            // Read before the create, so the Id captured belongs to the record that existed before
            // this message.
            var oldPlaceholder = await _appService.GetPlaceholderDetailsAsync(input.EmployeeId);
            await _appService.CreatePlaceholderDetailsAsync(input.EmployeeId, input);
            await _appService.UpdatePlaceholderDetailsAsInActiveAsync(input.EmployeeId, oldPlaceholder.Id);
            await _localBus.Publish(new EmployeePlaceholderUpdateSubscribedEvent { PlaceholdersDetails = input });
        }
    }
}
