/*
 * Creates or updates an employee placeholder through the placeholder app service, then publishes
 * an event carrying the stored result. Both methods throw BusinessException when the input is null
 * and also when the store call returns null, so an event is published only for a non-null result.
 * The update path runs in a fixed order: read the current details, create the new details, mark
 * the earlier details inactive, then publish. The class keeps no state of its own beyond the two
 * injected services.
 */
using System;
using System.Threading.Tasks;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholderPublisher;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;
using ZENVELIX.Common.Placeholders.Employee.Application.Messaging;
using Volo.Abp.MultiTenancy;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Guids;
using Volo.Abp.ObjectMapping;
using Volo.Abp;

namespace ZENVELIX.Common.Placeholders.Employee.Application.AppService.EmployeePlaceholderPublisher
{
    /// <summary>
    /// Registered as transient, so each resolution gets a new instance with its own injected
    /// services.
    /// </summary>
    public class EmployeePlaceholderPublisherAppService : BaseEmployeePlaceholderAppService, IEmployeePlaceholderPublisherAppService, ITransientDependency
    {
        private readonly IEmployeePlaceholderEventPublisherAppService _employeePlaceholderEventPublisherAppService;
        private readonly IEmployeePlaceholderAppService _appService;

        public EmployeePlaceholderPublisherAppService(IEmployeePlaceholderAppService appService, IEmployeePlaceholderEventPublisherAppService employeePlaceholderEventPublisherAppService)
        {
            _appService = appService;
            _employeePlaceholderEventPublisherAppService = employeePlaceholderEventPublisherAppService;
        }

        /// <summary>
        /// The parameter is nullable here, while the interface declares it non-nullable, so the
        /// null check is the only guard against a null DTO.
        /// </summary>
        public async Task CreateEmployeePlaceholderAndPublish(EmployeePlaceholderDto? input)
        {
            if (input != null)
            {
                // isConsumer is always passed as true from this path.
                var response = await _appService.CreateEmployeePlaceholderAsync(input, isConsumer: true);
                if (response != null)
                {
                    await _employeePlaceholderEventPublisherAppService.PublishCreatedEmployeePlh(new CreateEmployeePlaceholderEto
                    {
                        EmployeePlaceholder = response
                    });
                }
                else
                {
                    // Reached when the input was non-null but the create call returned null, so no
                    // event is published.
                    throw new BusinessException(code: "TestCode1", message: "Placeholder is Empty");
                }
            }
            else
            {
                // Thrown before any service call, so a null input never touches the store.
                throw new BusinessException(code: "TestCode2", message: "Cannot be NULL or Empty");
            }
        }

        /// <summary>
        /// empId is the key for the new details record, while input.EmployeeId is used to find and
        /// deactivate the earlier record, so the two values are used separately.
        /// </summary>
        public async Task UpdateEmployeePlaceholderAndPublish(Guid empId, PlaceholdersDetailsDto input)
        {
            if (input != null)
            {
                // Read before the new details are created, so oldPlaceholder is the record that
                // was current before this update.
                var oldPlaceholder = await _appService.GetPlaceholderDetailsAsync(input.EmployeeId);
                var placeholdersDetails = await _appService.CreatePlaceholderDetailsAsync(empId, input);

                // Runs before the null check on the new details, so the earlier record is marked
                // inactive whether or not the create call returned a result.
                await _appService.UpdatePlaceholderDetailsAsInActiveAsync(input.EmployeeId, oldPlaceholder.Id);
                if (placeholdersDetails != null)
                {
                    await _employeePlaceholderEventPublisherAppService.PublishUpdatedEmployeePlh(new UpdateEmployeePlaceholderEto
                    {
                        PlaceholdersDetails = placeholdersDetails
                    });
                }
                else
                {
                    throw new BusinessException(code: "TestCode1", message: "Placeholder is Empty");
                }
            }
            else
            {
                throw new BusinessException(code: "TestCode2", message: "Cannot be NULL or Empty");
            }
        }
    }
}
