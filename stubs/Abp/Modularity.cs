// Stand-in for ABP's module system (Volo.Abp, Volo.Abp.Modularity); own code, not ABP's.
// Loads modules along [DependsOn] in dependency order, runs PreConfigureServices and
// ConfigureServices, and registers the modules' classes by convention.
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Guids;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp
{
    public static class Check
    {
        public static T NotNull<T>(T value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
            return value;
        }
    }

    public class BusinessException : Exception
    {
        public string Code { get; }

        /// <summary>
        /// Takes only a code and a message; ABP's BusinessException also takes details, an inner
        /// exception and a log level.
        /// </summary>
        public BusinessException(string code = null, string message = null) : base(message)
        {
            Code = code;
        }
    }
}

namespace Volo.Abp.Modularity
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependsOnAttribute : Attribute
    {
        public Type[] DependedTypes { get; }

        public DependsOnAttribute(params Type[] dependedTypes)
        {
            DependedTypes = dependedTypes;
        }
    }

    public class ServiceConfigurationContext
    {
        public IServiceCollection Services { get; }

        public ServiceConfigurationContext(IServiceCollection services)
        {
            Services = services;
        }
    }

    public abstract class AbpModule
    {
        internal ServiceConfigurationContext ServiceConfigurationContext { get; set; }

        public virtual void PreConfigureServices(ServiceConfigurationContext context) { }

        public virtual void ConfigureServices(ServiceConfigurationContext context) { }

        protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
        {
            ServiceConfigurationContext.Services.Configure(configureOptions);
        }

        protected void PreConfigure<TOptions>(Action<TOptions> configureOptions)
        {
            ServiceConfigurationContext.Services.GetPreConfigureActions<TOptions>().Add(configureOptions);
        }
    }

    internal class PreConfigureActionList<TOptions> : List<Action<TOptions>> { }
}

namespace Volo.Abp.DependencyInjection
{
    /// <summary>Classes registered as transient, as themselves and their matching I-interfaces.</summary>
    public interface ITransientDependency { }

    /// <summary>Gets the service provider after construction (ABP injects it as a property).</summary>
    public interface IHasLazyServiceProvider
    {
        IServiceProvider LazyServiceProvider { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpServiceCollectionExtensions
    {
        /// <summary>Builds the application of <typeparamref name="TStartupModule"/> and the modules it depends on into the host's services.</summary>
        public static IServiceCollection AddApplication<TStartupModule>(this IHostApplicationBuilder builder)
            where TStartupModule : AbpModule
        {
            // Unlike ABP, there is no PostConfigureServices pass and no application-initialization
            // step afterwards, so modules only get PreConfigureServices and ConfigureServices, and
            // nothing like InitializeApplication exists.
            var services = builder.Services;
            services.Replace(ServiceDescriptor.Singleton<IConfiguration>(builder.Configuration));
            var modules = new List<AbpModule>();
            AddInDependencyOrder(typeof(TStartupModule), modules, new HashSet<Type>());

            services.TryAddSingleton<IGuidGenerator, SimpleGuidGenerator>();
            services.TryAddSingleton<ICurrentTenant, CurrentTenant>();

            var context = new ServiceConfigurationContext(services);
            foreach (var module in modules)
            {
                module.ServiceConfigurationContext = context;
                module.PreConfigureServices(context);
            }

            var registered = new HashSet<Assembly> { typeof(AbpModule).Assembly };
            foreach (var module in modules)
            {
                if (registered.Add(module.GetType().Assembly))
                {
                    RegisterByConvention(services, module.GetType().Assembly);
                }
                module.ConfigureServices(context);
            }
            return services;
        }

        public static IConfiguration GetConfiguration(this IServiceCollection services)
        {
            return (IConfiguration)services.LastOrDefault(d => d.ServiceType == typeof(IConfiguration))?.ImplementationInstance
                ?? throw new InvalidOperationException("No IConfiguration: build the application with AddApplication.");
        }

        public static TOptions ExecutePreConfiguredActions<TOptions>(this IServiceCollection services, TOptions options)
        {
            foreach (var action in services.GetPreConfigureActions<TOptions>())
            {
                action(options);
            }
            return options;
        }

        internal static List<Action<TOptions>> GetPreConfigureActions<TOptions>(this IServiceCollection services)
        {
            var actions = (PreConfigureActionList<TOptions>)services
                .FirstOrDefault(d => d.ServiceType == typeof(PreConfigureActionList<TOptions>))?.ImplementationInstance;
            if (actions == null)
            {
                actions = new PreConfigureActionList<TOptions>();
                services.AddSingleton(actions);
            }
            return actions;
        }

        private static void AddInDependencyOrder(Type moduleType, List<AbpModule> modules, HashSet<Type> visited)
        {
            if (!visited.Add(moduleType))
            {
                return;
            }
            foreach (var dependency in moduleType.GetCustomAttributes<DependsOnAttribute>().SelectMany(a => a.DependedTypes))
            {
                AddInDependencyOrder(dependency, modules, visited);
            }
            modules.Add((AbpModule)Activator.CreateInstance(moduleType)!);
        }

        private static void RegisterByConvention(IServiceCollection services, Assembly assembly)
        {
            // Only ITransientDependency classes are registered; ABP's conventions also cover the
            // singleton and scoped marker interfaces and attribute-based registration.
            var types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                && typeof(ITransientDependency).IsAssignableFrom(t));
            foreach (var type in types)
            {
                services.AddTransient(type, provider =>
                {
                    var instance = ActivatorUtilities.CreateInstance(provider, type);
                    if (instance is IHasLazyServiceProvider hasProvider)
                    {
                        hasProvider.LazyServiceProvider = provider;
                    }
                    return instance;
                });
                foreach (var serviceInterface in type.GetInterfaces().Where(i => i.Name.StartsWith('I') && !i.IsGenericType
                             && type.Name.EndsWith(i.Name.Substring(1))))
                {
                    services.AddTransient(serviceInterface, provider => provider.GetRequiredService(type));
                }
            }
        }
    }
}
