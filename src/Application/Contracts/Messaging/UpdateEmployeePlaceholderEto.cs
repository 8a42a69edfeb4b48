/*
 * Event payloads carrying a details record for updates; the outgoing one allows null, the
 * subscribed one does not.
 */
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging
{
    public class UpdateEmployeePlaceholderEto
    {
        public PlaceholdersDetailsDto? PlaceholdersDetails { get; set; }
    }
    public class EmployeePlaceholderUpdateSubscribedEvent
    {
        public PlaceholdersDetailsDto PlaceholdersDetails { get; set; }
    }
}
