/*
 * Event payloads carrying a single details record; the subscribed variant allows a null payload.
 */
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging
{
    public class NewPlaceholderDetailsPublishedEvent
    {
        public PlaceholdersDetailsDto PlaceholdersDto { get; set; }
    }

    public class NewPlaceholderDetailsSubscribedEvent
    {
        public PlaceholdersDetailsDto? PlaceholdersDto { get; set; }
    }
}
