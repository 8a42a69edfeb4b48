// Stand-in for ABP's localization, virtual-file, validation and ASP.NET Core MVC pieces
// (Volo.Abp.Localization, Volo.Abp.VirtualFileSystem, Volo.Abp.Validation,
// Volo.Abp.AspNetCore.Mvc, Localization.Resources.AbpUi); own code, not ABP's.
// The options are plain holders: nothing here localizes or serves files.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Volo.Abp.Modularity;

namespace Volo.Abp.Localization
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LocalizationResourceNameAttribute : Attribute
    {
        public string Name { get; }

        public LocalizationResourceNameAttribute(string name)
        {
            Name = name;
        }
    }

    public class LocalizationResource
    {
        public Type ResourceType { get; }
        public string DefaultCultureName { get; }
        public List<Type> BaseResourceTypes { get; } = new();

        public LocalizationResource(Type resourceType, string defaultCultureName)
        {
            ResourceType = resourceType;
            DefaultCultureName = defaultCultureName;
        }

        public LocalizationResource AddBaseTypes(params Type[] types)
        {
            BaseResourceTypes.AddRange(types);
            return this;
        }
    }

    public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
    {
        public LocalizationResource Add<TResource>(string defaultCultureName = null)
        {
            var resource = new LocalizationResource(typeof(TResource), defaultCultureName);
            Add(typeof(TResource), resource);
            return resource;
        }

        public LocalizationResource Get<TResource>()
        {
            return TryGetValue(typeof(TResource), out var resource)
                ? resource
                : throw new InvalidOperationException($"No localization resource {typeof(TResource).FullName} was added.");
        }
    }

    public class AbpLocalizationOptions
    {
        public LocalizationResourceDictionary Resources { get; } = new();
    }
}

namespace Volo.Abp.Localization.ExceptionHandling
{
    public class AbpExceptionLocalizationOptions
    {
        public Dictionary<string, Type> ErrorCodeNamespaceMappings { get; } = new();

        public void MapCodeNamespace(string errorCodeNamespace, Type type)
        {
            ErrorCodeNamespaceMappings[errorCodeNamespace] = type;
        }
    }
}

namespace Volo.Abp.VirtualFileSystem
{
    public class VirtualFileSetList : List<Assembly>
    {
        /// <summary>
        /// Only records the assembly; ABP's AddEmbedded also takes an optional base namespace and
        /// base folder.
        /// </summary>
        public void AddEmbedded<T>() => Add(typeof(T).Assembly);
    }

    public class AbpVirtualFileSystemOptions
    {
        public VirtualFileSetList FileSets { get; } = new();
    }
}

namespace Volo.Abp.Validation
{
    public class AbpValidationModule : AbpModule { }
}

namespace Volo.Abp.Validation.Localization
{
    public class AbpValidationResource { }
}

namespace Localization.Resources.AbpUi
{
    public class AbpUiResource { }
}

namespace Volo.Abp.AspNetCore.Mvc
{
    /// <summary>
    /// Holds only LocalizationResource; ABP's AbpControllerBase also supplies a localizer built
    /// from it, the object mapper and the current user.
    /// </summary>
    public abstract class AbpControllerBase : ControllerBase
    {
        protected Type LocalizationResource { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpMvcBuilderExtensions
    {
        public static IMvcBuilder AddApplicationPartIfNotExists(this IMvcBuilder builder, Assembly assembly)
        {
            if (!builder.PartManager.ApplicationParts.OfType<AssemblyPart>().Any(p => p.Assembly == assembly))
            {
                builder.PartManager.ApplicationParts.Add(new AssemblyPart(assembly));
            }
            return builder;
        }
    }
}
