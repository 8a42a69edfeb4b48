using MongoDB.Driver;
using Volo.Abp.Data;
using Volo.Abp.MongoDB;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB
{
    /// <summary>
    /// ABP looks up the connection string by this name for the context.
    /// </summary>
    [ConnectionStringName("ZWPLMongoDb")]
    public interface IZWMongoDbContext : IAbpMongoDbContext
    {
        /// <summary>
        /// Only collection exposed, holding the employee placeholder aggregates.
        /// </summary>
        IMongoCollection<EmployeePlaceholder> EmployeePlaceholders { get; }
    }
}
