/*
 * Handles a create message from the RabbitMQ placeholder bus: it saves the carried DTO through the
 * app service, then republishes the same DTO as EmployeePlaceholderCreateSubscribedEvent on the
 * injected IBus. The publish only runs after the save completes.
 */
using MassTransit;
using System.Threading.Tasks;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Consumers
{
    public class CreateEmployeePlaceholderConsumer : IConsumer<CreateEmployeePlaceholderEto>
    {
        private readonly IEmployeePlaceholderAppService _appService;
        private readonly IBus _localBus;
        public CreateEmployeePlaceholderConsumer(IBus localBus, IEmployeePlaceholderAppService appService)
        {
            _appService = appService;
            _localBus = localBus;
        }
        public async Task Consume(ConsumeContext<CreateEmployeePlaceholderEto> context)
        {
            var dto = context.Message.EmployeePlaceholder;
            // Passing false keeps the detail Ids from the message instead of generating new ones.
            await _appService.CreateEmployeePlaceholderAsync(dto, isConsumer: false);
            await _localBus.Publish(new EmployeePlaceholderCreateSubscribedEvent { EmployeePlaceholder = dto });
        }
    }
}
