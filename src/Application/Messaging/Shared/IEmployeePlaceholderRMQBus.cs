using MassTransit;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Shared
{
    /// <summary>The RabbitMQ bus of the placeholders, kept apart from the service's own IBus.</summary>
    public interface IEmployeePlaceholderRMQBus : IBus
    {
    }
}
