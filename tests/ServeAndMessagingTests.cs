/*
 * Checks the example's serve host over HTTP, and checks the publish host sending to serve through
 * a RabbitMQ broker. Each host is built by TestApp on its own new database. The messaging tests
 * subscribe on serve's local IBus before publishing, then poll each side's store with
 * EventuallyAsync until the message has been applied.
 */
using System.Net.Http.Json;
using Example;
using MassTransit;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholderPublisher;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.EmployeePlaceholders;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;

namespace ZENVELIX.Common.Placeholders.Employee.Tests;

/// <summary>The example's `serve` over HTTP, and `publish` to `serve` through the real RabbitMQ broker.</summary>
public class ServeAndMessagingTests
{
    [Fact]
    public async Task Serve_answers_each_GET_of_the_controller()
    {
        await using var serve = await TestApp.StartServeAsync();
        var (companyId, a, b) = await Data.SeedAsync(serve.Services.GetRequiredService<IEmployeePlaceholderAppService>());
        // The trailing slash makes every relative path below resolve under the controller's route.
        using var http = new HttpClient { BaseAddress = new Uri(serve.Urls.First() + "/api/employee-placeholders/") };

        Assert.Equal("A,B", Data.Codes(await http.GetFromJsonAsync<List<EmployeePlaceholderDto>>($"{companyId}")));
        Assert.Equal("A", (await http.GetFromJsonAsync<EmployeePlaceholderDto>($"{a.Id}/getemployeeplaceholder")).EmployeeCode);
        Assert.Equal(b.Id, (await http.GetFromJsonAsync<EmployeePlaceholderDto>("B/getemployeeplaceholderbycode")).Id);
        Assert.Equal(a.PlaceholdersDetails[0].Id, (await http.GetFromJsonAsync<PlaceholdersDetailsDto>($"{a.Id}/getplaceholderdetails")).Id);
        // Query strings bind to the filter's properties, so Genders=Female picks B.
        var basics = await http.GetFromJsonAsync<List<EmployeePlaceholderFlattenedDto>>($"{companyId}/getapplicablemployeebasicslist?Genders=Female");
        Assert.Equal(b.Id, Assert.Single(basics).EmployeeId);
        Assert.Equal(new[] { a.Id }, await http.GetFromJsonAsync<List<Guid>>(
            $"{companyId}/getapplicableemployeeidslist?Scope=Units&Company.Departments[0].DepartmentId={Data.Department1}"));
        Assert.Equal(new[] { a.Id }, await http.GetFromJsonAsync<List<Guid>>(
            $"{companyId}/getapplicableemployeeidslist?Scope=Units&Company.Locations[0].LocationId={Data.Location1}"));
        // Scope Company reads the Units part, so unit 2 at location 2 picks B.
        Assert.Equal(new[] { b.Id }, await http.GetFromJsonAsync<List<Guid>>(
            $"{companyId}/getapplicableemployeeidslist?Scope=Company&Units[0].UnitId={Data.Unit2}&Units[0].Locations[0].LocationId={Data.Location2}"));
        // The exception carries its own scope. Excepting unit 1 leaves B.
        Assert.Equal(new[] { b.Id }, await http.GetFromJsonAsync<List<Guid>>(
            $"{companyId}/getapplicableemployeeidslist?Exception.Scope=Company&Exception.Units[0].UnitId={Data.Unit1}"));
        var flattened = await http.GetFromJsonAsync<List<EmployeePlaceholderFlattenedDto>>($"{companyId}/getflattenedlistasync?employeeIds={b.Id}");
        Assert.Equal("B", Assert.Single(flattened).EmployeeCode);
    }

    [Fact]
    public async Task J1_J3_created_placeholder_is_stored_published_and_consumed_with_the_publishers_ids()
    {
        await using var serve = await TestApp.StartServeAsync();
        // The subscription is ready before anything is published, so the event cannot be missed.
        var subscribed = await SubscribeAsync<EmployeePlaceholderCreateSubscribedEvent>(serve);
        // The publisher is a separate host with its own database and endpoints.
        using var publisher = await StartPublisherAsync();
        var input = Data.Placeholder(Guid.NewGuid(), "A", 1);

        await publisher.Services.GetRequiredService<IEmployeePlaceholderPublisherAppService>().CreateEmployeePlaceholderAndPublish(input);

        var stored = await publisher.Services.GetRequiredService<IEmployeePlaceholderAppService>().GetEmployeePlaceholderAsync(input.Id);
        var storedDetailsId = stored.PlaceholdersDetails.Single().Id;
        // The publisher stores new details ids instead of the ones it was given.
        Assert.NotEqual(input.PlaceholdersDetails[0].Id, storedDetailsId);
        var consumer = serve.Services.GetRequiredService<IEmployeePlaceholderAppService>();
        // Consumption happens asynchronously, so the consumer's store is polled until the
        // placeholder appears.
        var consumed = await TestApp.EventuallyAsync(() => consumer.GetEmployeePlaceholderAsync(input.Id), p => p != null);
        // The consumer keeps the ids the publisher stored and does not renew them.
        Assert.Equal(("A", storedDetailsId), (consumed.EmployeeCode, consumed.PlaceholdersDetails.Single().Id));
        // Fails if the local event does not arrive within 30 seconds.
        Assert.Equal(storedDetailsId, (await subscribed.WaitAsync(TimeSpan.FromSeconds(30))).EmployeePlaceholder.PlaceholdersDetails.Single().Id);
        await publisher.StopAsync();
    }

