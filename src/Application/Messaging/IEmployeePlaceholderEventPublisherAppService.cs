/*
 * Contract for sending the create and update placeholder events; the publisher service calls it
 * only after the store returns a non-null result.
 */
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using Volo.Abp.DependencyInjection;
using Volo.Abp.ObjectMapping;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging
{
    public interface IEmployeePlaceholderEventPublisherAppService : IApplicationService
    {
        Task PublishCreatedEmployeePlh(CreateEmployeePlaceholderEto createEmployeePlaceholderEto);
        Task PublishUpdatedEmployeePlh(UpdateEmployeePlaceholderEto updateEmployeePlaceholderEto);
    }
}
