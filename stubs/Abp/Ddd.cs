// Stand-in for ABP's DDD layers (entities, DTOs, application and domain services, Guids,
// multi-tenancy, unit-of-work options and the framework modules); own code, not ABP's.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Guids;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.Domain
{
    public class AbpDddDomainModule : AbpModule { }
}

namespace Volo.Abp.Application
{
    public class AbpDddApplicationModule : AbpModule { }

    public class AbpDddApplicationContractsModule : AbpModule { }
}

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationModule : AbpModule { }
}

namespace Volo.Abp.Autofac
{
    /// <summary>The stand-in keeps Microsoft's container; this module only takes its place in [DependsOn].</summary>
    public class AbpAutofacModule : AbpModule { }
}

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; protected set; }

        protected Entity() { }

        protected Entity(TKey id)
        {
            Id = id;
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    /// <summary>
    /// Carries only IsDeleted here; ABP's FullAuditedEntity also has creation, modification and
    /// deletion times and user ids.
    /// </summary>
    public abstract class FullAuditedEntity<TKey> : Entity<TKey>
    {
        public virtual bool IsDeleted { get; set; }

        protected FullAuditedEntity() { }

        protected FullAuditedEntity(TKey id) : base(id) { }
    }
}

namespace Volo.Abp.Domain.Repositories
{
    /// <summary>
    /// Empty in this stub, while ABP's IRepository declares query, insert, update and delete
    /// methods.
    /// </summary>
    public interface IRepository<TEntity, TKey> { }
}

namespace Volo.Abp.Domain.Services
{
    public abstract class DomainService : ITransientDependency { }
}

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; }
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService { }

    public abstract class ApplicationService : IApplicationService, ITransientDependency, IHasLazyServiceProvider
    {
        /// <summary>
        /// A plain IServiceProvider set after construction here; in ABP this property is an
        /// IAbpLazyServiceProvider.
        /// </summary>
        public IServiceProvider LazyServiceProvider { get; set; }

        /// <summary>Chooses the IObjectMapper&lt;context&gt; that ObjectMapper uses; null for the plain IObjectMapper.</summary>
        protected Type ObjectMapperContext { get; set; }

        protected IObjectMapper ObjectMapper => ObjectMapperContext == null
            ? LazyServiceProvider.GetRequiredService<IObjectMapper>()
            : (IObjectMapper)LazyServiceProvider.GetRequiredService(typeof(IObjectMapper<>).MakeGenericType(ObjectMapperContext));

        protected IGuidGenerator GuidGenerator => LazyServiceProvider.GetRequiredService<IGuidGenerator>();
    }
}

namespace Volo.Abp.Guids
{
    public interface IGuidGenerator
    {
        Guid Create();
    }

    public class SimpleGuidGenerator : IGuidGenerator
    {
        public Guid Create() => Guid.NewGuid();
    }
}

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }

    public interface ICurrentTenant
    {
        Guid? Id { get; }
    }

    /// <summary>No tenant resolution here: the host side, Id null unless set.</summary>
    public class CurrentTenant : ICurrentTenant
    {
        public Guid? Id { get; set; }
    }
}

namespace Volo.Abp.Uow
{
    public enum UnitOfWorkTransactionBehavior
    {
        Auto,
        Enabled,
        Disabled
    }

    public class AbpUnitOfWorkDefaultOptions
    {
        public UnitOfWorkTransactionBehavior TransactionBehavior { get; set; }
    }
}