    [Fact]
    public async Task J2_J4_updated_details_become_the_active_details_on_both_sides()
    {
        await using var serve = await TestApp.StartServeAsync();
        var subscribed = await SubscribeAsync<EmployeePlaceholderUpdateSubscribedEvent>(serve);
        using var publisher = await StartPublisherAsync();
        var publisherService = publisher.Services.GetRequiredService<IEmployeePlaceholderPublisherAppService>();
        var consumer = serve.Services.GetRequiredService<IEmployeePlaceholderAppService>();
        var input = Data.Placeholder(Guid.NewGuid(), "A", 1);
        await publisherService.CreateEmployeePlaceholderAndPublish(input);
        // Waits until the consumer holds the placeholder before the update is sent.
        await TestApp.EventuallyAsync(() => consumer.GetEmployeePlaceholderAsync(input.Id), p => p != null);

        await publisherService.UpdateEmployeePlaceholderAndPublish(input.Id, Data.Details(input.Id, 2));

        foreach (var side in new[] { publisher.Services.GetRequiredService<IEmployeePlaceholderAppService>(), consumer })
        {
            // Polls each side until it holds two details with exactly one active, then checks
            // which one that is.
            var placeholder = await TestApp.EventuallyAsync(() => side.GetEmployeePlaceholderAsync(input.Id), p => p.PlaceholdersDetails.Count(d => d.IsActive) == 1 && p.PlaceholdersDetails.Count == 2);
            Assert.Equal(new[] { (Data.Department1, false), (Data.Department2, true) },
                placeholder.PlaceholdersDetails.Select(d => (d.Department.Id, d.IsActive)));
        }
        // The update event carries the new active details, which are in department 2.
        Assert.Equal(Data.Department2, (await subscribed.WaitAsync(TimeSpan.FromSeconds(30))).PlaceholdersDetails.Department.Id);
        await publisher.StopAsync();
    }

    [Fact]
    public async Task Publisher_refuses_null_input()
    {
        // The host is built but never started, because the null checks are expected to throw
        // before anything is sent.
        using var publisher = TestApp.Build<PublishModule>();
        var service = publisher.Services.GetRequiredService<IEmployeePlaceholderPublisherAppService>();

        var create = await Assert.ThrowsAsync<BusinessException>(() => service.CreateEmployeePlaceholderAndPublish(null));
        var update = await Assert.ThrowsAsync<BusinessException>(() => service.UpdateEmployeePlaceholderAndPublish(Guid.NewGuid(), null));

        Assert.Equal(("TestCode2", "Cannot be NULL or Empty"), (create.Code, create.Message));
        Assert.Equal(("TestCode2", "Cannot be NULL or Empty"), (update.Code, update.Message));
    }

    /// <summary>
    /// Starting the host starts its hosted services, including the bus it publishes on.
    /// </summary>
    private static async Task<IHost> StartPublisherAsync()
    {
        var publisher = TestApp.Build<PublishModule>();
        await publisher.StartAsync();
        return publisher;
    }

    /// <summary>Listens on the service's own local bus for the event that a consumer publishes there.</summary>
    private static async Task<Task<T>> SubscribeAsync<T>(WebApplication serve) where T : class
    {
        // TrySetResult keeps the first message and ignores any later ones.
        var received = new TaskCompletionSource<T>();
        // A uniquely named temporary endpoint on serve's IBus, not on the placeholders' RabbitMQ
        // bus, receives the events published there.
        var handle = serve.Services.GetRequiredService<IBus>().ConnectReceiveEndpoint(Guid.NewGuid().ToString("N"),
            endpoint => endpoint.Handler<T>(context =>
            {
                received.TrySetResult(context.Message);
                return Task.CompletedTask;
            }));
        // Waiting for Ready makes sure the endpoint is bound before the caller publishes.
        await handle.Ready;
        return received.Task;
    }
}
