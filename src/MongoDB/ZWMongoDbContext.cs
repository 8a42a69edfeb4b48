/*
 * MongoDB context bound to the ZWPLMongoDb connection string that exposes employee placeholders as
 * a collection; building its model also registers a driver-wide convention that leaves null-valued
 * members out of stored documents.
 */
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Driver;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.MongoDB;
using ZENVELIX.Common.Placeholders.Employee.Domain.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.MongoDB;

[ConnectionStringName("ZWPLMongoDb")]
public class ZWMongoDbContext : AbpMongoDbContext, IZWMongoDbContext
{
    public IMongoCollection<EmployeePlaceholder> EmployeePlaceholders => Collection<EmployeePlaceholder>();

    protected override void CreateModel(IMongoModelBuilder modelBuilder)
    {
        base.CreateModel(modelBuilder);

        modelBuilder.Configure();
    }
}

public static class ZWMongoDbContextExtensions
{
    public static void Configure(this IMongoModelBuilder builder)
    {
        Check.NotNull(builder, nameof(builder));

        const string conventionName = "Ignore null values";
        var conventionPack = new ConventionPack {new IgnoreIfNullConvention(true)};
        // The filter t => true applies the convention to every type the driver serializes, not
        // just EmployeePlaceholder, because ConventionRegistry is global.
        ConventionRegistry.Register(conventionName, conventionPack, t => true);
    }
}
