/*
 * Builds the library's hosts as callers do, through ABP modules and in-memory configuration. All
 * hosts share one lazily started MongoStandInServer, and each host gets a new database name that
 * is also used in its RabbitMQ endpoint names. Data provides the two dimensions of seeded values,
 * and EventuallyAsync polls for results that messaging delivers later.
 */
using Example;
using MassTransit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MongoStandIn;
using Volo.Abp.Modularity;
using ZENVELIX.Common.Enums.Shared;
using ZENVELIX.Common.Objects.Shared;
using ZENVELIX.Common.Placeholders.Employee;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

namespace ZENVELIX.Common.Placeholders.Employee.Tests;

/// <summary>Builds the library's application as its callers do, against the MongoDB stand-in.</summary>
public static class TestApp
{
    /// <summary>
    /// Port 0 asks for any free port, and Settings reads back the actual Port. The first use starts
    /// the server for the whole test run.
    /// </summary>
    private static readonly Lazy<MongoStandInServer> Mongo = new(() => new MongoStandInServer(0));

    /// <summary>
    /// Naming the endpoints after the database keeps each host on its own queues, so hosts running
    /// at the same time do not consume each other's messages.
    /// </summary>
    private static Dictionary<string, string> Settings(string database) => new()
    {
        ["ConnectionStrings:ZWPLMongoDb"] = $"mongodb://127.0.0.1:{Mongo.Value.Port}/{database}",
        ["RabbitMq:Host"] = "rabbitmq://localhost",
        ["RabbitMq:CreateEndpoint"] = $"tests-create-{database}",
        ["RabbitMq:UpdateEndpoint"] = $"tests-update-{database}"
    };

    /// <summary>The application of <typeparamref name="TModule"/> on its own new database.</summary>
    public static IHost Build<TModule>() where TModule : AbpModule
    {
        // An empty builder loads no other configuration sources, so only these settings apply.
        var builder = Host.CreateEmptyApplicationBuilder(new HostApplicationBuilderSettings());
        builder.Configuration.AddInMemoryCollection(Settings(Guid.NewGuid().ToString("N")));
        builder.AddApplication<TModule>();
        return builder.Build();
    }

    public static IEmployeePlaceholderAppService Library() =>
        Build<EmployeePlaceholderLibHostModule>().Services.GetRequiredService<IEmployeePlaceholderAppService>();

    /// <summary>The example's `serve`, started on a free port; its address is the first of app.Urls.</summary>
    public static async Task<WebApplication> StartServeAsync()
    {
        // Using the ServeModule assembly as the application name makes ASP.NET Core treat that
        // assembly as the application being hosted.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(ServeModule).Assembly.GetName().Name,
            EnvironmentName = Environments.Development // checks the scopes of what the bus resolves
        });
        builder.Configuration.AddInMemoryCollection(Settings(Guid.NewGuid().ToString("N")));
        // Port 0 binds any free port, and the bound address is then listed in Urls.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.AddApplication<ServeModule>();
        // StartAsync returns only once the bus has started, so tests can publish right away.
        builder.Services.Configure<MassTransitHostOptions>(options => options.WaitUntilStarted = true);
        var app = builder.Build();
        app.MapControllers();
        await app.StartAsync();
        return app;
    }

    /// <summary>
    /// Reads up to 151 times, 200 ms apart, for about 30 seconds. It returns the last value even if
    /// done never held, which leaves the failure to the caller's assertions.
    /// </summary>
    public static async Task<T> EventuallyAsync<T>(Func<Task<T>> read, Func<T, bool> done)
    {
        for (var attempt = 0; ; attempt++)
        {
            var value = await read();
            if (done(value) || attempt == 150)
            {
                return value;
            }
            await Task.Delay(200);
        }
    }
}

/// <summary>Placeholders for the tests: units, departments, locations and designations 1 and 2.</summary>
public static class Data
{
    /// <summary>
    /// Static fields are created once per test run and shared by every test. Each test still uses
    /// its own company id.
    /// </summary>
    public static readonly Guid Unit1 = Guid.NewGuid(), Unit2 = Guid.NewGuid(), Department1 = Guid.NewGuid(),
        Department2 = Guid.NewGuid(), Location1 = Guid.NewGuid(), Location2 = Guid.NewGuid(),
        Designation1 = Guid.NewGuid(), Designation2 = Guid.NewGuid();

    /// <summary>Details in unit, department, location and designation 1 or 2; male, single, Indian for 1.</summary>
    public static PlaceholdersDetailsDto Details(Guid employeeId, int dimension, bool isActive = true) => new()
    {
        Id = Guid.NewGuid(),
        EmployeeId = employeeId,
        IsActive = isActive,
        Gender = dimension == 1 ? GenderEnum.Male : GenderEnum.Female,
        MaritalStatus = dimension == 1 ? MaritalStatusEnum.Single : MaritalStatusEnum.Married,
        Nationality = dimension == 1 ? CountryEnum.India : CountryEnum.UnitedArabEmirates,
        DateOfJoining = new DateTime(2024, 1, dimension, 0, 0, 0, DateTimeKind.Utc),
        Unit = new IdMultiLingualNamesDict { Id = dimension == 1 ? Unit1 : Unit2 },
        Department = new IdMultiLingualNamesDict { Id = dimension == 1 ? Department1 : Department2 },
        WorkLocation = new IdMultiLingualNamesDict { Id = dimension == 1 ? Location1 : Location2 },
        Designation = new IdMultiLingualNamesDict { Id = dimension == 1 ? Designation1 : Designation2 }
    };

    /// <summary>A placeholder whose first details (of the dimensions given) are active, the others inactive.</summary>
    public static EmployeePlaceholderDto Placeholder(Guid companyId, string code, params int[] activeThenInactive)
    {
        var id = Guid.NewGuid();
        // Only index 0 is active. For example, Placeholder(c, "E", 2, 1) gives active dimension 2
        // details followed by inactive dimension 1 details.
        var details = activeThenInactive.Select((d, i) => Details(id, d, isActive: i == 0)).ToList();
        // The code and company are copied onto each details entry to match the placeholder's own.
        details.ForEach(d => { d.EmployeeCode = code; d.CompanyId = companyId; });
        return new EmployeePlaceholderDto { Id = id, CompanyId = companyId, EmployeeCode = code, PlaceholdersDetails = details };
    }

    /// <summary>Stores A (dimension 1) and B (dimension 2) in a new company, and X (dimension 1) in another.</summary>
    public static async Task<(Guid CompanyId, EmployeePlaceholderDto A, EmployeePlaceholderDto B)> SeedAsync(IEmployeePlaceholderAppService app)
    {
        var companyId = Guid.NewGuid();
        var a = Placeholder(companyId, "A", 1);
        var b = Placeholder(companyId, "B", 2);
        // X goes into a new company id that is never returned, so it only tests that results stay
        // within the company.
        foreach (var placeholder in new[] { a, b, Placeholder(Guid.NewGuid(), "X", 1) })
        {
            await app.CreateEmployeePlaceholderAsync(placeholder, isConsumer: false);
        }
        return (companyId, a, b);
    }

    /// <summary>
    /// Sorting makes the result independent of the store's order. An empty input gives "".
    /// </summary>
    public static string Codes(IEnumerable<EmployeePlaceholderDto> placeholders) =>
        string.Join(",", placeholders.Select(p => p.EmployeeCode).OrderBy(c => c));
}
