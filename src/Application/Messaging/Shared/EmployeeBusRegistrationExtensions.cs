/*
 * Wires the employee placeholder messages onto a RabbitMQ-backed MassTransit bus registered under
 * IEmployeePlaceholderRMQBus, with one method for publishing services and one for consuming ones.
 * Both sides give CreateEmployeePlaceholderEto and UpdateEmployeePlaceholderEto the same fixed
 * entity names, which is how a publisher's exchange and a consumer's queue binding meet. Changing
 * a name on one side only stops delivery between them.
 */
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using ZENVELIX.Common.Placeholders.Employee.Application.Contracts.Messaging;
using ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Consumers;
using NExchangeType = MassTransit.Transports.Fabric.ExchangeType;

namespace ZENVELIX.Common.Placeholders.Employee.Application.Messaging.Shared
{
    public static class EmployeeBusRegistrationExtensions
    {
        private const string RabbitMqHost = "rabbitmq://10.1.0.4:5672";
        /// <summary>
        /// Exchange names shared by the publisher and consumer registrations; both must use these
        /// exact values.
        /// </summary>
        private const string CreateEntityName = "CreateEmployeePlaceholder";
        private const string UpdateEntityName = "UpdateEmployeePlaceholder";

        /// <summary>
        /// Publisher-side setup only: no consumers or receive endpoints are added, so this bus
        /// publishes both message types but receives nothing.
        /// </summary>
        public static void RegisterEmployeePlaceholderPublisherBus(this ServiceConfigurationContext context, string rabbitMqHost)
        {
            Check.NotNull(context, nameof(context));

            context.Services.AddMassTransit<IEmployeePlaceholderRMQBus>(x =>
            {
                x.UsingRabbitMq((t, cfg) =>
                {
                    cfg.Host(rabbitMqHost);
                    cfg.Message<CreateEmployeePlaceholderEto>(m =>
                    {
                        m.SetEntityName(CreateEntityName);
                    });
                    cfg.Message<UpdateEmployeePlaceholderEto>(m =>
                    {
                        m.SetEntityName(UpdateEntityName);
                    });
                    cfg.Publish<CreateEmployeePlaceholderEto>(y =>
                    {
                        // Yields the lowercase string "fanout" that RabbitMQ expects, so every
                        // queue bound to the exchange gets its own copy of each message.
                        y.ExchangeType = NExchangeType.FanOut.ToString().ToLower();
                        // Durable and not auto-deleted, so the exchange survives broker restarts
                        // and remains while no queue is bound.
                        y.AutoDelete = false;
                        y.Durable = true;
                    });
                    cfg.Publish<UpdateEmployeePlaceholderEto>(y =>
                    {
                        y.ExchangeType = NExchangeType.FanOut.ToString().ToLower();
                        y.AutoDelete = false;
                        y.Durable = true;
                    });
                });

            });
        }
        /// <summary>
        /// Consumer-side setup: the caller names the two queues, and each distinct queue name
        /// receives its own copy of every published message.
        /// </summary>
        public static void RegisterEmployeePlaceholderConsumerBus(this ServiceConfigurationContext context, string rabbitMqHost
            ,string createServiceEndpoint, string updateServiceEndpoint)
        {
            Check.NotNull(context, nameof(context));
            context.CommonConfigurator<CreateEmployeePlaceholderConsumer, UpdateEmployeePlaceholderConsumer>(rabbitMqHost,
                CreateEntityName, UpdateEntityName, createServiceEndpoint, updateServiceEndpoint);
        }

        /// <summary>
        /// Generic over the two consumer types, so the same wiring accepts any consumers of these
        /// messages; the entity names passed in must match the publisher's.
        /// </summary>
        private static void CommonConfigurator<TCreateConsumer, TUpdateConsumer>(this ServiceConfigurationContext context,
            string rabbitMqHost, string createEntityName, string updateEntityName, string createEndpoint, string updateEndpoint)
            where TCreateConsumer : class, IConsumer<CreateEmployeePlaceholderEto>
            where TUpdateConsumer : class, IConsumer<UpdateEmployeePlaceholderEto>
        {
            context.Services.AddMassTransit<IEmployeePlaceholderRMQBus>(x =>
            {
                x.AddConsumer<TCreateConsumer>();
                x.AddConsumer<TUpdateConsumer>();

                // Inside this lambda, context is the bus registration context used to resolve
                // consumers, not the outer ServiceConfigurationContext.
                x.UsingRabbitMq((context, busCfg) =>
                {
                    busCfg.Host(rabbitMqHost);

                    busCfg.Message<CreateEmployeePlaceholderEto>(m =>
                    {
                        m.SetEntityName(createEntityName);
                    });
                    busCfg.Message<UpdateEmployeePlaceholderEto>(m =>
                    {
                        m.SetEntityName(updateEntityName);
                    });

                    busCfg.ReceiveEndpoint(createEndpoint, ep =>
                    {
                        ep.Durable = true;
                        // The queue is durable, so it outlives broker restarts; Lazy asks RabbitMQ
                        // to keep queued messages on disk rather than in memory.
                        ep.Lazy = true;
                        ep.ConfigureConsumer<TCreateConsumer>(context);
                    });
                    busCfg.ReceiveEndpoint(updateEndpoint, ep =>
                    {
                        ep.Durable = true;
                        ep.Lazy = true;
                        ep.ConfigureConsumer<TUpdateConsumer>(context);
                    });
                });
            });
        }

    }
}
