/*
 * Registers two-way AutoMapper maps between the placeholder entities and their DTOs for the
 * service's ObjectMapper calls; the service maps flattened lists with a configuration of its own.
 */
using AutoMapper;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Application.AutoMapper
{
    public class ApplicationAutoMapperProfile : Profile
    {
        public ApplicationAutoMapperProfile()
        {
            CreateMap<EmployeePlaceholder, EmployeePlaceholderDto>().ReverseMap();
            CreateMap<PlaceholdersDetails, PlaceholdersDetailsDto>().ReverseMap();
            CreateMap<EmployeePlaceholderFlattened, EmployeePlaceholderFlattenedDto>().ReverseMap();
        }
    }
}
