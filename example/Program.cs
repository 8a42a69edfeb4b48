// serve                          : a consumer service (HTTP GETs on the Urls setting)
// publish create FILE            : store the placeholder in FILE and publish it
// publish update EMPLOYEEID FILE : store the details in FILE as the employee's active details and publish them
using System.Text.Json;
using Example;
using Volo.Abp;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholderPublisher;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;

// Web defaults read property names case-insensitively and write camelCase; indenting makes the
// printed record readable.
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true };

if (args is ["serve", ..])
{
    // Arguments after 'serve' become command-line configuration (such as --Urls), and settings
    // load from the binary's folder whatever the working directory.
    var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args[1..], ContentRootPath = AppContext.BaseDirectory });
    builder.AddApplication<ServeModule>();
    var app = builder.Build();
    app.MapControllers();
    await app.RunAsync();
    return 0;
}

// Only 'publish create FILE' (3 arguments) or 'publish update ID FILE' (4) pass, which keeps the
// args[2] and args[3] reads below in range; 'publish update FILE' exits with 2.
if (args is not (["publish", "create", _] or ["publish", "update", _, _]))
{
    Console.Error.WriteLine("usage: serve | publish create FILE | publish update EMPLOYEEID FILE");
    return 2;
}

var hostBuilder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { ContentRootPath = AppContext.BaseDirectory });
// Environment variables come last, so they override the JSON file's values.
hostBuilder.Configuration.AddJsonFile("appsettings.publish.json").AddEnvironmentVariables();
hostBuilder.AddApplication<PublishModule>();
using var host = hostBuilder.Build();
await host.StartAsync();
try
{
    var publisher = host.Services.GetRequiredService<IEmployeePlaceholderPublisherAppService>();
    Guid employeeId;
    if (args[1] == "create")
    {
        var placeholder = JsonSerializer.Deserialize<EmployeePlaceholderDto>(File.ReadAllText(args[2]), json);
        await publisher.CreateEmployeePlaceholderAndPublish(placeholder);
        employeeId = placeholder.Id;
    }
    else
    {
        employeeId = Guid.Parse(args[2]);
        var details = JsonSerializer.Deserialize<PlaceholdersDetailsDto>(File.ReadAllText(args[3]), json);
        await publisher.UpdateEmployeePlaceholderAndPublish(employeeId, details);
    }
    // Both branches end here: the record is read back by id, so the output shows what was stored.
    var stored = await host.Services.GetRequiredService<IEmployeePlaceholderAppService>().GetEmployeePlaceholderAsync(employeeId);
    Console.WriteLine(JsonSerializer.Serialize(stored, json));
    return 0;
}
catch (BusinessException e)
{
    Console.Error.WriteLine($"{e.Code}: {e.Message}");
    return 1;
}
finally
{
    await host.StopAsync();
}
