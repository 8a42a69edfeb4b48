/*
 * Event payloads that wrap a whole employee placeholder DTO; the create event is the one the
 * publisher service sends.
 */
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging
{
    public class CreateEmployeePlaceholderEto
    {
        /// <summary>
        /// Set by the publisher only from a non-null create result.
        /// </summary>
        public EmployeePlaceholderDto EmployeePlaceholder { get; set; }
    }

    public class EmployeePlaceholderPublishedEvent
    {
        public EmployeePlaceholderDto EmployeePlaceholder { get; set; }
    }

    public class EmployeePlaceholderCreateSubscribedEvent
    {
        public EmployeePlaceholderDto EmployeePlaceholder { get; set; }
    }
}
