// Stand-in for ABP's MongoDB integration (Volo.Abp.MongoDB, Volo.Abp.Data,
// Volo.Abp.Domain.Repositories.MongoDB); own code, not ABP's. The context runs on a real
// MongoClient (LINQ2 provider, Guids as standard UUIDs) from the connection string that
// [ConnectionStringName] names in configuration.
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Modularity;
using Volo.Abp.MongoDB;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Data
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ConnectionStringNameAttribute : Attribute
    {
        public string Name { get; }

        public ConnectionStringNameAttribute(string name)
        {
            Name = name;
        }
    }
}

namespace Volo.Abp.MongoDB
{
    public class AbpMongoDbModule : AbpModule { }

    public interface IAbpMongoDbContext
    {
        IMongoDatabase Database { get; }
    }

    public interface IMongoModelBuilder { }

    internal class MongoModelBuilder : IMongoModelBuilder { }

    public abstract class AbpMongoDbContext : IAbpMongoDbContext
    {
        public IMongoDatabase Database { get; private set; }

        /// <summary>The collection of <typeparamref name="T"/>, named after the type.</summary>
        public IMongoCollection<T> Collection<T>() => Database.GetCollection<T>(typeof(T).Name);

        protected virtual void CreateModel(IMongoModelBuilder modelBuilder) { }

        internal void Initialize(IMongoDatabase database)
        {
            // The builder has no members, so an override of CreateModel can configure nothing
            // here, unlike ABP, where it sets collection names and class maps.
            CreateModel(new MongoModelBuilder());
            Database = database;
        }
    }

    public interface IMongoDbContextProvider<TMongoDbContext> where TMongoDbContext : IAbpMongoDbContext
    {
        Task<TMongoDbContext> GetDbContextAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>Creates the context once, on first use, and hands the same one out after.</summary>
    public class MongoDbContextProvider<TMongoDbContext> : IMongoDbContextProvider<TMongoDbContext>
        where TMongoDbContext : AbpMongoDbContext
    {
        private readonly Lazy<TMongoDbContext> _context;

        public MongoDbContextProvider(IServiceProvider serviceProvider, IConfiguration configuration)
        {
            // One context per provider, and the provider is a singleton, so the whole application
            // shares one context and one MongoClient; ABP's provider resolves the context through
            // the current unit of work instead.
            _context = new Lazy<TMongoDbContext>(() =>
            {
                var name = typeof(TMongoDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()?.Name ?? "Default";
                var connectionString = configuration.GetConnectionString(name)
                    ?? throw new InvalidOperationException($"No connection string '{name}' in configuration (ConnectionStrings:{name}).");
#pragma warning disable CS0618
                BsonDefaults.GuidRepresentationMode = GuidRepresentationMode.V3;
                BsonSerializer.TryRegisterSerializer(new GuidSerializer(GuidRepresentation.Standard));
                var url = MongoUrl.Create(connectionString);
                var settings = MongoClientSettings.FromUrl(url);
                settings.LinqProvider = LinqProvider.V2;
#pragma warning restore CS0618

                var context = ActivatorUtilities.CreateInstance<TMongoDbContext>(serviceProvider);
                context.Initialize(new MongoClient(settings).GetDatabase(url.DatabaseName ?? name));
                return context;
            });
        }

        public Task<TMongoDbContext> GetDbContextAsync(CancellationToken cancellationToken = default) => Task.FromResult(_context.Value);
    }

    public class AbpMongoDbContextRegistrationOptions
    {
        public bool RegisterDefaultRepositories { get; private set; }

        /// <summary>Held only: the module's repository is registered by convention.</summary>
        public void AddDefaultRepositories(bool includeAllEntities = false)
        {
            RegisterDefaultRepositories = true;
        }
    }
}

namespace Volo.Abp.Domain.Repositories.MongoDB
{
    /// <summary>
    /// Only collection access is offered; ABP's MongoDbRepository also provides insert, get, update
    /// and delete methods and applies the soft-delete and tenant filters.
    /// </summary>
    public class MongoDbRepository<TMongoDbContext, TEntity, TKey> : IRepository<TEntity, TKey>, ITransientDependency, IHasLazyServiceProvider
        where TMongoDbContext : AbpMongoDbContext
    {
        private readonly IMongoDbContextProvider<TMongoDbContext> _dbContextProvider;

        public IServiceProvider LazyServiceProvider { get; set; }

        public ICurrentTenant CurrentTenant => LazyServiceProvider.GetRequiredService<ICurrentTenant>();

        public MongoDbRepository(IMongoDbContextProvider<TMongoDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        protected Task<TMongoDbContext> GetDbContextAsync(CancellationToken cancellationToken = default)
            => _dbContextProvider.GetDbContextAsync(cancellationToken);

        protected async Task<IMongoCollection<TEntity>> GetCollectionAsync(CancellationToken cancellationToken = default)
            => (await GetDbContextAsync(cancellationToken)).Collection<TEntity>();
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpMongoDbServiceCollectionExtensions
    {
        public static IServiceCollection AddMongoDbContext<TMongoDbContext>(this IServiceCollection services,
            Action<AbpMongoDbContextRegistrationOptions> optionsBuilder = null)
            where TMongoDbContext : AbpMongoDbContext
        {
            optionsBuilder?.Invoke(new AbpMongoDbContextRegistrationOptions());
            return services.AddSingleton<IMongoDbContextProvider<TMongoDbContext>, MongoDbContextProvider<TMongoDbContext>>();
        }
    }
}
